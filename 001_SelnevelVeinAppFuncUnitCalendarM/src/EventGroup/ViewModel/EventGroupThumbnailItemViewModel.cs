/*
 * Holds the state shown by one event group thumbnail and supports renaming the event in place.
 * Initialize must be called with an event master record before use. It builds the data model and
 * copies the image path (or a packaged placeholder), name, id, favorite value and image path list,
 * and it reads the maximum name length from settings. When name editing ends, the bound command
 * validates and trims the new text, writes it to the event master in the database, notifies
 * listeners and updates the event tree on success, and always leaves edit mode.
 * UpdateItemDataModel later refreshes the path, key and name from a newer record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.DataModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.InternalClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.ViewModel
{
    /// <summary>
    /// イベントグループサムネイルアイテムの ViewModel を表すクラスです。
    /// </summary>
    internal class EventGroupThumbnailItemViewModel : ThumbnailViewItemViewModel
    {
        /// <summary>
        /// イベント名称が更新された際に発生します。
        /// </summary>
        internal event EventHandler<EventArgs> EventNameUpdated;

        /// <summary>
        /// サムネイルの幅
        /// </summary>
        private double thumbnailWidth;

        /// <summary>
        /// サムネイルの高さ
        /// </summary>
        private double thumbnailHeight;

        /// <summary>
        /// 編集中の最大文字数
        /// </summary>
        private int editingMaxLength;

        /// <summary>
        /// イベント名称編集終了時に実行するコマンド
        /// </summary>
        private ICommand eventNameEditEndCommand;

        /// <summary>
        /// 子クラスで初期化処理を行います。
        /// </summary>
        protected override void OnInitialize()
        {
            try
            {
                // The base initializes first and the event-group data model is assigned
                // afterwards, so whatever the base left in ThumbnailDataModel is replaced.
                base.OnInitialize();

                // EventGroupListBoxItemDataModel を作成する
                base.ThumbnailDataModel = new EventGroupListBoxItemDataModel();
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 子クラスで終了処理を行います。
        /// </summary>
        protected override void OnUninitialize()
        {
            try
            {
                base.OnUninitialize();
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// サムネイルビューアイテムの ViewModel を初期化する
        /// </summary>
        /// <param name="data">作成するサムネイルビューアイテムの ViewModel データモデル</param>
        public void Initialize(EventMasterData data)
        {
            try
            {
                // A null record is rejected before any state is touched, so a failed call leaves
                // the item as it was.
                if (data == null)
                {
                    const string Name = "data";
                    throw new ArgumentNullException(Name);
                }

                // Initialize runs OnInitialize itself, so every call starts from a fresh data
                // model before the properties below are filled.
                this.OnInitialize();

                // Records without a primary image get a placeholder picture from the application's
                // resources, so FullPath is assigned on both branches.
                if (data.HasPrimaryImage)
                {
                    this.FullPath = data.PrimaryImageFilePath;
                }
                else
                {
                    this.FullPath = "pack://application:,,,/cnmigcalendarres;Component/EventGroup/EventGroupView_Thumbnail_EmptyEvent_N.png";
                }

                this.FileName = data.Name;

                // 編集フラグを下げる
                this.IsEditing = false;

                // イベントマスターID
                this.EventMasterId = data.Id;

                // The id also serves as the unique key, formatted with the invariant culture, so
                // id 1234 always becomes "1234" whatever the user's number settings are.
                this.UniqueKey = data.Id.ToString(CultureInfo.InvariantCulture);

                // イベントグループ用お気に入り値初期化
                this.EventGroupFavorite = EventGroupUtil.GetEventFileFavorite(data.Images);

                this.EventGroupFileList = EventGroupUtil.GetEventFilePathList(data.Images);

                /* 編集中の文字数 */
                this.EditingMaxLength = CalendarAddOnMain.Settings.EventSettings.MaxEventNumberOfCharacters;

                // A zero or negative setting is stored as 0, so -5 becomes 0, while a positive
                // value such as 40 passes through unchanged.
                if (this.EditingMaxLength <= 0)
                {
                    this.EditingMaxLength = 0;
                }

                /* サムネイルエッジ */
                this.ThumbnailEdge = CommonEventDefine.DefaultThumbnailBorder;

                /* サムネイル選択エッジ */
                this.ThumbnailSelectBorder = CommonEventDefine.DefaultThumbnailBorder;

                /* サムネイルのマージン */
                this.EventGroupThumbnailInnerMargin = new System.Windows.Thickness(2);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// サムネイル右端のマージンを取得する
        /// </summary>
        public override double RightMargin
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// サムネイル下端のマージンを取得する
        /// </summary>
        public override double BottomMargin
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// 要素自体の高さを取得する。
        /// コントロールの持つ幅、高さは、使用者が要素の高さや、幅を定義していない場合、固定の値となる。
        /// 親コントロールが要素の高さや、幅を決定する説明がされている。
        /// </summary>
        public override double Height
        {
            get
            {
                // The height reported to layout adds two edit-box heights to the stored value;
                // with a stored 100 and an edit-box height of 20, the getter returns 140. The
                // setter stores its value as given, so writing back a value that was read adds the
                // 40 again.
                return base.Height + ThumbnailUtilities.ThumbnailEditBoxHeight * 2;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// サムネイルの幅を表します。
        /// </summary>
        public double ThumbnailWidth
        {
            get
            {
                return thumbnailWidth;
            }
            set
            {
                thumbnailWidth = value;
                base.OnPropertyChanged("ThumbnailWidth");
            }
        }

        /// <summary>
        /// サムネイルの高さを表します。
        /// </summary>
        public double ThumbnailHeight
        {
            get
            {
                return thumbnailHeight;
            }
            set
            {
                thumbnailHeight = value;
                base.OnPropertyChanged("ThumbnailHeight");
            }
        }

        /// <summary>
        /// 編集中の最大文字数を取得または設定する。（プロパティが変更された場合、外部に通知する必要がある）
        /// </summary>
        public int EditingMaxLength
        {
            get
            {
                return this.editingMaxLength;
            }
            set
            {
                this.editingMaxLength = value;
                this.OnPropertyChanged("EditingMaxLength");
            }
        }

        /// <summary>
        /// 編集フラグを取得或いは設定する（プロパティが変更された場合、外部に通知する必要がある）
        /// </summary>
        public override bool IsEditing
        {
            get
            {
                return base.IsEditing;
            }
            set
            {
                try
                {
                    // Setting the current value again returns early, so no change notification is
                    // sent; real changes are announced through OnPropertyChangedForThreadSafe.
                    if (base.IsEditing == value)
                    {
                        return;
                    }
                    base.IsEditing = value;
                    this.OnPropertyChangedForThreadSafe("IsEditing");
                }
                catch (Exception)
                {

                    throw;
                }
            }
        }

        /// <summary>
        /// イベント名称編集終了時に実行する。
        /// </summary>
        public ICommand EventNameEditEndCommand
        {
            get
            {
                try
                {
                    // The command is created on first read and reused afterwards, so bindings
                    // always see the same instance; if creating it throws, the getter returns null
                    // instead of propagating the exception.
                    if (this.eventNameEditEndCommand == null)
                    {
                        this.eventNameEditEndCommand = new DelegateCommand<string>(this.ExecuteEventNameEditEndCommand);
                    }
                    return this.eventNameEditEndCommand;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// イベント名称編集終了時に実行される処理
        /// </summary>
        /// <param name="param">編集された名称</param>
        private void ExecuteEventNameEditEndCommand(object param)
        {
            // A parameter that is not a string becomes null here and, like an empty string, ends
            // editing with the name unchanged.
            var newName = param as string;

            if (string.IsNullOrEmpty(newName))
            {
                this.IsEditing = false;
                return;
            }

            // Validation runs on the untrimmed text, and any result code that is not a success
            // ends editing without saving.
            var errorCode = CommonBusinessProcess.ValidateAddOnCommonName(newName);

            if (!VAResultCode.IsSuccess(errorCode))
            {
                this.IsEditing = false;
                return;
            }

            newName = CommonBusinessProcess.TrimAddOnCommonName(newName);

            // The comparison happens after trimming and uses string Equals, which is ordinal and
            // case-sensitive, so renaming "Trip" to "trip" counts as a change and is saved.
            if (newName.Equals(this.FileName))
            {
                this.IsEditing = false;
                return;
            }

            // The record is looked up by EventMasterId when the edit is committed, not taken from
            // the data passed to Initialize.
            var data = EventGroupUtil.GetTargetEventMasterData(this.EventMasterId);

            if (data == null)
            {
                // When the event no longer exists the edit ends without saving.
                this.IsEditing = false;
                return;
            }

            // The new name is assigned to the record before the database write and is not reverted
            // when the write fails.
            data.Name = newName;

            var result = EventDBHelper.UpdateEventMaster(data);

            if (result)
            {
                // On success, EventGroupUtil.GetEventMasterDatat runs before listeners are told.
                // EventNameUpdated is then raised with the updated record as sender rather than
                // this view model, and the event tree is updated last.
                EventGroupUtil.GetEventMasterDatat();

                if (this.EventNameUpdated != null)
                {
                    this.EventNameUpdated(data, new EventArgs());
                }

                // ツリーを更新する
                TreeNodeManager.UpdateEventTree();
            }

            // The shown name changes only when the database update succeeded.
            if (result)
            {
                this.FileName = newName;
            }
            // The information view is refreshed for this item whether or not the write succeeded,
            // and editing ends only after that.
            EventGroupDisplayInfoViewHelper.DisplayInfoView(this);
            
            this.IsEditing = false;
        }

        /// <summary>
        /// サムネイルのエッジ
        /// </summary>
        public Thickness ThumbnailEdge { get; set; }

        /// <summary>
        /// サムネイルの選択エッジ
        /// </summary>
        public Thickness ThumbnailSelectBorder { get; set; }

        /// <summary>
        /// イベントグループサムネイルのインナーマージン
        /// </summary>
        public Thickness EventGroupThumbnailInnerMargin { get; set; }

        /// <summary>
        /// イベントマスターID
        /// </summary>
        public int EventMasterId { get; private set; }

        /// <summary>
        /// お気に入り値
        /// </summary>
        public int EventGroupFavorite { get; set; }

        /// <summary>
        /// ファイルパスリスト
        /// </summary>
        public IList<string> EventGroupFileList { get; private set; }

        /// <summary>
        /// イベント数
        /// </summary>
        public int EventGroupImageNumber
        {
            // Counts the paths copied during Initialize, so the number reflects the images as of
            // the last Initialize, not of a later UpdateItemDataModel.
            get { return this.EventGroupFileList.Count; }
        }

        /// <summary>
        /// サムネイルビューアイテムの ViewModel データモデルを更新する
        /// </summary>
        /// <param name="data">サムネイルビューアイテムの ViewModel データモデル</param>
        internal void UpdateItemDataModel(EventMasterData data)
        {
            // Unlike Initialize, this picks the placeholder by checking whether the path is null
            // or empty, not by HasPrimaryImage. Only path, key and name are refreshed; favorite,
            // file list and EventMasterId keep their earlier values.
            var listData = new EventGroupListBoxItemDataModel
            {
                FullPath = string.IsNullOrEmpty(data.PrimaryImageFilePath) ? 
                "pack://application:,,,/cnmigcalendarres;Component/EventGroup/EventGroupView_Thumbnail_EmptyEvent_N.png"
              : data.PrimaryImageFilePath,
                UniqueKey = data.Id.ToString(CultureInfo.InvariantCulture)
            };
            base.FileName = data.Name;
            base.UpdateThumbnailItemDataModel(listData);
        }
    }
}
