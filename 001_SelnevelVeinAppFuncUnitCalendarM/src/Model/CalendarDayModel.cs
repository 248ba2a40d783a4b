/*
 * Represents one calendar day: its date, its photos in an observable list, and a cover image taken
 * from the first photo. Every change to the list copies the first photo's FullPath and FileName
 * onto this model, or nulls them when the list is empty, then raises a change notification for
 * DayImageDataList. A PropertyChanged subscription on the first photo keeps the cover in step when
 * that photo's path or name changes. The dummy flags mark placeholder days and disable them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;


namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    public class CalendarDayModel : ListBoxItemDataModel
    {
        /// <summary>
        /// DayImageDataList has a private setter and is assigned only here, so it is non-null for
        /// every instance. The collection handler is attached before Initialize runs.
        /// </summary>
        public CalendarDayModel(DateTime day)
            : base()
        {
            this.Day = day;

            this.IsDummyData = false;

            this.DayImageDataList = new ObservableCollection<ImageData>();

            // 画像データ更新時に add/remove/clear イベント.
            this.DayImageDataList.CollectionChanged +=
                    this.OnDayImageDataListCollectionChanged;

            this.Initialize();
        }
        #region プロパティ
        public DateTime Day { get; private set; }

        public ObservableCollection<ImageData> DayImageDataList { get; private set; }

        /// <summary>
        /// デイリーの撮影データ数.
        /// </summary>
        public int ImageNumber
        {
            get
            {
                return this.DayImageDataList.Count;
            }
        }

        private bool isDummyData = false;

        /// <summary>
        /// IsEnabled is always set to the opposite of this flag. For example, setting it to true
        /// makes IsEnabled false.
        /// </summary>
        public bool IsDummyData
        {
            get
            {
                return this.isDummyData;
            }

            set
            {
                this.isDummyData = value;

                if (this.isDummyData)
                {
                    this.IsEnabled = false;
                }
                else
                {
                    this.IsEnabled = true;
                }
            }
        }

        private bool isLastDummyData = false;

        /// <summary>
        /// Setting this to true also sets IsDummyData and so disables the day. Setting it to false
        /// leaves IsDummyData as it was.
        /// </summary>
        public bool IsLastDummyData
        {
            get
            {
                return this.isLastDummyData;
            }

            set
            {
                this.isLastDummyData = value;

                if (value)
                {
                    this.IsDummyData = value;
                }
            }
        }

        public bool IsEnabled { get; private set; }

        #endregion

        #region メソッド

        #region DayImageData操作

        /// <summary>
        /// デイリーの撮影データの追加
        /// </summary>
        /// <param name="imageDatas"></param>
        public void AddDayImageDatas(List<ImageData> imageDatas)
        {
            // Each Add raises CollectionChanged, so the cover is recomputed once per added photo.
            // Afterwards the first photo is subscribed for path and name changes; the cast
            // requires it to derive from DataModelBase. A null list does nothing.
            if (imageDatas == null)
            {
                return;
            }
            if (this.DayImageDataList == null)
            {
                return;
            }
            foreach (ImageData imageData in imageDatas)
            {
                this.DayImageDataList.Add(imageData);
            }

            if (this.DayImageDataList.Count > 0)
            {
                // サムネイル更新時にイベント.
                ((DataModelBase)this.DayImageDataList[0]).
                        PropertyChanged -= CalendarDayModel_PropertyChanged;
                ((DataModelBase)this.DayImageDataList[0]).
                        PropertyChanged += CalendarDayModel_PropertyChanged;
            }
        }
        /// <summary>
        /// Day画像ビューデータを削除する。
        /// </summary>
        public void ClearDayImageDataList()
        {
            if (this.DayImageDataList == null)
            {
                return;
            }
            // The first photo is unsubscribed before Clear, because after clearing it can no
            // longer be reached through the list.
            if (this.DayImageDataList.Count > 0)
            {
                // サムネイル更新時のイベントを解除.
                ((DataModelBase)this.DayImageDataList[0]).
                        PropertyChanged -= CalendarDayModel_PropertyChanged;
            }
            this.DayImageDataList.Clear();
        }

        /// <summary>
        /// Day画像ビューデータを削除する。
        /// </summary>
        public void RemoveDayImageData(ImageData imageData)
        {
            if (imageData == null)
            {
                return;
            }
            if (this.DayImageDataList == null)
            {
                return;
            }

            // IndexOf returns -1 for a photo that is not in the list, and then nothing is removed.
            int index = this.DayImageDataList.IndexOf(imageData);

            // Only removing the cover photo (index 0) detaches the PropertyChanged subscription.
            if (index == 0)
            {
                // サムネイル更新時のイベントを解除.
                ((DataModelBase)this.DayImageDataList[index]).
                        PropertyChanged -= CalendarDayModel_PropertyChanged;
            }

            if (index != -1)
            {
                this.DayImageDataList.Remove(imageData);

                if (index == 0 && this.DayImageDataList.Count > 0)
                {
                    ((DataModelBase)this.DayImageDataList[0]).
                            PropertyChanged -= CalendarDayModel_PropertyChanged;
                    ((DataModelBase)this.DayImageDataList[0]).
                            PropertyChanged += CalendarDayModel_PropertyChanged;
                }
            }
        }
        #endregion

        #region ObservableCollection イベントハンドラ
        private void OnDayImageDataListCollectionChanged(object sender,
                                    NotifyCollectionChangedEventArgs e)
        {
            // Runs for every add, remove and clear. For example, after removing the only photo,
            // FullPath and FileName become null.
            if (this.DayImageDataList != null
                && this.DayImageDataList.Count > 0)
            {
                this.FullPath =
                        this.DayImageDataList[0].FullPath;
        
                this.FileName =
                        this.DayImageDataList[0].FileName;
            }
            else
            {
                this.FullPath = null;
            
                this.FileName = null;
            }
            
            //ファイル名や画像パスなども変更させるため、collection状態を通知する。
            this.OnPropertyChanged("DayImageDataList");
        }

        void CalendarDayModel_PropertyChanged(object sender,
                                            PropertyChangedEventArgs e)
        {
            // Reads the current first photo of the list, not the sender, when refreshing the
            // cover's path and name.
            if (e.PropertyName == "FileName"
                ||
                e.PropertyName == "FullPath")
            {
                this.FullPath =
                    this.DayImageDataList[0].FullPath;

                this.FileName =
                    this.DayImageDataList[0].FileName;
            }
        }
        #endregion

        #endregion
    }
}
