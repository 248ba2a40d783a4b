/*
 * Wraps one image record as a thumbnail list item for the event view, exposing its file data to
 * bindings and keeping the record in step with renames. The constructor stores the record and
 * calls Initialize. Its OnInitialize override re-keys the record for the event view, hands it to
 * the base as the thumbnail model, works out the longest allowed name and picks a type icon for
 * PDF and movie files. Writing FileName or FileNameWithoutExtension changes the record's name, and
 * a FileName notification reaching the OnPropertyChanged override rebuilds FilePath from it. Each
 * new rendered thumbnail size shows or hides the type icon and positions it relative to the drawn
 * image.
 */
using System;
using System.Threading;
using System.Windows;
using System.IO;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.ViewModel;
using Selnevel.VeinApp.Common.Exceptions;

using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

using Selnevel.VeinApp.CommonCustomControl.DataModel;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel
{
    public class ImageDataViewModel : ListBoxItemViewModel
    {
        internal ImageData ImageData { get; private set; }

        /// <summary>
        /// Assigned in OnInitialize from the length of the file's path, minus the extension. It is
        /// the upper bound for a name typed without its extension.
        /// </summary>
        private int maxLength;
        /// <summary>
        /// 変更後のイメージデータのファイル名では、最大文字数を超えてしまうため、
        /// 最大文字数を表すプロパティ
        /// </summary>
        public int MaxLength
        {
            get
            {
                return maxLength;
            }
            set
            {
                maxLength = value;
                this.OnPropertyChanged("MaxLength");
            }
        }
        /// <summary>
        /// Starts as Size.Empty, so the first real size reported always counts as a change and
        /// triggers the icon layout.
        /// </summary>
        private Size thumbnailImageActualSize = Size.Empty;
        public ImageDataViewModel(ImageData imageData) : base()
        {
            // The record has to be stored before Initialize runs, because OnInitialize reads it.
            this.ImageData = imageData;
            // 基本クラスのビューモデルの初期化
            this.Initialize();
        }

        #region プロパティ
        public Int32 FileId
        {
            get
            {
                return ImageData.FileId;
            }
        }

        /// <summary>
        /// サムネイル表示クラスで必ず実装しなければならないタスク。
        /// </summary>
        public override String FileName
        {
            get
            {
                return ImageData.FileName;
            }
            set
            {
                // Only a real change updates the record. After that the item is marked focused,
                // and both the name and focus notifications are raised.
                if (ImageData.FileName != value)
                {
                    ImageData.FileName = value;
                    OnPropertyChangedForThreadSafe("FileName");
                    IsFocused = true;
                    OnPropertyChanged("IsFocused");
                }
            }
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public String FileNameWithoutExtension
        {
            get
            {
                return Path.GetFileNameWithoutExtension(ImageData.FileName);
            }
            set
            {
                // Only the base name is compared, and the existing extension is always kept. For
                // example, setting "trip" on "IMG_01.jpg" assigns "trip.jpg" through FileName.
                string originalFileName = Path.GetFileNameWithoutExtension(ImageData.FileName);
                if (originalFileName != value)
                {
                    string extension = Path.GetExtension(ImageData.FileName);
                    string newFileName = value + extension;
                    this.FileName = newFileName;
                }
            }
        }

        public DateTime TakenDateTime
        {
            get
            {
                return ImageData.TakenDateTime;
            }
        }

        public String FilePath
        {
            get
            {
                return ImageData.FilePath;
            }
        }

        public CASPERUtility.FileType FileType
        {
            get
            {
                return ImageData.FileType;
            }
        }

        public String Extension
        {
            get
            {
                return ImageData.Extension;
            }
        }

        /// <summary>
        /// 拡張子がpdfかどうかを取得する。
        /// </summary>
        public bool IsExtensionPdf
        {
            get
            {
                return (this.FileType == CASPERUtility.FileType.PDF);
            }
        }
        /// <summary>
        /// 拡張子が動画かどうかを取得する。
        /// </summary>
        public bool IsExtensionMov
        {
            get
            {
                return (this.FileType == CASPERUtility.FileType.Movie);
            }
        }
        public Int32 Rating
        {
            get
            {
                return ImageData.Rating;
            }
            set
            {
                if (ImageData.Rating != value)
                {
                    ImageData.Rating = value;
                    this.OnPropertyChanged("Rating");
                }
            }
        }

        public override Size ThumbnailImageActualSize
        {
            get
            {
                return thumbnailImageActualSize;
            }
            set
            {
                if (thumbnailImageActualSize != value)
                {
                    thumbnailImageActualSize = value;

                    // Before decoding, the icon is collapsed and its margin is not recomputed, so
                    // the next size change after decoding is what positions it.
                    if (!base.IsDecoded)
                    {
                        FileIconImageVisibility = Visibility.Collapsed;
                        return;
                    }
                    else
                    {
                        // Once decoded, visibility is set to Visible whatever the file type, and
                        // then the margin is recomputed.
                        FileIconImageVisibility = Visibility.Visible;
                    }

                    SetFileIconImageMargin();
                    
                }
            }
        }

        private string fileIconImagePath;
        public string FileIconImagePath
        {
            get
            {
                return fileIconImagePath;
            }
            set
            {
                fileIconImagePath = value;
                this.OnPropertyChanged("FileIconImagePath");
            }
        }

        private Thickness fileIconImageMargin;
        public Thickness FileIconImageMargin
        {
            get
            {
                return fileIconImageMargin;
            }
            set
            {
                fileIconImageMargin = value;
                this.OnPropertyChanged("FileIconImageMargin");
            }
        }
        /// <summary>
        /// ファイルアイコンの表示、非表示を設定するプロパティ
        /// </summary>
        private Visibility fileIconImageVisibility;
        public Visibility FileIconImageVisibility
        {
            get
            {
                return fileIconImageVisibility;
            }
            set
            {
                fileIconImageVisibility = value;
                this.OnPropertyChanged("FileIconImageVisibility");
            }
        }
        #endregion

        #region メソッド
        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (this.ImageData != null)
            {
                // ThumbnailGroupViewerに格納するために、ユニークキーを更新する。
                this.ImageData.UpdateUniqueKey(ViewType.EventView.ToString());
            }

            this.ThumbnailDataModel = this.ImageData;

            // ファイル名の最大文字数を計算
            int maxFileNameLength = 259 - (this.FullPath.Length - this.FileName.Length);
            // The allowance is 259 minus the part of FullPath outside the file name, capped at
            // 255, and then the extension length is taken off. Example: FullPath of 40 characters
            // and FileName of 12 with ".jpg" gives 259 - 28 = 231, which is under the cap, so
            // MaxLength is 227.
            if (maxFileNameLength > 255)
            {
                maxFileNameLength = 255;
            }
            MaxLength = maxFileNameLength - Path.GetExtension(this.FileName).Length;

            // 取込画像のファイルタイプごとにアイコンファイルを作成
            if (this.ImageData.FileType == CASPERUtility.FileType.PDF)
            {
                // Only PDF and movie files get an overlay icon path; every other type starts with
                // the icon collapsed.
                this.FileIconImagePath = "pack://application:,,,/cnmigapplicationresource;Component/CommonParts/FolderView_Thumbnail_PDFIcon_N.png";
            }
            else if (this.ImageData.FileType == CASPERUtility.FileType.Movie)
            {
                this.FileIconImagePath = "pack://application:,,,/cnmigapplicationresource;Component/CommonParts/FolderView_Thumbnail_Movie_N.png";
            }
            else
            {
                this.FileIconImageVisibility = Visibility.Collapsed;
            }
            // Thumbnail size bounds come from the same settings that bound the zoom slider, so
            // item sizes and the slider range agree.
            this.ThumbnailImageMinSize = CalendarAddOnMain.Settings.EventSettings.MinSliderPosition;
            this.ThumbnailImageMaxSize = CalendarAddOnMain.Settings.EventSettings.MaxSliderPosition;
            
        }

        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            if (this.ImageData != null)
            {
                // The record is uninitialized after the base teardown, and only when a record was
                // supplied.
                this.ImageData.Uninitialize();
            }
        }

        /// <summary>
        /// Places the type icon near the top-left corner of the drawn image inside the thumbnail
        /// cell.
        /// </summary>
        private void SetFileIconImageMargin()
        {
            //　actual size of the item.
            double actual_width = ThumbnailImageSize + ThumbnailBorder.Left + ThumbnailBorder.Right + 
                                    ThumbnailSelectInnerBorder.Left + ThumbnailSelectInnerBorder.Right +
                                    ThumbnailSelectBorder.Left + ThumbnailSelectBorder.Right;

            // The cell size is the nominal thumbnail size plus both sides of the three borders.
            double actual_height = ThumbnailImageSize + ThumbnailBorder.Top + ThumbnailBorder.Bottom +
                                    ThumbnailSelectInnerBorder.Top + ThumbnailSelectInnerBorder.Bottom +
                                    ThumbnailSelectBorder.Top + ThumbnailSelectBorder.Bottom;

            // Half the difference between cell size and drawn image size is the gap on each side.
            // Example: size 100 with 2-unit borders gives a cell of 112, and an image drawn 60
            // wide leaves a gap of 26.
            double maodulus_width_to_change_visibility = (actual_width - ThumbnailImageActualSize.Width) / 2;
            double maodulus_height_to_change_visibility = (actual_height - ThumbnailImageActualSize.Height) / 2;

            int four_right_for_margin = 0;
            int four_bottom_for_margin = 0;

            double left_actual_width = 0;
            double top_actual_height = 0;

            // The icon sits 10 units inside the gap, so a gap of 26 gives a left margin of 16. A
            // gap under 10 clamps the margin to 0 instead of letting it go negative.
            if (maodulus_width_to_change_visibility - 10 >= 0)
            {
                left_actual_width = maodulus_width_to_change_visibility - 10;
            }
            if (maodulus_height_to_change_visibility - 10 >= 0)
            {
                top_actual_height = maodulus_height_to_change_visibility - 10;
            }

            // Right and bottom margins are always 0; only left and top position the icon.
            FileIconImageMargin = new Thickness(left_actual_width, top_actual_height, four_right_for_margin, four_bottom_for_margin);
        }
        #endregion
        /// <summary>
        /// ファイル名を変更する
        /// </summary>
        /// <param name="newFileName">新規のファイル名</param>
        /// <param name="actualFileName">変更前の拡張子を付加したファイル名</param>
        /// <returns>true：変更成功/false：変更失敗</returns>
        internal bool Rename(string newFileName, out string actualFileName)
        {

            // The file is renamed through EventDBHelper. This method does not change FileName or
            // FilePath, and actualFileName is whatever name the helper reports back.
            string folderPath = Path.GetDirectoryName(this.ImageData.FilePath);
            string filePath = this.ImageData.FilePath;

            return EventDBHelper.RenameFile(folderPath, filePath, newFileName, out actualFileName);
        }
        /// <summary>
        /// プロパティとファイルの情報を設定する。
        /// </summary>
        /// <param name="propertyName">プロパティを設定する。</param>
        protected override void OnPropertyChanged(string propertyName)
        {
            // The base notification is raised first, so bindings get the new name before FilePath
            // is rebuilt.
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case "FileName":
                    {
                        // FilePath is rebuilt from its old directory, a backslash and the new
                        // name. The displayed file information is then refreshed from that path.
                        this.ImageData.FilePath = Path.GetDirectoryName(this.ImageData.FilePath) + "\\" + this.FileName;

                        DisplayFileInfoHelper.SetInformationData(this.ImageData.FilePath);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// カレントFileNameの文字列を取得する
        /// </summary>
        public new string ToString()
        {
            // Declared with new instead of override, so it hides object.ToString and is used only
            // when called through an ImageDataViewModel reference. The format uses the current UI
            // culture.
            return string.Format(Thread.CurrentThread.CurrentUICulture, "{0} : {1}", this.FileName, this.FilePath);
        }
    }//class_end
}//namespace_end
