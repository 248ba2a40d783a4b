/*
 * Wraps one day's CalendarDayModel for the expanded calendar view. It exposes the day's date,
 * image count and thumbnail item view models, and removes any item whose image data leaves the
 * model's DayImageDataList. During a drag-selection, UpdateSelection marks every item of this same
 * day whose bounds meet the drag rectangle. It keeps the covered items in a list that stays
 * ordered with the top-left item first, and returns that first item; GetSelectedItems then gives
 * the set covered by the latest call. The constructor subscribes to the model and OnUninitialize
 * unsubscribes and uninitializes it, so those two calls must pair.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.ComponentModel;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using System.Globalization;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar.ViewModel
{
    /// <summary>
    /// カレンダー拡張画面のサムネイル一覧をViewの要素に変換する為のクラスです。
    /// </summary>
    internal class CalendarExpandDayViewModel : ListBoxViewModel
    {
        #region Constants
        /// <summary>
        /// カレンダー拡張情報ヘッダエリアの横点
        /// </summary>
        private const double CalendarExpandHeaderMarginLeft = 16.0;

        /// <summary>
        /// カレンダー拡張情報ヘッダエリアの上側スペース
        /// </summary>
        private const double CalendarExpandHeaderMarginTop = 0.0;

        /// <summary>
        /// カレンダー拡張情報ヘッダエリアの右側スペース
        /// </summary>
        private const double CalendarExpandHeaderMarginRight = 10.0;

        /// <summary>
        /// カレンダー拡張情報ヘッダエリアの下側スペース
        /// </summary>
        private const double CalendarExpandHeaderMarginBottom = 0.0;

        /// <summary>
        /// カレンダー拡張情報表示エリアの横向きのスペース
        /// </summary>
        private const double CalendarExpandThumbnailPanelMarginLeft = 25.0;

        /// <summary>
        /// カレンダー拡張情報表示エリアの縦向きのスペース
        /// </summary>
        private const double CalendarExpandThumbnailPanelMarginTop = 10.0;

        /// <summary>
        /// カレンダー拡張情報表示エリアの右側スペース
        /// </summary>
        private const double CalendarExpandThumbnailPanelMarginRight = 10.0;

        /// <summary>
        /// カレンダー拡張情報表示エリアの下側スペース
        /// </summary>
        private const double CalendarExpandThumbnailPanelMarginBottom = 10.0;

        /// <summary>
        /// サムネイル領域の最小の高さ
        /// </summary>
        private const double CalendarExpandThumbnailPanelMinHeight = 10.0;
        #endregion

        #region private member

        /// <summary>
        /// Set once in the constructor and never replaced. The constructor dereferences it at once,
        /// so a null model throws NullReferenceException there, even though the getters below guard
        /// against null.
        /// </summary>
        private CalendarDayModel calendarDayModel;
        /// <summary>
        /// 選択された項目
        /// この項目はドラギング中状態で選択された項目を
        /// Ctrlキーを押して複数選択している時に、前の操作の選択状態を保持するように追加されています。
        /// また、このUpdateSelectionが呼ばれるごとにリセットされます。
        /// </summary>
        private IList<CalendarExpandDayItemViewModel> lastDraggingSelectedItems;

        /// <summary>
        /// 選択された項目
        /// CalendarExpandDayItemViewModelに保持する。
        /// 異なる日にまたがっても、この配列の順序が保持されている。
        /// </summary>
        private IList<CalendarExpandDayItemViewModel> draggingSelectedItems = new List<CalendarExpandDayItemViewModel>();
        #endregion

        #region private enum
        /// <summary>
        /// マウスの移動方向
        /// </summary>
        private enum SelectionVector
        {
            /// <summary>
            /// マウスの移動方向：左上
            /// </summary>
            ToLeftTop,

            /// <summary>
            /// マウスの移動方向：右上
            /// </summary>
            ToRightTop,

            /// <summary>
            /// マウスの移動方向：左下
            /// </summary>
            ToLeftBottom,

            /// <summary>
            /// マウスの移動方向：右下
            /// </summary>
            ToRightBottom
        }
        #endregion

        #region Properties
        /// <summary>
        /// 日付ヘッダー
        /// </summary>
        public string HeaderDate
        {
            // Formats the day with the current culture's long date pattern "D", which for en-US
            // gives a weekday, month name, day and year form.
            get
            {
                try
                {
                    // Without a model the header is empty rather than a formatted default date.
                    if (calendarDayModel == null
                        || Thread.CurrentThread == null)
                    {
                        return string.Empty;
                    }

                    string dayString = string.Empty;

                    // If the culture-specific format fails, the inner catch falls back to a fixed
                    // numeric year/month/day pattern with the invariant culture, so the header
                    // still shows a date.
                    try
                    {
                        dayString = calendarDayModel.Day.ToString("D", CultureInfo.CurrentCulture);
                    }
                    catch (Exception)
                    {
                        dayString = calendarDayModel.Day.ToString("yyyy/M/d", CultureInfo.InvariantCulture);
                    }

                    return dayString;
                }
                catch (VAException)
                {
                    // VAException types pass through unchanged, out-of-memory is rewrapped as
                    // VAOutOfMemoryException and anything else becomes VAUnknownException; the
                    // other methods of this class follow the same pattern.
                    throw;
                }
                catch (OutOfMemoryException ex)
                {
                    throw new VAOutOfMemoryException(ex.Message, ex);
                }
                catch (Exception ex)
                {
                    throw new VAUnknownException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// 日
        /// </summary>
        public DateTime Day
        {
            get
            {
                // Returns default(DateTime) without a model. UpdateSelectedItems compares Day
                // between view models, so two model-less view models would count as the same day.
                if (calendarDayModel == null)
                {
                    return default(DateTime);
                }

                return calendarDayModel.Day;
            }
        }

        /// <summary>
        /// 画像数
        /// </summary>
        public int ImageNumber
        {
            get
            {
                // Comes from the model's count, not from the number of thumbnail items held here,
                // so the two can differ briefly after removals.
                if (calendarDayModel == null)
                {
                    return 0;
                }

                return calendarDayModel.ImageNumber;
            }
        }

        /// <summary>
        /// カレンダー日付情報モデル
        /// </summary>
        public CalendarDayModel Model
        {
            get
            {
                return calendarDayModel;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">モデルデータ</param>
        public CalendarExpandDayViewModel(CalendarDayModel model)
        {
            // Must be set before Initialize runs, because CalculateItemSize adds HeaderHeight into
            // every computed height.
            HeaderHeight = 15.0;

            calendarDayModel = model;
            // This subscription keeps the model pointing at this view model until OnUninitialize
            // removes it.
            calendarDayModel.PropertyChanged += OnCalendarDayModelPropertyChanged;

            // Header margins are 16 left and 10 right with no vertical space; the thumbnail panel
            // gets 25 left and 10 on the other three sides.
            this.HeaderMargin = new Thickness(
                CalendarExpandHeaderMarginLeft,
                CalendarExpandHeaderMarginTop,
                CalendarExpandHeaderMarginRight,
                CalendarExpandHeaderMarginBottom);

            this.ThumbnailPanelMargin = new Thickness(
                CalendarExpandThumbnailPanelMarginLeft,
                CalendarExpandThumbnailPanelMarginTop,
                CalendarExpandThumbnailPanelMarginRight,
                CalendarExpandThumbnailPanelMarginBottom);

            // 初期化処理
            Initialize();
        }
        #endregion

        #region Handles Event
        /// <summary>
        /// Keeps ThumbnailViewItemViewModels in step with the model when its image list changes.
        /// </summary>
        private void OnCalendarDayModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // A null argument throws ArgumentNullException, which the final catch rewraps as
                // VAUnknownException.
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // Only this property is handled, and only removals: items for newly added image
                // data are not created here, so adding them is left to callers of Add.
                if (e.PropertyName == "DayImageDataList")
                {
                    // Items to drop are collected first and removed in a second loop, so
                    // ThumbnailViewItemViewModels is not changed while it is being enumerated.
                    var removes = new List<CalendarExpandDayItemViewModel>();
                    foreach (CalendarExpandDayItemViewModel itemViewModel in this.ThumbnailViewItemViewModels)
                    {
                        // IndexOf returning -1 means the item's image data is no longer in the
                        // model's list.
                        if (this.Model.DayImageDataList.IndexOf(itemViewModel.ImageData) == -1)
                        {
                            removes.Add(itemViewModel);
                        }
                    }

                    foreach (var remove in removes)
                    {
                        Remove(remove);
                    }

                    // Raised once after all removals, however many items were dropped, so the view
                    // refreshes a single time.
                    OnPropertyChanged("ThumbnailViewItemViewModels");
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// ViewModelを追加します。
        /// </summary>
        /// <param name="itemViewModel">サムネイルのViewModel</param>
        internal void Add(CalendarExpandDayItemViewModel itemViewModel)
        {
            // Null is rejected; duplicates are not checked, so adding the same item twice lists it
            // twice.
            if (itemViewModel == null)
            {
                throw new ArgumentNullException("itemViewModel");
            }

            ThumbnailViewItemViewModels.Add(itemViewModel);
        }

        /// <summary>
        /// ViewModelを削除します。
        /// </summary>
        /// <param name="itemViewModel">サムネイルのViewModel</param>
        internal void Remove(CalendarExpandDayItemViewModel itemViewModel)
        {
            if (itemViewModel == null)
            {
                throw new ArgumentNullException("itemViewModel");
            }

            ThumbnailViewItemViewModels.Remove(itemViewModel);
        }

        /// <summary>
        /// 表示している画像ファイルのパスを取得
        /// </summary>
        /// <returns>画像ファイルのパスを保持したList</returns>
        internal List<string> GetImagePathOfDay()
        {
            // Paths come from the model's DayImageDataList in its order, not from the displayed
            // items. A null model throws here, since there is no guard.
            var sortedInfo = new List<string>();
            foreach (var item in calendarDayModel.DayImageDataList)
            {
                sortedInfo.Add(item.FilePath);
            }

            return sortedInfo;
        }

        /// <summary>
        /// 選択項目の更新
        /// </summary>
        /// <param name="startPosition">開始位置</param>
        /// <param name="endPosition">終了位置</param>
        /// <param name="childBoundsTable">ボードのテーブル</param>
        /// <returns>選択された最後のサムネイルViewModel</returns>
        internal CalendarExpandDayItemViewModel UpdateSelection(
            Point startPosition,
            Point endPosition,
            Dictionary<ListBoxItemViewModel, ListViewItemRect> childBoundsTable)
        {
            // Order matters: UpdateSelectedItems rebuilds draggingSelectedItems, and
            // GetLastSelectionItem then reads its first element, the top-left covered item, or
            // null if none.
            UpdateSelectedItems(startPosition, endPosition, childBoundsTable);
            CalendarExpandDayItemViewModel itemViewModel = GetLastSelectionItem(startPosition, endPosition);

            return itemViewModel;
        }

        /// <summary>
        /// 選択されているサムネイルを取得します。
        /// ※※ドラッグ中に使用できる値です※※
        /// ドラッグ中はドラッグ中の選択項目が設定され、ドラッグ中以外は前回の選択項目が設定されます。
        /// </summary>
        /// <returns>選択中のサムネイルViewModelのList</returns>
        internal IList<CalendarExpandDayItemViewModel> GetSelectedItems()
        {
            // Returns the list built by the most recent UpdateSelection call, meaning every
            // same-day item that intersected that rectangle. It is null before the first call and
            // is replaced on each call, not cleared.
            return lastDraggingSelectedItems;
        }

        /// <summary>
        /// サムネイルの行数を計算します。
        /// </summary>
        /// <param name="availableSize">エリアのサイズ</param>
        /// <returns>サムネイルの行数</returns>
        internal int CalculateChildrenLineCount(Size availableSize)
        {
            // Raises the base class's calculation to internal access without changing it;
            // CalculateChildrenPerRow below does the same.
            return base.CalculateChildrenLineCount(availableSize);
        }

        /// <summary>
        /// サムネイル1行の項目数を計算します。
        /// </summary>
        /// <param name="availableSize">エリアのサイズ</param>
        /// <returns>サムネイル1行の項目数</returns>
        internal int CalculateChildrenPerRow(Size availableSize)
        {
            return base.CalculateChildrenPerRow(availableSize);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void OnInitialize()
        {
            // Adds nothing to the base initialization.
            base.OnInitialize();
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected override void OnUninitialize()
        {
            // viewModelの解放
            base.OnUninitialize();

            // modelのイベント登録解除
            if (calendarDayModel != null)
            {
                // Unsubscribing comes before Uninitialize, so the model's own teardown cannot call
                // back into this view model. The model is uninitialized here, which makes this
                // view model its owner.
                calendarDayModel.PropertyChanged -= OnCalendarDayModelPropertyChanged;
                calendarDayModel.Uninitialize();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// 選択項目の更新
        /// </summary>
        /// <param name="startPosition">開始位置</param>
        /// <param name="endPosition">終了位置</param>
        /// <param name="childBoundsTable">ボードのテーブル</param>
        private void UpdateSelectedItems(
            Point startPosition,
            Point endPosition,
            Dictionary<ListBoxItemViewModel, ListViewItemRect> childBoundsTable)
        {
            // selectedItemsDraggingTime collects every same-day item that the current rectangle
            // covers, including ones already covered before.
            IList<CalendarExpandDayItemViewModel> selectedItemsDraggingTime = new List<CalendarExpandDayItemViewModel>();
            IList<CalendarExpandDayItemViewModel> newDraggingItems = new List<CalendarExpandDayItemViewModel>();
            // The Rect(Point, Point) constructor normalizes corners, so drag direction does not
            // matter. For example, start (100,80) and end (20,10) give X=20, Y=10, width 80,
            // height 70.
            var movingArea = new Rect(startPosition, endPosition);

            // Keys can belong to other days' view models, so the Day check skips them and leaves
            // their IsSelected untouched. Each key must be a CalendarExpandDayItemViewModel, or
            // the foreach cast throws InvalidCastException.
            foreach (CalendarExpandDayItemViewModel item in childBoundsTable.Keys)
            {
                // 表示日付が等しくなければ処理しない。
                var viewModel = item.ParentListBoxViewModel as CalendarExpandDayViewModel;
                if (viewModel == null)
                {
                    continue;
                }

                if (viewModel.Day != this.Day)
                {
                    continue;
                }

                ListViewItemRect itemRect = childBoundsTable[item];
                // WPF's IntersectsWith counts partial overlap and touching edges, so a thumbnail
                // only grazed by the rectangle is selected.
                if (itemRect.ItemBounds.IntersectsWith(movingArea))
                {
                    item.IsSelected = true;
                    selectedItemsDraggingTime.Add(item);

                    var viewModelDragging = item;
                    // Items already covered in the previous call are not inserted again. This
                    // keeps draggingSelectedItems free of duplicates and keeps its existing order
                    // as the rectangle moves.
                    if (lastDraggingSelectedItems != null)
                    {
                        if (lastDraggingSelectedItems.Contains(viewModelDragging) == true)
                        {
                            continue;
                        }
                    }

                    newDraggingItems.Add(viewModelDragging);
                    // A new item is compared only with the current first element. It goes to the
                    // front if it lies in a higher row, or in the same row at or left of that
                    // element; otherwise it is appended. As a result, element 0 is always the
                    // top-most, left-most covered item, while the rest are not fully sorted. For
                    // example, with the first item at (200,0), an item at (50,120) is appended and
                    // one at (50,0) goes to the front.
                    if (draggingSelectedItems.Count > 0)
                    {
                        var firstItem = draggingSelectedItems[0];
                        // The first element must still be a key of childBoundsTable, or the
                        // indexer throws KeyNotFoundException. This holds when the same table is
                        // passed on every call of a drag.
                        if (childBoundsTable[firstItem].ItemBounds.Y != itemRect.ItemBounds.Y)
                        {
                            if (childBoundsTable[firstItem].ItemBounds.Y > itemRect.ItemBounds.Y)
                            {
                                draggingSelectedItems.Insert(0, viewModelDragging);
                            }
                            else
                            {
                                draggingSelectedItems.Add(viewModelDragging);
                            }
                        }
                        else
                        {
                            // 同じ行で先頭アイテム以左にある場合は先頭に挿入する
                            if (childBoundsTable[firstItem].ItemBounds.X >= itemRect.ItemBounds.X)
                            {
                                draggingSelectedItems.Insert(0, viewModelDragging);
                            }
                            else
                            {
                                draggingSelectedItems.Add(viewModelDragging);
                            }
                        }
                    }
                    else
                    {
                        draggingSelectedItems.Add(viewModelDragging);
                    }
                }
                else
                {
                    item.IsSelected = false;
                }
            }

            // 最初の操作で４つ選択して２番目の操作の時に２番目の操作でリストから外れたアイテムを消去する処理
            {
                // 範囲外に出たアイテムはドラッグ中リストから削除する
                var removedDraggingItems = new List<CalendarExpandDayItemViewModel>();
                // After this pruning, draggingSelectedItems holds only items the current rectangle
                // covers. For example, four items covered and then a shrink to two drops the other
                // two, which the loop above already set to unselected.
                foreach (var item in draggingSelectedItems)
                {
                    if (!selectedItemsDraggingTime.Contains(item))
                    {
                        removedDraggingItems.Add(item);
                    }
                }

                // Removal goes through a separate list so draggingSelectedItems is not modified
                // while it is enumerated. After this loop, lastDraggingSelectedItems becomes this
                // call's full covered set, which the next call uses to spot items that are new.
                foreach (var removedItem in removedDraggingItems)
                {
                    draggingSelectedItems.Remove(removedItem);
                }

                if (draggingSelectedItems.Count > 0)
                {
                    var topLeftItem = draggingSelectedItems[0];
                    foreach (var item in draggingSelectedItems)
                    {
                        var bounds = childBoundsTable[item].ItemBounds;
                        var topLeftBounds = childBoundsTable[topLeftItem].ItemBounds;
                        if (bounds.Y < topLeftBounds.Y || (bounds.Y == topLeftBounds.Y && bounds.X < topLeftBounds.X))
                        {
                            topLeftItem = item;
                        }
                    }

                    draggingSelectedItems.Remove(topLeftItem);
                    draggingSelectedItems.Insert(0, topLeftItem);
                }

                // 今回のドラッグで選択されたアイテムを保存しておく
                lastDraggingSelectedItems = selectedItemsDraggingTime;
            }

            // 選択されたアイテムのうち左上のアイテムの情報を表示
            if (draggingSelectedItems.Count > 0)
            {
                // Shows file information for the top-left covered item, the same item
                // GetLastSelectionItem returns.
                DisplayFileInfoHelper.SetInformationData(draggingSelectedItems[0].FullPath);
            }
        }

        /// <summary>
        /// 移動方向を取得します
        /// </summary>
        /// <param name="startPosition">開始位置</param>
        /// <param name="endPosition">終了位置</param>
        /// <returns>移動方向の値</returns>
        private SelectionVector GetSelectionVector(Point startPosition, Point endPosition)
        {
            // The start position is taken as the origin and both points are rounded to integers
            // with Convert.ToInt32, which rounds halves to even. Equal y counts as bottom and
            // equal x counts as right. For example, start (10.4,5) and end (10.6,5) give sx=10,
            // ex=11 and ey=sy, so the result is ToRightBottom.
            var ret = SelectionVector.ToLeftTop;

            int sx = Convert.ToInt32(startPosition.X, CultureInfo.CurrentCulture);
            int sy = Convert.ToInt32(startPosition.Y, CultureInfo.CurrentCulture);
            int ex = Convert.ToInt32(endPosition.X, CultureInfo.CurrentCulture);
            int ey = Convert.ToInt32(endPosition.Y, CultureInfo.CurrentCulture);

            if (ey < sy)
            {
                if (ex < sx)
                {
                    ret = SelectionVector.ToLeftTop;
                }
                else
                {
                    ret = SelectionVector.ToRightTop;
                }
            }
            else
            {
                if (ex < sx)
                {
                    ret = SelectionVector.ToLeftBottom;
                }
                else
                {
                    ret = SelectionVector.ToRightBottom;
                }
            }

            return ret;
        }

        /// <summary>
        /// 最終項目を取得します
        /// </summary>
        /// <param name="startPosition">開始位置</param>
        /// <param name="endPosition">終了位置</param>
        /// <returns>最終項目の値</returns>
        private CalendarExpandDayItemViewModel GetLastSelectionItem(
            Point startPosition,
            Point endPosition)
        {
            // Returns null when the rectangle covers nothing, and the positions do not affect the
            // result.
            if (draggingSelectedItems.Count == 0)
            {
                return null;
            }

            // 左上のアイテムを返す
            return draggingSelectedItems[0];
        }
        #endregion

        #region ListView Event

        /// <summary>
        /// 項目単位のリサイズを行います
        /// </summary>
        /// <param name="availableSize">エリアのサイズ</param>
        /// <returns>サムネイルのサイズ</returns>
        public override Size CalculateItemSize(Size availableSize)
        {
            // Stores the size for the base class; the width does not depend on availableSize. For
            // example, list-box margins of 5 left and right around a ListBoxWidth of 300 give a
            // width of 310.
            AvailableSize = availableSize;
            double width, height;

            width = ThumbnailListBoxMargin.Left + ListBoxWidth + ThumbnailListBoxMargin.Right;

            height = 0.0;

            // An empty or zero-height panel uses the 10-unit minimum, so a day with no thumbnails
            // still has its header height plus 10 plus the margins.
            if (ThumbnailPanelHeight > 0.0)
            {
                height = ThumbnailListBoxMargin.Top + HeaderHeight + ThumbnailPanelHeight + ThumbnailListBoxMargin.Bottom;
            }
            else
            {
                // 要素がない時は最小の高さを使用する
                height = ThumbnailListBoxMargin.Top + HeaderHeight + CalendarExpandThumbnailPanelMinHeight + ThumbnailListBoxMargin.Bottom;
            }

            return new Size(width, height);
        }
        #endregion Event
    }
}
