/*
 * Holds the calendar add-on's current screen state as one bindable object: the active view type,
 * sort settings, displayed dates, image-viewer selection, selected events and boot information.
 * Sort type and order are not kept here alone. Their getters read, and their setters write, the
 * event or calendar settings held by CalendarAddOnMain, chosen by CurrentViewType, so changing
 * CurrentViewType raises change notifications for both. Most setters ignore a value equal to the
 * stored one, and only some raise OnPropertyChanged, so bindings see changes only to the
 * properties that notify. SelectedImagePath and SelectedImageIndex keep each other in step through
 * ImagePathList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

/**
 * @file CalendarCurrentDataModel.cs
 * @brief データモデル
 * @date 2012/11/29 
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.DataModel
{
    /// <summary>データモデル</summary>
    public class CalendarCurrentDataModel : DataModelBase
    {
        /// <summary>現在の表示形態（Thumbnailの表示・Lineの表示）</summary>
        private ViewType currentViewType;

        /// <summary> 現在の表示形態（変更前の表示形態）</summary>
        public ViewType CurrentViewType
        {
            get { return currentViewType; }
            set
            {
                currentViewType = value;
                // Sort type and order are read from different settings depending on the view type,
                // so listeners are told to re-read both after the view type changes. There is no
                // equality check, so every assignment raises both names.
                OnPropertyChanged("CurrentSortOrder");
                OnPropertyChanged("CurrentSortType");
            }
        }

        /// <summary> 現在の表示タイプ </summary>
        public ViewType CurrentViewTypeEx { get; set; }

        /// <summary>現在表示にある最大のサムネイルのサイズ</summary>
        private int? currentSelectedThumbnailsRate;

        /// <summary>現在表示にある最大のサムネイルのサイズ</summary>
        public int? CurrentSelectedThumbnailsRate
        {
            get { return currentSelectedThumbnailsRate; }
            set
            {
                int? newVal = value;
                int? oldVal = currentSelectedThumbnailsRate;
                // Null and a value count as different even when the value is the default. Going
                // from null to 0 passes on, because the values 0 and 0 match but HasValue differs.
                // Null to null, or 5 to 5, returns without notifying.
                if (newVal.GetValueOrDefault() == oldVal.GetValueOrDefault() && newVal.HasValue == oldVal.HasValue)
                {
                    return;
                }
                currentSelectedThumbnailsRate = value;
                // The name raised here matches the property name, so bindings to
                // CurrentSelectedThumbnailsRate by name receive this notification.
                OnPropertyChanged("CurrentSelectedThumbnailsRate");
            }
        }

        /// <summary>現在指定しているSortType</summary>
        private SortType currentSortType;

        /// <summary> 現在指定しているSortType </summary>
        public SortType CurrentSortType
        {
            get
            {
                // The field is refreshed from settings on every read, so the returned value
                // follows the settings of the current view. EventView reads EventSettings, and
                // every other view type reads CalendarSettings.
                if (CurrentViewType == ViewType.EventView)
                {
                    currentSortType = CalendarAddOnMain.Settings.EventSettings.SortType;
                }
                else
                {
                    currentSortType = CalendarAddOnMain.Settings.CalendarSettings.SortType;
                }
                return currentSortType;
            }
            set
            {
                // 現在指定しているSortType
                if (value == currentSortType)
                {
                    return;
                }
                currentSortType = value;

                // Writes through to the settings for the current view. For a view type other than
                // the three listed, only the cached field changes, and the next read returns
                // CalendarSettings' value again.
                if (CurrentViewType == ViewType.EventView)
                {
                    CalendarAddOnMain.Settings.EventSettings.SortType = value;
                }
                else if (CurrentViewType == ViewType.CalendarGroupView || CurrentViewType == ViewType.CalendarExpandView)
                {
                    CalendarAddOnMain.Settings.CalendarSettings.SortType = value;
                }
                OnPropertyChanged("CurrentSortType");
            }
        }

        /// <summary>現在指定しているSortOrder</summary>
        private SortOrder currentSortOrder;

        /// <summary> 現在指定しているSortOrder </summary>
        public SortOrder CurrentSortOrder
        {
            get
            {
                // Mirrors CurrentSortType: EventView reads EventSettings.SortOrder, any other view
                // type reads CalendarSettings.SortOrder, and each read overwrites the cached
                // field.
                if (CurrentViewType == ViewType.EventView)
                {
                    currentSortOrder = CalendarAddOnMain.Settings.EventSettings.SortOrder;
                }
                else
                {
                    currentSortOrder = CalendarAddOnMain.Settings.CalendarSettings.SortOrder;
                }
                return currentSortOrder;
            }
            set
            {
                // 現在指定しているSortOrder
                if (value == currentSortOrder)
                {
                    return;
                }
                currentSortOrder = value;

                // Same write-through rule as CurrentSortType. The notification below fires even
                // when the view type matched neither branch.
                if (CurrentViewType == ViewType.EventView)
                {
                    CalendarAddOnMain.Settings.EventSettings.SortOrder = value;
                }
                else if (CurrentViewType == ViewType.CalendarGroupView || CurrentViewType == ViewType.CalendarExpandView)
                {
                    CalendarAddOnMain.Settings.CalendarSettings.SortOrder = value;
                }
                OnPropertyChanged("CurrentSortOrder");
            }
        }

        /// <summary>現在表示中のEventBar</summary>
        private EventBarVisibility currentEventBarVisibility;

        /// <summary> 現在表示中のEventBar </summary>
        public EventBarVisibility CurrentEventBarVisibility
        {
            get { return currentEventBarVisibility; }
            set
            {
                // Equal values are skipped, so assigning the current visibility again raises no
                // notification.
                if (value == currentEventBarVisibility)
                {
                    return;
                }
                currentEventBarVisibility = value;
                OnPropertyChanged("CurrentEventBarVisibility");
            }
        }

        /// <summary>カレンダー用のViewTypeを定義する</summary>
        private ViewType currentCalendarViewType;

        /// <summary> カレンダー用のViewType </summary>
        public ViewType CurrentCalendarViewType
        {
            get { return currentCalendarViewType; }
            set
            {
                // Unlike the sort and visibility properties, this setter raises no notification,
                // so a binding does not see changes made here.
                if (value == currentCalendarViewType)
                {
                    return;
                }
                currentCalendarViewType = value;
            }
        }

        /// <summary>一括表示ビューの初期表示日付</summary>
        private DateTime? currentJumpControlViewDate = null;

        /// <summary> 一括表示ビューの初期表示日付 </summary>
        public DateTime? CurrentJumpControlViewDate
        {
            get { return currentJumpControlViewDate; }
            set
            {
                DateTime? nowData = value;
                DateTime? returnData = currentJumpControlViewDate;

                // Two values are equal when both are null, or when both have a value and the
                // values match. Null to a date, or a date to null, counts as a change. No
                // notification is raised either way.
                if (nowData.HasValue == returnData.HasValue &&
                    (!nowData.HasValue || nowData.GetValueOrDefault() == returnData.GetValueOrDefault()))
                {
                    return;
                }

                currentJumpControlViewDate = value;
            }
        }

        /// <summary>表示中の日付</summary>
        private DateTime? currentViewYearMonth = null;

        /// <summary> 表示中の日付 </summary>
        public DateTime? CurrentViewYearMonth
        {
            get { return currentViewYearMonth; }
            set
            {
                DateTime? nowData = value;
                DateTime? returnData = currentViewYearMonth;

                // Same null-aware comparison as CurrentJumpControlViewDate; the new value is
                // stored silently.
                if (nowData.HasValue == returnData.HasValue &&
                    (!nowData.HasValue || nowData.GetValueOrDefault() == returnData.GetValueOrDefault()))
                {
                    return;
                }

                currentViewYearMonth = value;
            }
        }

        /// <summary>Titlebarに表示している日付</summary>
        private DateTime? currentViewDate = null;

        /// <summary> 表示している日付 </summary>
        public DateTime? CurrentViewDate
        {
            get { return currentViewDate; }
            set
            {
                DateTime? nowData = value;
                DateTime? returnData = currentViewDate;

                // Same null-aware comparison again, with no notification.
                if (nowData.HasValue == returnData.HasValue &&
                    (!nowData.HasValue || nowData.GetValueOrDefault() == returnData.GetValueOrDefault()))
                {
                    return;
                }

                currentViewDate = value;
            }
        }

        /// <summary>カレンダー画面の表示月の1日の日付</summary>
        public DateTime? CalendarDispDate { get; set; }

        /// <summary> 拡大表示する画像のパスのリスト </summary>
        public IList<String> ImagePathList { get; internal set; }

        /// <summary> 拡大表示中の画像のパス </summary>
        public string SelectedImagePath
        {
            get { return selectedImagePath; }
            set
            {
                // Assigning the current path again returns before the index is looked up or
                // anything is raised.
                if (value == selectedImagePath)
                {
                    return;
                }

                selectedImagePath = value;
                // With a list present, the index follows the path, and a path not in the list
                // gives IndexOf's -1. With no list, the old index is kept, so path and index can
                // disagree until one of them is set again.
                if (ImagePathList != null)
                {
                    selectedImageIndex = ImagePathList.IndexOf(value);
                }
                // Both names are raised because this setter wrote both fields directly, without
                // going through the SelectedImageIndex setter.
                OnPropertyChanged("SelectedImagePath");
                OnPropertyChanged("SelectedImageIndex");
            }
        }
        /// <summary>表示中画像</summary>
        private string selectedImagePath;
        /// <summary>表示中画像のインデックス</summary>
        private int selectedImageIndex = -1;

        /// <summary> 表示中の画像のインデックス </summary>
        public int SelectedImageIndex
        {
            get { return selectedImageIndex; }
            set
            {
                if (value == selectedImageIndex)
                {
                    return;
                }
                selectedImageIndex = value;
                // An index outside 0..Count-1, or a missing list, clears the path. With three
                // paths, index 5 or -1 sets the path to an empty string.
                if (ImagePathList != null && 0 <= selectedImageIndex && selectedImageIndex < ImagePathList.Count)
                {
                    selectedImagePath = ImagePathList[selectedImageIndex];
                }
                else
                {
                    selectedImagePath = string.Empty;
                }
                OnPropertyChanged("SelectedImagePath");
                OnPropertyChanged("SelectedImageIndex");
            }
        }

        /// <summary> 自分発信のView切替えかどうか。falseなら外部発信 </summary>
        private bool isOwnCreateView;

        /// <summary> View切替は自分からか。falseなら外部 </summary> 
        public bool IsOwnCreateView
        {
            get { return isOwnCreateView; }
            set { isOwnCreateView = value; }
        }

        /// <summary>ブート時のモード</summary>
        public string BootMode { get; set; }

        /// <summary>ブートファイル空きパス</summary>
        public string BootFilePath { get; set; }

        /// <summary>
        /// 拡大表示画面からオプション起動したフラグ
        /// </summary>
        public bool IsOptionStartUpAfterExpandViewLoaded{ get; set; }

        /// <summary> 現在選択中のイベントID </summary>
        private IList<int> currentSelectedEventMasterId;

        /// <summary> 現在選択されているイベントマスタのIDリスト </summary>
        public IList<int> CurrentSelectedEventMasterId
        {
            get
            {
                // The list is created on first read and kept. There is no setter, so callers
                // change the selection by adding to or clearing this same list.
                if (currentSelectedEventMasterId == null)
                {
                    currentSelectedEventMasterId = new List<int>();
                }
                return currentSelectedEventMasterId;
            }
        }

        /// <summary> 現在選択中のイベントグループ </summary>
        public EventGroupData EventGroupData { get; set; }

        /// <summary>ContextMenuからチェンジしたいViewId</summary>
        private int changeEventViewId = -1;

        /// <summary> ContextMenuからチェンジしたいViewId </summary>
        public int ChangeEventViewId
        {
            get { return changeEventViewId; }
            set
            {
                // The value is stored every time, but only a non-negative ID raises
                // ChangeEventView, a name that is not this property's own. Assigning -1, the
                // initial value, therefore stores silently. There is no equality check, so setting
                // the same ID again raises the event again.
                changeEventViewId = value;
                if (changeEventViewId < 0) { return; }
                OnPropertyChanged("ChangeEventView");
            }
        }

        /// <summary>コンストラクタ</summary>
        public CalendarCurrentDataModel()
        {
        }

        /// <summary>
        /// 初期化です。
        /// </summary>
        protected override void OnInitialize()
        {
            // 親を呼び出し
            base.OnInitialize();
        }

        /// <summary>
        /// 非初期化です。
        /// </summary>
        protected override void OnUninitialize()
        {
            // 親を呼び出し
            base.OnUninitialize();
        }
    }
}
