/*
 * Drives a scrollable, grouped thumbnail viewer in which each group is one calendar day, turning
 * mouse and key input into selection, focus, drag-and-drop and scroll changes. Clicks, Ctrl and
 * Shift clicks, rubber-band drags and arrow keys update the selectedItems list, the
 * lastSelectedItem anchor and each item's IsSelected flag together, then push the list to
 * base.SelectedItems. Scroll events record which day group, item row and pixel offset sit at the
 * top of the viewport, and the items panel later calls FixedScrollVerticalOffset to scroll back to
 * that spot after a relayout. Moving to a day whose list box is not realized goes through the
 * controller's JumpTarget, and jumpNextItemIndex carries the pending item until OnJumpEnded
 * selects it. OnLoaded wires the panel callbacks, generator, scroll and popup handlers and creates
 * the commands, and OnUnloaded undoes each of them.
 */
#region Using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using WaitDialogViewModel = Selnevel.VeinApp.Common.WaitDialogViewModel;
using Constants = Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
#endregion Using

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar
{
    /// <summary>
    /// Extends CommonListBoxGroupViewer and uses base members such as Items, SelectedItem,
    /// SelectedItems, ScrollViewer, ScrollContentPresenter, ListBoxGroupViewerItemsPanel and the
    /// dragging-selection helpers as they stand; the DataContext is expected to be a
    /// CalendarExpandViewController, and most handlers either do nothing or throw when it is not.
    /// </summary>
    public class CalendarExpandListBoxGroupViewer : CommonListBoxGroupViewer
    {
        /// <summary>
        /// Executed on a double-click, with ViewType.DetailView when the click lands on a thumbnail
        /// and with ViewType.CalendarGroupView when it lands on background; it is registered
        /// without metadata, so it defaults to null and nothing runs until a value is set.
        /// </summary>
        public static readonly DependencyProperty ChangeViewCommandProperty
            = DependencyProperty.Register("ChangeViewCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer));

        /// <summary>
        /// Executed by UpdateTitle with the day view model of the list box at the viewer's top-left
        /// corner, or with null when no list box is there.
        /// </summary>
        public static readonly DependencyProperty UpdateTitleCommandProperty
            = DependencyProperty.Register("UpdateTitleCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer)
                                        , new PropertyMetadata(null));

        /// <summary>
        /// Checked and executed just before a thumbnail drag starts; if the check through
        /// DelegateCommand.RaiseCanExecuteCommand fails, OnPreviewMouseMove abandons the drag.
        /// </summary>
        public static readonly DependencyProperty PreviewDragCommandProperty
            = DependencyProperty.Register("PreviewDragCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer)
                                        , new PropertyMetadata(null));

        /// <summary>
        /// Raised from OnQueryContinueDrag while the drag reports DragAction.Continue, with a data
        /// object that carries the selection and cursor position but no primary item.
        /// </summary>
        public static readonly DependencyProperty DraggingCommandProperty
            = DependencyProperty.Register("DraggingCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer)
                                        , new PropertyMetadata(null));

        /// <summary>
        /// Raised after the drag-and-drop call returns in OnPreviewMouseMove, and from
        /// OnQueryContinueDrag when the action is Drop or Cancel.
        /// </summary>
        public static readonly DependencyProperty AfterDragCommandProperty
            = DependencyProperty.Register("AfterDragCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer)
                                        , new PropertyMetadata(null));

        /// <summary>
        /// The control writes this and the next three command properties itself in OnLoaded and
        /// sets them to null in OnUnloaded, so their values come from the control rather than from
        /// outside.
        /// </summary>
        public static readonly DependencyProperty SelectAllItemsCommandProperty
            = DependencyProperty.Register("SelectAllItemsCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer));

        /// <summary>
        /// Runs JumpTargetItem(object), which brings the given item into view (jumping to its day
        /// first when that day is not realized) and makes it the Shift anchor.
        /// </summary>
        public static readonly DependencyProperty JumpTargetItemCommandProperty
            = DependencyProperty.Register("JumpTargetItemCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer));

        /// <summary>
        /// Runs RestoreFocusedItem, which marks the given item focused, makes it the SelectedItem
        /// and the anchor, and returns keyboard focus to the viewer without scrolling.
        /// </summary>
        public static readonly DependencyProperty RestoreFocusedItemCommandProperty
            = DependencyProperty.Register("RestoreFocusedItemCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer));

        /// <summary>
        /// Runs SetKeyboardFocus, which moves keyboard focus to this control.
        /// </summary>
        public static readonly DependencyProperty SetKeyboardFocusCommandProperty
            = DependencyProperty.Register("SetKeyboardFocusCommand", typeof(ICommand)
                                        , typeof(CalendarExpandListBoxGroupViewer));

        /// <summary>
        /// アイテムパネルのコンテナジェネレータ
        /// </summary>
        private ItemContainerGenerator GroupViewerItemsPanelGenerator { get; set; }

        #region Event Method
        /// <summary>
        /// Creates the selection list and the list of day view models touched by a rubber-band
        /// drag; the mouse handlers read both without null checks, so they must exist before input
        /// arrives.
        /// </summary>
        public CalendarExpandListBoxGroupViewer()
        {
            // Every handler here follows the same pattern: a VAException is rethrown unchanged, an
            // OutOfMemoryException is wrapped in VAOutOfMemoryException and any other exception in
            // VAUnknownException, each keeping the original as the inner exception.
            try
            {
                this.selectedItems = new List<CalendarExpandDayItemViewModel>();
                this.draggingDayViewModels = new List<CalendarExpandDayViewModel>();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// ロード時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The base handler runs before the lookups below, which read ScrollViewer and
                // search the visual tree under this control.
                base.OnLoaded(sender, e);

                // OnUnloaded sets this list to null, so a control that is loaded again after being
                // unloaded needs a new one before rubber-band selection can use it.
                if (this.draggingDayViewModels == null)
                {
                    this.draggingDayViewModels = new List<CalendarExpandDayViewModel>();
                }

                // The items panel is found by its element name; if no CalendarExpandViewPanel with
                // that name is found, none of the scroll-restore, make-visible or
                // title-on-generation hooks below are attached.
                CalendarExpandViewPanel viewPanel =
                    ControlUtilities.FindChildFrameworkElement<CalendarExpandViewPanel>(this
                                                                    , "ListBoxGroupViewerItemsPanel");
                if (viewPanel != null)
                {
                    // Hands FixedScrollVerticalOffset and DoMakeVisible to the panel as delegates;
                    // both are cleared again in OnUnloaded.
                    viewPanel.UpdateScrollInfoHackCB = FixedScrollVerticalOffset;
                    viewPanel.DoMakeVisible = DoMakeVisible;

                    // Listening to the panel's generator lets the title follow the top-left day
                    // whenever new containers finish generating, not only when the user scrolls.
                    GroupViewerItemsPanelGenerator = viewPanel.ItemContainerGenerator as ItemContainerGenerator;
                    if (GroupViewerItemsPanelGenerator != null)
                    {
                        GroupViewerItemsPanelGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
                    }
                }

                // Sets the title once for the initial position, then tracks scrolling;
                // OnScrollChanged records the top-of-viewport position that
                // FixedScrollVerticalOffset later restores.
                if (this.ScrollViewer != null)
                {
                    UpdateTitle();
                    this.ScrollViewer.ScrollChanged += new ScrollChangedEventHandler(OnScrollChanged);
                }

                // Looks up the ancestor CalendarExpandView's ActionButtonControl and the first
                // Popup inside it; presses on that popup are routed into OnPreviewMouseDown with
                // the Popup as sender, which switches that handler to position-based hit testing.
                CalendarExpandView view = ElementTreeUtilities.FindAncestor<CalendarExpandView>(this);
                if (view != null)
                {
                    ContentControl actionButtonControl = view.FindName("ActionButtonControl") as ContentControl;
                    if (actionButtonControl != null)
                    {
                        this.workshopPopup = ElementTreeUtilities.FindVisualChild<Popup>(actionButtonControl);
                        if (this.workshopPopup != null)
                        {
                            this.workshopPopup.PreviewMouseDown += this.OnPreviewMouseDown;
                        }
                    }
                }
                // New command instances are created on every load because OnUnloaded sets them to
                // null.
                this.SelectAllItemsCommand = new DelegateCommand<object>(SelectAllItems);
                this.JumpTargetItemCommand = new DelegateCommand<object>(JumpTargetItem);
                this.RestoreFocusedItemCommand = new DelegateCommand<object>(RestoreFocusedItem);
                this.SetKeyboardFocusCommand = new DelegateCommand(SetKeyboardFocus);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// アンロード時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each hook set up in OnLoaded is undone here (commands, popup handler, scroll
                // handler, panel delegates, generator handler), after which none of those sources
                // reach this control.
                this.SelectAllItemsCommand = null;
                this.JumpTargetItemCommand = null;
                this.RestoreFocusedItemCommand = null;
                this.SetKeyboardFocusCommand = null;

                if (this.workshopPopup != null)
                {
                    this.workshopPopup.PreviewMouseDown -= this.OnPreviewMouseDown;
                }

                if (this.ScrollViewer != null)
                {
                    // Removing with a newly created delegate works because delegates compare equal
                    // when they wrap the same target and method.
                    this.ScrollViewer.ScrollChanged -= new ScrollChangedEventHandler(OnScrollChanged);
                }

                CalendarExpandViewPanel viewPanel =
                    ControlUtilities.FindChildFrameworkElement<CalendarExpandViewPanel>(this
                                                                    , "ListBoxGroupViewerItemsPanel");
                if (viewPanel != null)
                {
                    viewPanel.UpdateScrollInfoHackCB = null;
                    viewPanel.DoMakeVisible = null;
                }

                if (GroupViewerItemsPanelGenerator != null)
                {
                    GroupViewerItemsPanelGenerator.StatusChanged -= new EventHandler(ItemContainerGenerator_StatusChanged);
                }

                // The rubber-band day list is emptied and released here; OnLoaded recreates it on
                // the next load.
                if (this.draggingDayViewModels != null)
                {
                    this.draggingDayViewModels.Clear();
                    this.draggingDayViewModels = null;
                }

                base.OnUnloaded(sender, e);

                // The DataContext is cleared only after the base handler has run, so base unload
                // code still sees the controller.
                if (this.DataContext != null)
                {
                    this.DataContext = null;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>オフセットの強制設置処理（詳しくはパネルコード内確認のこと）</summary>
        /// <param name="availableSize">利用可能なサイズ</param>
        private void FixedScrollVerticalOffset(Size availableSize)
        {
            // currentGroupIndex is int.MinValue until UpdateCurrentItem or
            // UpdateCurrentItemBySelected finds a group at the top of the viewport; without one
            // there is no position to restore.
            if (this.currentGroupIndex < 0)
            {
                return;
            }

            // 切替時の位置調整を抑止
            CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
            // While the controller's LockViewSequence is true the recorded position is not
            // reapplied; OnScrollChanged sets it back to false on the next scroll.
            if ((viewController == null) || viewController.LockViewSequence)
            {
                return;
            }

            // 現在位置へ移動
            double verticalOffset = 0;
            // Sums the heights that CalculateItemSize gives for every group above the recorded
            // one, using each group's own AvailableSize; for example groups of 300 and 250 pixels
            // ahead of group index 2 give 550.
            for (int i = 0; i < this.currentGroupIndex; i++)
            {
                ListBoxViewModel groupViewModel = this.Items[i] as ListBoxViewModel;
                // A non-ListBoxViewModel item ahead of the target makes the sum unusable, so the
                // method leaves the scroll position alone.
                if (groupViewModel == null)
                {
                    return;
                }

                Size groupSize = groupViewModel.CalculateItemSize(groupViewModel.AvailableSize);
                verticalOffset += groupSize.Height;
            }

            // アイテムの位置を考慮して調整
            if (this.currentItemIndex < 0)
            {
                // currentItemIndex stays negative when the viewport top was over a header, a
                // margin or a group without a thumbnail panel, so only the raw distance into the
                // group is added.
                verticalOffset += this.currentOffset;
            }
            else
            {
                ListBoxViewModel groupViewModel = this.Items[this.currentGroupIndex] as ListBoxViewModel;
                if (groupViewModel == null)
                {
                    return;
                }

                // The row is recomputed from the item index with the per-row count for the new
                // availableSize, which keeps the same item row at the top after a width change;
                // item 7 with 3 per row is row 2, and a ThumbnailHeight of 120 adds 240 plus
                // currentOffset.
                int childrenPerRow = groupViewModel.CalculateChildrenPerRow(availableSize);
                // currentItemIndex / childrenPerRow is integer division, so the row number is
                // already whole before it is stored in the double.
                double children = (this.currentItemIndex <= 0) ? 0 : this.currentItemIndex / childrenPerRow;
                // currentOffset already holds the header and margin height above the thumbnails
                // plus the distance from that row's top to the viewport top (negative when the row
                // starts below it), so adding it puts the viewport where it was relative to the
                // row.
                verticalOffset += (children * groupViewModel.ThumbnailHeight + this.currentOffset);
            }

            // スクロール
            this.ScrollViewer.ScrollToVerticalOffset(verticalOffset);
        }

        /// <summary>現在の参照位置取得（スクロールバーから算出）</summary>
        private void UpdateCurrentItem()
        {
            // All three values are reset first, so an early return below leaves either no position
            // (group index int.MinValue) or a group-only position with a negative item index.
            this.currentGroupIndex = int.MinValue;
            this.currentItemIndex = int.MinValue;
            this.currentOffset = Double.NaN;

            // searchGroup and targetDistance end up describing the lowest container that still
            // starts at or above the viewport top.
            FrameworkElement searchGroup = null;
            double targetDistance = 0;

            // 表示コントロールより上部に位置している対象を算出
            int i = 0;
            // Walks the realized group containers in panel order and keeps the last one whose top
            // is at or above the viewport top; the loop stops at the first container that starts
            // below it.
            for (i = 0; i < ListBoxGroupViewerItemsPanel.Children.Count; i++)
            {
                FrameworkElement childElement = ListBoxGroupViewerItemsPanel.Children[i] as FrameworkElement;
                if (childElement != null)
                {

                    // TranslatePoint maps the presenter's origin into the child's coordinates, so
                    // point.Y is how far the viewport top lies below that child's top; a negative
                    // value means the child starts lower than the viewport.
                    Point point = ScrollContentPresenter.TranslatePoint(new Point(0, 0), childElement);
                    if (point.Y < 0)
                    {
                        break;
                    }
                    searchGroup = childElement;
                    targetDistance = point.Y;
                }
            }
            // No container starts at or above the viewport top, so nothing is recorded.
            if (searchGroup == null)
            {
                return;
            }

            // グループの取得
            ListView targetListView = ControlUtilities.FindChildFrameworkElement<ListView>(searchGroup);
            // The group's ListView supplies the ListBoxViewModel whose index in Items is what
            // FixedScrollVerticalOffset needs.
            if (targetListView == null)
            {
                return;
            }

            ListBoxViewModel listBoxViewModel = targetListView.DataContext as ListBoxViewModel;
            if (listBoxViewModel == null)
            {
                return;
            }

            // 表示コントロール内でのインデックス ※AddItems下で使ってるのでこのタイミングで
            for (int j = 0; j < Items.Count; j++)
            {
                // Items is compared by reference; if the view model is not found the group index
                // stays int.MinValue and the method stops below.
                if (Items[j] == listBoxViewModel)
                {
                    this.currentGroupIndex = j;
                    break;
                }
            }
            if (this.currentGroupIndex < 0)
            {
                return;
            }

            // グループ部分のオフセット取得
            this.currentOffset = targetDistance;

            // ヘッダーとサムネイルの非表示領域の高さ取得
            double thumbnailPanelHeight = listBoxViewModel.ThumbnailPanelHeight;
            double fixedHeight;
            double deductionHeight;
            Size groupItemSize;
            // With a thumbnail panel, fixedHeight is everything above the first thumbnail row
            // (list-box top margin, header height and panel top margin), and the usable thumbnail
            // band excludes the panel's top and bottom margins.
            if (thumbnailPanelHeight > 0)
            {
                fixedHeight = listBoxViewModel.ThumbnailListBoxMargin.Top
                            + listBoxViewModel.HeaderHeight
                            + listBoxViewModel.ThumbnailPanelMargin.Top;
                thumbnailPanelHeight -= (listBoxViewModel.ThumbnailPanelMargin.Top + listBoxViewModel.ThumbnailPanelMargin.Bottom);
                deductionHeight = listBoxViewModel.ThumbnailPanelMargin.Bottom
                                + listBoxViewModel.ThumbnailListBoxMargin.Bottom;
            }
            else
            {
                // Without a thumbnail panel the band has zero height, so the range test below
                // always fails and only the group offset is kept.
                thumbnailPanelHeight = 0;
                deductionHeight = listBoxViewModel.ThumbnailListBoxMargin.Bottom;

                groupItemSize = listBoxViewModel.CalculateItemSize(listBoxViewModel.AvailableSize);
                fixedHeight = groupItemSize.Height - deductionHeight;
            }

            // ヘッダー等がある場合は現在位置から移動
            if (targetDistance <= fixedHeight || targetDistance > fixedHeight + thumbnailPanelHeight)
            {
                // The viewport top lies outside the thumbnail rows, either in the header and
                // margins above them or past the band below, so only the group-relative offset is
                // kept and currentItemIndex stays negative.
                return;
            }

            // targetDistance now measures from the top of the first thumbnail row.
            targetDistance -= fixedHeight;

            // サムネイルの先頭位置まで算出
            int childrenPerRow2 = listBoxViewModel.CalculateChildrenPerRow(listBoxViewModel.AvailableSize);
            // Whole rows scrolled past inside the band, truncated; 300 pixels into the band with a
            // ThumbnailHeight of 120 gives 2 rows.
            int lineCount = (int)(targetDistance / listBoxViewModel.ThumbnailHeight);
            // Taking whole rows off leaves the header height plus the part of the current row
            // scrolled past: a group distance of 340 with fixedHeight 40 and two 120-pixel rows
            // gives a currentOffset of 100.
            this.currentOffset -= (lineCount * listBoxViewModel.ThumbnailHeight);

            // Stores the index of the first item in that row; with 3 per row, row 2 gives item 6,
            // which FixedScrollVerticalOffset turns back into a row under the per-row count in
            // force at restore time.
            this.currentItemIndex = lineCount * childrenPerRow2;
        }

        /// <summary>現在の参照位置取得（選択項目から算出）</summary>
        private void UpdateCurrentItemBySelected()
        {
            // Resets the recorded position like UpdateCurrentItem; isUpdate stays true unless the
            // selected item's row is found on screen, in which case the scroll-based method is not
            // needed.
            this.currentGroupIndex = int.MinValue;
            this.currentItemIndex = int.MinValue;
            this.currentOffset = Double.NaN;

            bool isUpdate = true;
            double targetDistance = Double.NaN;

            // Only a selected CalendarExpandDayItemViewModel that knows its day can anchor the
            // position; anything else falls through to UpdateCurrentItem.
            CalendarExpandDayItemViewModel targetItemViewModel = this.SelectedItem as CalendarExpandDayItemViewModel;
            if ((targetItemViewModel != null) && (targetItemViewModel.CalendarExpandDayViewModel != null))
            {
                CalendarExpandDayViewModel targetListBoxViewModel = targetItemViewModel.CalendarExpandDayViewModel;

                // 表示コントロールより上部に位置している対象を算出
                for (int i = 0; i < ListBoxGroupViewerItemsPanel.Children.Count; i++)
                {
                    FrameworkElement childElement = ListBoxGroupViewerItemsPanel.Children[i] as FrameworkElement;
                    // Finds the realized container of the selected item's day by DataContext
                    // reference; targetDistance stays NaN when no realized container holds that
                    // day, which leads to the fallback.
                    if ((childElement != null) && (childElement.DataContext == targetListBoxViewModel))
                    {
                        targetDistance = ScrollContentPresenter.TranslatePoint(new Point(0, 0), childElement).Y;
                        break;
                    }
                }

                // 表示部分の場合のみ
                if (!Double.IsNaN(targetDistance))
                {
                    double fixedHeight;
                    double thumbnailPanelHeight = targetListBoxViewModel.ThumbnailPanelHeight;
                    double deductionHeight;
                    // Same header and margin split as in UpdateCurrentItem; a day whose thumbnail
                    // panel height is not positive falls back to the scroll-based calculation.
                    if (thumbnailPanelHeight > 0)
                    {
                        fixedHeight = targetListBoxViewModel.ThumbnailListBoxMargin.Top
                                    + targetListBoxViewModel.HeaderHeight
                                    + targetListBoxViewModel.ThumbnailPanelMargin.Top;
                        thumbnailPanelHeight -= (targetListBoxViewModel.ThumbnailPanelMargin.Top + targetListBoxViewModel.ThumbnailPanelMargin.Bottom);
                        deductionHeight = targetListBoxViewModel.ThumbnailPanelMargin.Bottom
                                        + targetListBoxViewModel.ThumbnailListBoxMargin.Bottom;

                        // The item's index within its own day decides its row; if the item is not
                        // in ThumbnailViewItemViewModels the fallback is used.
                        int currentItemIndex = int.MinValue;
                        int itemCount = targetListBoxViewModel.ThumbnailViewItemViewModels.Count;
                        for (int i = 0; i < itemCount; i++)
                        {
                            if (targetListBoxViewModel.ThumbnailViewItemViewModels[i] == targetItemViewModel)
                            {
                                currentItemIndex = i;
                                break;
                            }
                        }

                        if (currentItemIndex >= 0)
                        {
                            targetDistance -= fixedHeight;

                            // サムネイルの先頭位置まで算出
                            int childrenPerRow = targetListBoxViewModel.CalculateChildrenPerRow(targetListBoxViewModel.AvailableSize);
                            // After removing fixedHeight and the rows above the item,
                            // targetDistance is how far the viewport top lies below the top of the
                            // item's row; a group distance of 300, fixedHeight 40, item 7 at 3 per
                            // row and ThumbnailHeight 120 leave 20.
                            targetDistance -= ((currentItemIndex / childrenPerRow) * targetListBoxViewModel.ThumbnailHeight);

                            // 選択位置が画面内であれば選択位置で座標を設定
                            if ((targetDistance - targetListBoxViewModel.ThumbnailHeight < 0)
                                && (targetDistance + targetListBoxViewModel.AvailableSize.Height > 0))
                            {
                                // The test above holds when the row's bottom is below the viewport
                                // top and its top is less than the group's AvailableSize.Height
                                // below it; the example value 20 passes because 20 minus 120 is
                                // negative, while 200 would fail and use the fallback.
                                int groupItemIndex = int.MinValue;
                                int collectionCount = Items.Count;
                                for (int i = 0; i < collectionCount; i++)
                                {
                                    if (Items[i] == targetListBoxViewModel)
                                    {
                                        groupItemIndex = i;
                                        break;
                                    }
                                }

                                // The day's index in Items is needed by FixedScrollVerticalOffset;
                                // if the day is not in Items the fallback runs.
                                if (groupItemIndex >= 0)
                                {
                                    this.currentGroupIndex = groupItemIndex;
                                    // Adding fixedHeight back gives 60 in the example, and the
                                    // exact item index is kept, so the restore scrolls to that
                                    // item's row under the new layout at the same distance from
                                    // the viewport top.
                                    this.currentOffset = targetDistance + fixedHeight;
                                    this.currentItemIndex = currentItemIndex;
                                    isUpdate = false;
                                }
                            }
                        }
                    }
                }
            }

            // 情報が不十分であればスクロールバーの情報から取得
            if (isUpdate)
            {
                // Scroll-based fallback when there is no usable selection or the selected row is
                // off screen.
                UpdateCurrentItem();
            }
        }

        /// <summary>スクロールイベントハンドラメソッド</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
                if (viewController != null)
                {
                    // Any scroll ends a LockViewSequence set on the controller, so later layout
                    // passes may restore positions again.
                    viewController.LockViewSequence = false;
                }

                // With no selection the top of the viewport is recorded; with a selection the
                // selected item's row is preferred, so a relayout keeps that item in place.
                if (this.selectedItems.Count <= 0)
                {
                    // ブロックが選択されていない場合はスクロールバーから
                    UpdateCurrentItem();
                }
                else
                {
                    // ブロックが選択されている場合はブロックから
                    UpdateCurrentItemBySelected();
                }

                // The title follows the day at the top-left after every scroll.
                UpdateTitle();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// ダブルクリックイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // Only double-clicks with the left button held switch views.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                DependencyObject originalSource = e.OriginalSource as DependencyObject;

                // 詳細表示へ
                this.currentMouseDownItem = null;
                // Clearing currentMouseDownItem just before this cancels the deferred selection
                // that OnPreviewMouseUp or OnPreviewMouseMove would otherwise apply; the
                // thumbnail, if any, is found as an ancestor of the clicked element.
                CommonThumbnailListViewItem viewItem = GetThumbnailListViewItem(originalSource);
                if (viewItem != null)
                {
                    CalendarExpandDayItemViewModel itemViewModel = viewItem.DataContext as CalendarExpandDayItemViewModel;
                    // Makes the double-clicked item the only selection (no Shift, no Ctrl, no
                    // keep), focuses it and brings it into view before the view changes.
                    UpdateSelectedItems(itemViewModel, false, false, false, false, false);

                    // 詳細リストのみを変更する
                    if (ChangeViewCommand != null)
                    {
                        ChangeViewCommand.Execute(FuncUnit.Calendar.Main.Common
                                                        .Constants.ViewType.DetailView);
                    }
                }
                else
                {
                    // 画像系でなければ詳細リストから画像リストへ戻る
                    bool checkBackgroundClick = CheckBackgroundClick(originalSource);
                    // A double-click on anything outside a TextBox or ScrollBar counts as
                    // background and switches back to the calendar group view.
                    if (checkBackgroundClick)
                    {
                        if (ChangeViewCommand != null)
                        {
                            ChangeViewCommand.Execute(FuncUnit.Calendar.Main.Common
                                                        .Constants.ViewType.CalendarGroupView);
                        }
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>マウス押下時イベントハンドラメソッド</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">フレームワークの実装規定外のエラー</exception>
        protected override void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // e.Handled is written from this flag in the finally block, so the press reaches child
            // controls unless it landed on a thumbnail; early returns leave it false.
            bool isHandled = false;

            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // サムネイルを動かしている場合を考慮
                CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
                // IsViewerMouseDown is set on every press before any filtering, and is cleared in
                // OnPreviewMouseUp, in OnLostMouseCapture and after a completed drag.
                if (viewController != null)
                {
                    viewController.IsViewerMouseDown = true;
                }

                if (e.Source is Menu)
                {
                    // 選択処理の変更は行わない
                    return;
                }

                // Second and later clicks of a multi-click are left to OnPreviewMouseDoubleClick,
                // so the selection made by the first click stays.
                if (e.ClickCount > 1)
                {
                    // ダブルクリック処理のみ
                    return;
                }

                // Only presses involving the left or right button go on; a press with neither
                // changes no selection.
                if ((e.LeftButton != MouseButtonState.Pressed) && (e.RightButton != MouseButtonState.Pressed))
                {
                    return;
                }

                // The position is relative to this control and is used for popup hit testing and
                // later as the drag start point.
                Point point = e.GetPosition(this);
                Popup pop = sender as Popup;
                bool isPopUpAction = (pop == null) ? false : true;
                // A press on the popup whose DataContext is an ActionButtonItem is ignored when
                // IsMousePointInOwnViewer reports the pointer is outside this viewer; any other
                // popup press is handled as a press on the viewer at the same point.
                if (isPopUpAction && (pop.DataContext is ActionButtonItem)
                                && !IsMousePointInOwnViewer(sender, e))
                {
                    return;
                }

                // Popup presses are hit-tested by position because their OriginalSource belongs to
                // the popup's own tree, while ordinary presses walk up from the original source.
                CommonThumbnailListViewItem viewItem = null;
                DependencyObject originalSource = null;
                if (isPopUpAction)
                {
                    viewItem = this.GetThumbnailListViewItem(point);
                }
                else
                {
                    originalSource = e.OriginalSource as DependencyObject;
                    viewItem = GetThumbnailListViewItem(originalSource);
                }

                if (viewItem == null)
                {
                    // 画像系でなければ背景クリック扱いへ
                    bool checkBackgroundClick = false;
                    if (isPopUpAction)
                    {
                        checkBackgroundClick = this.CheckBackgroundClick(point);
                    }
                    else
                    {
                        checkBackgroundClick = CheckBackgroundClick(originalSource);
                    }
                    if (checkBackgroundClick)
                    {
                        // A background press clears the whole selection and the Shift anchor; with
                        // the left button it also stores the start point on the presenter and
                        // begins a rubber-band selection, unless one is already in progress.
                        ClearSelectedItems();
                        if ((e.LeftButton == MouseButtonState.Pressed) && !IsBeginDraggingSelection)
                        {
                            CommonListBoxGroupViewer.SetStartPosition(ScrollContentPresenter, point);
                            BeginDraggingSelection();
                        }
                    }

                    return;
                }
                else
                {
                    isHandled = true;
                }

                // A thumbnail container must carry a CalendarExpandDayItemViewModel; any other
                // DataContext is raised as DataContextNullException.
                CalendarExpandDayItemViewModel targetItemViewModel = viewItem.DataContext as CalendarExpandDayItemViewModel;
                if (targetItemViewModel == null)
                {
                    throw new DataContextNullException();
                }

                // keepOther false skips the selection update entirely; isDownCtrlProcessInvalid is
                // passed on as isKeepSelect, so right-clicking an already selected item keeps the
                // current selection.
                bool keepOther = true;
                bool isDownShift = false;
                bool isDownCtrl = false;
                bool isDownCtrlProcessInvalid = false;

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // 左クリッククリア
                    if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                    {
                        isDownCtrl = true;
                    }
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) > 0)
                    {
                        isDownShift = true;
                    }
                    else if (this.selectedItems.Contains(targetItemViewModel))
                    {
                        if (targetItemViewModel.IsEditing)
                        {
                            targetItemViewModel.IsEditing = false;
                        }
                        // Without Shift (with or without Ctrl) a left press on an already selected
                        // item does not change the selection yet: editing ends and the item is
                        // stored, so the whole selection can still be dragged, and
                        // OnPreviewMouseUp applies the click if no drag starts.
                        this.currentMouseDownItem = targetItemViewModel;
                    }
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    // 右クリッククリア
                    isDownShift = IsShiftKeyPressed;
                    // Right-click reads the modifier state from the base properties
                    // IsShiftKeyPressed and IsControlKeyPressed, while keepOther is decided from
                    // Keyboard.Modifiers.
                    isDownCtrl = IsControlKeyPressed;

                    if (((Keyboard.Modifiers & ModifierKeys.Shift) == 0)
                            && ((Keyboard.Modifiers & ModifierKeys.Control) > 0))
                    {
                        keepOther = false;
                    }

                    // Right-click on a selected item ends its editing and keeps the existing
                    // selection when UpdateSelectedItems runs below.
                    if (this.selectedItems.Contains(targetItemViewModel))
                    {
                        if (targetItemViewModel.IsEditing)
                        {
                            targetItemViewModel.IsEditing = false;
                        }

                        isDownCtrlProcessInvalid = true;
                    }

                    // Ctrl-only right-click just focuses the item and makes it the SelectedItem;
                    // Shift, with or without Ctrl, is turned into a plain click, so a right-click
                    // never extends or toggles a selection.
                    if (isDownCtrl && !isDownShift && targetItemViewModel != null)
                    {
                        targetItemViewModel.IsFocused = true;
                        SelectedItem = targetItemViewModel;
                    }
                    else if (!isDownCtrl && isDownShift && targetItemViewModel != null
                                    || isDownCtrl && isDownShift && targetItemViewModel != null)
                    {
                        isDownCtrl = false;
                        isDownShift = false;
                    }
                }

                // A deferred left press (currentMouseDownItem set) skips the immediate update;
                // every other press applies it now with the flags gathered above.
                if (this.currentMouseDownItem == null)
                {
                    if (keepOther)
                    {
                        UpdateSelectedItems(targetItemViewModel, isDownShift, isDownCtrl, isDownCtrlProcessInvalid);
                    }
                }

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // ドラッグ用に記憶
                    this.lastMouseDownPosition = point;
                    // The element under the press is remembered so OnPreviewMouseMove starts a
                    // drag only while the pointer is still over that same element.
                    this.primaryDraggedItem = ControlUtilities.GetFrameworkElementFromPoint(this, point);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                // Handled is written even when an exception escapes, so a thumbnail press stays
                // handled.
                if (e != null)
                {
                    e.Handled = isHandled;
                }
            }
        }

        /// <summary>
        /// マウス移動時イベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // Only moves with the left button held can extend a rubber band or start a drag.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                // While a rubber band is active, moves only update the highlight; the selection
                // list itself is rebuilt when the band finishes.
                if (IsBeginDraggingSelection)
                {
                    // 範囲選択処理の更新
                    UpdateDraggingSelection(true);
                }
                else
                {
                    // Without a recorded press on an element there is nothing to drag; both values
                    // are cleared after every drag attempt.
                    if (this.lastMouseDownPosition == null
                        || this.primaryDraggedItem == null
                        || this.selectedItems == null)
                    {
                        return;
                    }

                    Point point = e.GetPosition(this);
                    double deltaX = Math.Abs(point.X - this.lastMouseDownPosition.Value.X);
                    double deltaY = Math.Abs(point.Y - this.lastMouseDownPosition.Value.Y);
                    // Movement smaller than the system drag distance in both directions is
                    // ignored, so a click with slight jitter never starts a drag.
                    if ((deltaX < SystemParameters.MinimumHorizontalDragDistance)
                        && (deltaY < SystemParameters.MinimumVerticalDragDistance))
                    {
                        return;
                    }

                    // A deferred press on a selected item is resolved as a mouse-move update;
                    // because Ctrl is passed as false this only focuses the item and keeps the
                    // multi-selection, so all selected items are dragged, and clearing the field
                    // stops mouse-up from reducing the selection.
                    if (this.currentMouseDownItem != null)
                    {
                        try
                        {
                            // 項目数が多ければ重いので、ドラッグ開始時点で選択状態とする
                            UpdateSelectedItems(this.currentMouseDownItem, false, false, false, true);
                        }
                        finally
                        {
                            this.currentMouseDownItem = null;
                        }
                    }

                    FrameworkElement frameworkElement;
                    bool isSelectedItem;
                    try
                    {
                        // マウスの現在位置
                        frameworkElement = ControlUtilities.GetFrameworkElementFromPoint(this, point);
                        // The drag starts only if the element now under the pointer is the one
                        // pressed and has a DataContext; otherwise the finally block forgets the
                        // press, so this press can no longer start a drag.
                        if (frameworkElement == null
                            || frameworkElement.DataContext == null
                            || frameworkElement != this.primaryDraggedItem)
                        {
                            return;
                        }

                        // ドラッグ対象のアイテムであるか？
                        isSelectedItem = false;
                        // The dragged element's item must be in selectedItems; dragging an
                        // unselected thumbnail does nothing.
                        foreach (object obj in this.selectedItems)
                        {
                            CalendarExpandDayItemViewModel selectedItem = obj as CalendarExpandDayItemViewModel;
                            if ((selectedItem != null) && (selectedItem == frameworkElement.DataContext))
                            {
                                isSelectedItem = true;
                            }
                        }

                        // ドラッグ対象のアイテムではない
                        if (!isSelectedItem)
                        {
                            return;
                        }

                        // dragDrop事前コマンド実行
                        IDataObject dataObject = CreateDragDropParameter(this.selectedItems,
                                                                frameworkElement.DataContext,
                                                                CursorInfoHelper.GetCursorPosition());
                        // PreviewDragCommand can veto the drag; its data object carries the whole
                        // selection, the pressed item as PrimaryImage and the screen cursor
                        // position.
                        if (!DelegateCommand.RaiseCanExecuteCommand(this.PreviewDragCommand, dataObject))
                        {
                            return;
                        }

                        DelegateCommand.RaiseExecuteCommand(this.PreviewDragCommand, dataObject);

                        // dragDrop実行
                        List<string> list = new List<string>();
                        // The drag payload is the FullPath of every selected item, in selection
                        // order, stored under CommonDefine.DragSourceDataParamPathList with
                        // DragDropEffects.Copy for both effect arguments.
                        foreach (object obj in this.selectedItems)
                        {
                            CalendarExpandDayItemViewModel corridDailyItemViewModel = obj as CalendarExpandDayItemViewModel;
                            if (corridDailyItemViewModel != null)
                            {
                                list.Add(corridDailyItemViewModel.FullPath);
                            }
                        }

                        Dictionary<string, object> dictionary = new Dictionary<string, object>();
                        dictionary.Add(CommonDefine.DragSourceDataParamPathList, list);
                        IDataObject data = DragDropEx.CreateGlobalMenuParameter("Calendar"
                                                                              , CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand
                                                                              , DragDropEffects.Copy
                                                                              , DragDropEffects.Copy
                                                                              , dictionary);
                        try
                        {
                            // Background registering is stopped for the duration of the drag call
                            // and restarted in finally, even if the drag throws.
                            CasperHelper.StopBackgroundRegistering();
                            DragDropEx.DoDragDropGlobalMenu(CalendarAddOnMain.IBaseUnitController
                                                                              , this
                                                                              , data);
                        }
                        finally
                        {
                            CasperHelper.StartBackgroundRegistering();
                        }

                        // Once the drag call returns, AfterDragCommand receives the same data
                        // object, subject to its own CanExecute check.
                        if (!DelegateCommand.RaiseCanExecuteCommand(this.AfterDragCommand, dataObject))
                        {
                            return;
                        }

                        DelegateCommand.RaiseExecuteCommand(this.AfterDragCommand, dataObject);

                        // ドラッグ完了後マウス押下したままの場合はダブルクリックとして扱うので
                        // 制御(ドラッグ終了位置でダブルクリック判定される可能性有り)
                        CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
                        if(viewController != null)
                        {
                            viewController.IsViewerMouseDown = false;
                        }
                    }
                    finally
                    {
                        // Whatever happened, the press is forgotten so one press yields at most
                        // one drag attempt, and command states are requeried.
                        this.lastMouseDownPosition = null;
                        this.primaryDraggedItem = null;

                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>ドラッグ中イベントハンドラメソッド</summary>
        /// <param name="e"></param>
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }
                // The event's Source must be a FrameworkElement; otherwise an ArgumentException is
                // raised and the catch below wraps it as VAUnknownException.
                FrameworkElement frameworkElement = e.Source as FrameworkElement;
                if (frameworkElement == null)
                {
                    throw new ArgumentException("e.Source");
                }

                // The data object is rebuilt on each query with the current selection and cursor
                // position but without a primary item.
                IDataObject dataObject = CreateDragDropParameter(this.selectedItems,
                                                                null,
                                                                CursorInfoHelper.GetCursorPosition());
                DragAction action = e.Action;
                // DragAction.Continue feeds DraggingCommand, Drop or Cancel feeds
                // AfterDragCommand, and either is skipped when its CanExecute check fails.
                if (action == DragAction.Continue)
                {
                    if (!DelegateCommand.RaiseCanExecuteCommand(this.DraggingCommand, dataObject))
                    {
                        return;
                    }

                    DelegateCommand.RaiseExecuteCommand(this.DraggingCommand, dataObject);
                }
                else
                {
                    if (!DelegateCommand.RaiseCanExecuteCommand(this.AfterDragCommand, dataObject))
                    {
                        return;
                    }

                    DelegateCommand.RaiseExecuteCommand(this.AfterDragCommand, dataObject);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// マウスアップ時イベントハンドラメソッド
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // 制御(ドラッグ完了後マウス押下したままの場合はダブルクリックとして扱うので)
                CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
                if (viewController != null)
                {
                    viewController.IsViewerMouseDown = false;
                }

                // Releasing the button ends a rubber band through the overridden
                // FinishDraggingSelection, which commits the band if it had started selecting and
                // releases capture; the release is then marked handled.
                if (IsBeginDraggingSelection)
                {
                    // 範囲選択処理終了
                    FinishDraggingSelection();
                    e.Handled = true;
                }
                else
                {
                    // Without a deferred press the release changes nothing here, apart from the
                    // sync in finally.
                    if (this.currentMouseDownItem == null)
                    {
                        return;
                    }

                    try
                    {
                        // The deferred item is applied now with the current modifiers and no keep
                        // flag: a plain release on one of several selected items reduces the
                        // selection to that item, Ctrl toggles it off, and Shift selects the range
                        // from the anchor.
                        bool isDownShift = false;
                        bool isDownCtrl = false;

                        if ((Keyboard.Modifiers & ModifierKeys.Shift) > 0)
                        {
                            isDownShift = true;
                        }
                        if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                        {
                            isDownCtrl = true;
                        }

                        // マウス押下中はドラッグ抑止だったので
                        // 複数選択時に選択済みのアイテムを選択状態で押下したら単一選択にしたいので再選択
                        UpdateSelectedItems(this.currentMouseDownItem, isDownShift, isDownCtrl, false);
                    }
                    finally
                    {
                        // Cleared even on failure so a later release cannot reapply an old press.
                        this.currentMouseDownItem = null;
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                // The base selection list is synced on every release, including early returns and
                // errors, and command states are requeried.
                base.SelectedItems = this.selectedItems;

                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// キャプチャ解放時イベントハンドラメソッド
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // 制御(ドラッグ完了後マウス押下したままの場合はダブルクリックとして扱うので)
                CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
                if (viewController != null)
                {
                    viewController.IsViewerMouseDown = false;
                }

                // Losing capture during an active rubber band commits the band as a release would;
                // if the adorner had not started selecting, nothing is committed.
                if (IsBeginDraggingSelection)
                {
                    try
                    {
                        SelectionAdorner selectionAdorner = CommonListBoxGroupViewer
                                                                    .GetSelectionAdorner(ScrollContentPresenter);
                        if ((selectionAdorner == null) || !selectionAdorner.IsSelecting)
                        {
                            return;
                        }

                        // キャプチャが解放される場合は範囲選択
                        UpdateDraggingSelection(false);
                    }
                    finally
                    {
                        // Calls the base FinishDraggingSelection directly, so the override's
                        // Mouse.Capture(null) step is not run from here, and then syncs the base
                        // selection list.
                        base.FinishDraggingSelection();
                        base.SelectedItems = this.selectedItems;
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }

            // The base handler runs after the local handling, and only when no exception escaped.
            base.OnLostMouseCapture(e);
        }

        /// <summary>
        /// ドラッグ選択終了(マウスキャプチャ解除のみ)
        /// </summary>
        protected override void FinishDraggingSelection()
        {
            try
            {
                // If the band never grew past the drag threshold the adorner is not selecting and
                // no selection is committed; the finally block still ends the band and releases
                // capture.
                SelectionAdorner selectionAdorner = CommonListBoxGroupViewer.GetSelectionAdorner(ScrollContentPresenter);
                if ((selectionAdorner == null) || !selectionAdorner.IsSelecting)
                {
                    return;
                }

                // キャプチャが解放される場合は範囲選択
                UpdateDraggingSelection(false);
            }
            finally
            {
                base.FinishDraggingSelection();
                // Capture was taken on ScrollContentPresenter when the band started selecting in
                // UpdateDraggingSelection.
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// プレビューキー押下時イベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The key is marked handled only while a rubber band is active or for the keys
            // GetKeyHandled lists; the finally block writes that even when an exception escapes.
            bool isHandled = false;
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // ドラッグ中は処理抑止
                if (IsBeginDraggingSelection)
                {
                    isHandled = true;
                    return;
                }

                // A missing controller throws ArgumentNullException, which the catch below wraps
                // as VAUnknownException.
                CalendarExpandViewController viewController = this.DataContext as CalendarExpandViewController;
                if (viewController == null)
                {
                    string message = "CalendarExpandViewController";
                    throw new ArgumentNullException(message);
                }

                // While a thumbnail is being edited the key is left unhandled, so it reaches the
                // editor.
                if (viewController.HasEditingThumbnail())
                {
                    //サムネイル編集中の場合、実行できない
                    return;
                }

                // Modifiers are read once so the handled check, the jump and the switch see the
                // same state; Ctrl+P and Ctrl+A need Ctrl alone, so Ctrl+Shift+A does nothing
                // here.
                ModifierKeys modifiers = Keyboard.Modifiers;

                // ホイール/ReturnはOperationBindで行う
                isHandled = GetKeyHandled(modifiers, e.Key);

                // 現在のフォーカス位置を設定
                JumpTargetItemWithKey(modifiers, e.Key);

                // キー入力リソース切り替え処理
                switch (e.Key)
                {
                    // F2, Delete and Return run their gestures regardless of modifiers;
                    // JumpTargetItemWithKey has already brought the selected item into view for
                    // them, and they are not marked handled.
                    case Key.F2:
                        if (CommandManager.CanExecute(Constants.MyGestures.Rename))
                        {
                            CommandManager.Execute(Constants.MyGestures.Rename);
                        }
                        break;
                    case Key.Delete:
                        if (CommandManager.CanExecute(Constants.MyGestures.Delete))
                        {
                            CommandManager.Execute(Constants.MyGestures.Delete);
                        }
                        break;
                    case Key.P:
                        if ((modifiers == ModifierKeys.Control)
                            && CommandManager.CanExecute(Constants.MyGestures.Print))
                        {
                            CommandManager.Execute(Constants.MyGestures.Print);
                        }
                        break;
                    case Key.A:
                        if ((modifiers == ModifierKeys.Control)
                            && CommandManager.CanExecute(Constants.MyGestures.SelectAll))
                        {
                            CommandManager.Execute(Constants.MyGestures.SelectAll);
                        }
                        break;
                    case Key.Return:
                        if (CommandManager.CanExecute(Constants.MyGestures.Open))
                        {
                            CommandManager.Execute(Constants.MyGestures.Open);
                        }
                        break;
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        // Arrow keys move focus or selection across items and days; these keys are
                        // also marked handled.
                        MoveSelectedItem(modifiers, e.Key);
                        break;
                    case Key.PageUp:
                    case Key.PageDown:
                    case Key.End:
                    case Key.Home:
                        // Home, End, Page Up and Page Down only scroll; selection and focus stay
                        // where they are.
                        MoveScrollWithKey(e.Key);
                        break;
                    default:
                        break;
                }

            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                if (e != null)
                {
                    e.Handled = isHandled;
                }
            }
        }

        /// <summary>
        /// ジャンプ終了時イベントハンドラ
        /// </summary>
        /// <param name="jumpTargetViewModel"></param>
        protected override void OnJumpEnded(object jumpTargetViewModel)
        {
            // jumpNextItemIndex holds a value other than -1 only after GetNextItemFromNextDay had
            // to jump to an unrealized day; jumps started by JumpTargetItem set it to -1, so they
            // finish here without selecting anything.
            if (this.jumpNextItemIndex == -1)
            {
                return;
            }

            try
            {
                string message = "jumpTargetViewModel";
                if (jumpTargetViewModel == null)
                {
                    throw new ArgumentNullException(message);
                }

                CalendarExpandDayViewModel nextDay = jumpTargetViewModel as CalendarExpandDayViewModel;
                if (nextDay == null)
                {
                    throw new ArgumentException(message);
                }

                // The pending index is 0 or the day's last item; if the day is still not realized
                // the lookup returns null and UpdateSelectedItems does nothing, and the Shift
                // state saved at the key press decides between a range and a single selection.
                CalendarExpandDayItemViewModel nextItem = GetNextItemFromPanels(nextDay, this.jumpNextItemIndex);

                // 選択状態
                UpdateSelectedItems(nextItem, this.isDownShiftFlag, false, false, false);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                // The pending index is cleared even on failure, so a later unrelated jump does not
                // reselect.
                this.jumpNextItemIndex = -1;
            }
        }

        /// <summary>
        /// コンテキストメニュー開く時イベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }
                CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
                if (viewController == null)
                {
                    string message = "CalendarExpandViewController";
                    throw new ArgumentNullException(message);
                }
                // Marking the event handled keeps the context menu from opening while a thumbnail
                // is being edited; a null event argument returns early and a missing controller
                // throws.
                if (viewController.HasEditingThumbnail())
                {
                    //サムネイル編集中の場合、実行できない
                    e.Handled = true;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion Event Method

        #region Public Method
        /// <summary>
        /// アイテム数変更イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            ItemContainerGenerator generator = sender as ItemContainerGenerator;
            if (generator == null)
            {
                return;
            }

            GeneratorStatus status = generator.Status;
            // Only the ContainersGenerated status updates the title; other statuses are ignored.
            if (status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            UpdateTitle();
        }
        #endregion Public Method

        #region Public Property
        /// <summary>画像表示コマンド</summary>
        public ICommand ChangeViewCommand
        {
            get { return (ICommand)GetValue(ChangeViewCommandProperty); }
            set { SetValue(ChangeViewCommandProperty, value); }
        }

        /// <summary>タイトルの更新コマンド</summary>
        public ICommand UpdateTitleCommand
        {
            get { return (ICommand)GetValue(UpdateTitleCommandProperty); }
            set { SetValue(UpdateTitleCommandProperty, value); }
        }

        /// <summary>プレビュードラッグの開始コマンド</summary>
        public ICommand PreviewDragCommand
        {
            get { return (ICommand)GetValue(PreviewDragCommandProperty); }
            set { SetValue(PreviewDragCommandProperty, value); }
        }

        /// <summary>ドラッグ中のコマンド</summary>
        public ICommand DraggingCommand
        {
            get { return (ICommand)GetValue(DraggingCommandProperty); }
            set { SetValue(DraggingCommandProperty, value); }
        }

        /// <summary>ドラッグ後のコマンド</summary>
        public ICommand AfterDragCommand
        {
            get { return (ICommand)GetValue(AfterDragCommandProperty); }
            set { SetValue(AfterDragCommandProperty, value); }
        }

        /// <summary>指定数判定コマンド</summary>
        public ICommand SelectAllItemsCommand
        {
            get { return (ICommand)GetValue(SelectAllItemsCommandProperty); }
            set { SetValue(SelectAllItemsCommandProperty, value); }
        }

        /// <summary>ジャンプ処理のコマンド</summary>
        public ICommand JumpTargetItemCommand
        {
            get { return (ICommand)GetValue(JumpTargetItemCommandProperty); }
            set { SetValue(JumpTargetItemCommandProperty, value); }
        }

        /// <summary>フォーカス変更コマンド</summary>
        public ICommand RestoreFocusedItemCommand
        {
            get { return (ICommand)GetValue(RestoreFocusedItemCommandProperty); }
            set { SetValue(RestoreFocusedItemCommandProperty, value); }
        }

        /// <summary>キー入力切り替えコマンド</summary>
        public ICommand SetKeyboardFocusCommand
        {
            get { return (ICommand)GetValue(SetKeyboardFocusCommandProperty); }
            set { SetValue(SetKeyboardFocusCommandProperty, value); }
        }
        #endregion Public Property

        #region Private Method
        /// <summary>タイトルの更新</summary>
        private void UpdateTitle()
        {
            // Hit-tests the viewer's top-left corner through GetPointToListBox; the result must be
            // a CommonThumbnailListBox, whose DataContext becomes the title source.
            CommonThumbnailListBox listBox = GetPointToListBox(new Point(0, 0)) as CommonThumbnailListBox;
            if (listBox == null)
            {
                // Without a list box at that corner the command runs with null and without a
                // CanExecute check.
                if (UpdateTitleCommand != null)
                {
                    UpdateTitleCommand.Execute(null);
                }
                return;
            }
            if ((UpdateTitleCommand != null) && UpdateTitleCommand.CanExecute(listBox.DataContext))
            {
                UpdateTitleCommand.Execute(listBox.DataContext);
            }
        }

        /// <summary>
        /// 指定日からサムネイルリストを探す
        /// </summary>
        /// <param name="targetDay">元日付</param>
        /// <returns>サムネイルリスト</returns>
        private CommonThumbnailListBox GetThumbnailListBox(CalendarExpandDayViewModel targetDay)
        {
            // Searches only realized group containers and matches days by their Day value rather
            // than by reference; null is returned when no realized container holds that day, which
            // callers treat as a reason to jump.
            if (targetDay == null)
            {
                throw new ArgumentNullException("targetDay");
            }

            CommonThumbnailListBox targetControl = null;
            CommonThumbnailListBox listBox;
            CalendarExpandDayViewModel viewModel;
            foreach (UIElement element in ListBoxGroupViewerItemsPanel.Children)
            {
                listBox = ElementTreeUtilities.FindVisualChild<CommonThumbnailListBox>(element);
                if (listBox != null)
                {
                    viewModel = listBox.DataContext as CalendarExpandDayViewModel;
                    if (viewModel == null)
                    {
                        // A list box without a day view model stops the search with
                        // DataContextNullException.
                        throw new DataContextNullException();
                    }
                    if (viewModel.Day == targetDay.Day)
                    {
                        targetControl = listBox;
                        break;
                    }
                }
            }

            return targetControl;
        }

        /// <summary>
        /// 要素からサムネイルのベースコントロールを探す
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns>サムネイルのベースコントロール</returns>
        private static CommonThumbnailListViewItem GetThumbnailListViewItem(DependencyObject obj)
        {
            // Walks up from the hit element, so a click on any part of a thumbnail's template
            // resolves to its container; callers treat null as a press off any thumbnail.
            return ElementTreeUtilities.FindAncestor<CommonThumbnailListViewItem>(obj);
        }

        /// <summary>
        /// 要素からサムネイルのベースコントロールを探す
        /// </summary>
        /// <param name="point">座標</param>
        /// <returns>サムネイルのベースコントロール</returns>
        private CommonThumbnailListViewItem GetThumbnailListViewItem(Point point)
        {
            // Position-based variant used for presses that come through the popup.
            return this.GetElementFromPosition<CommonThumbnailListViewItem>(point);
        }

        /// <summary>
        /// ビューモデルから要素を探す
        /// </summary>
        /// <param name="listBox">サムネイルリスト</param>
        /// <param name="viewModel">ビューモデル</param>
        /// <returns>要素</returns>
        private static CommonThumbnailListViewItem GetThumbnailListViewItem(CommonThumbnailListBox listBox
                                                                          , CalendarExpandDayItemViewModel viewModel)
        {
            // Returns null when the list box has not generated a container for the item.
            return listBox.ItemContainerGenerator.ContainerFromItem(viewModel) as CommonThumbnailListViewItem;
        }

        /// <summary>
        /// 背景クリック判定
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns>True：背景クリック</returns>
        private static bool CheckBackgroundClick(DependencyObject obj)
        {
            // Any hit not inside a TextBox or ScrollBar counts as background, including empty
            // space and any other element; callers consult it only after no thumbnail was found.
            TextBox textBox = ElementTreeUtilities.FindAncestor<TextBox>(obj);
            if (textBox != null)
            {
                return false;
            }

            ScrollBar bar = ElementTreeUtilities.FindAncestor<ScrollBar>(obj);
            if (bar != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 背景クリック判定
        /// </summary>
        /// <param name="point">座標</param>
        /// <returns>True：背景クリック</returns>
        private bool CheckBackgroundClick(Point point)
        {

            // Same rule as the element overload, but each type is looked up at the position.
            TextBox textBox = this.GetElementFromPosition<TextBox>(point);
            if (textBox != null)
            {
                return false;
            }

            ScrollBar bar = this.GetElementFromPosition<ScrollBar>(point);
            if (bar != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 項目の選択状態を更新
        /// </summary>
        /// <param name="targetItem">選択された項目のビューモデル</param>
        /// <param name="isDownShift">Shiftキー押下状態</param>
        /// <param name="isDownCtrl">Ctrlキー押下状態</param>
        /// <param name="isKeepSelect">選択状態保持状態</param>
        /// <param name="isMouseMove">マウス移動状態</param>
        /// <param name="isKeyDown">キーダウン状態</param>
        /// <remarks>キーダウンとマウス移動の場合は、特殊な対応とする
        /// キーダウンの場合は、Shihtキーは、継続外しと同じ動作とする
        /// マウス移動の場合は、Ctrlキーが押されている場合のみ選択状態を更新する
        /// </remarks>
        private void UpdateSelectedItems(CalendarExpandDayItemViewModel targetItem, bool isDownShift, bool isDownCtrl, bool isKeepSelect, bool isMouseMove = false, bool isKeyDown = false)
        {
            // A null target is ignored, so callers may pass lookups that can fail.
            if (targetItem == null)
            {
                return;
            }

            if (!targetItem.IsFocused)
            {
                targetItem.IsFocused = true;
            }

            // For mouse input Shift wins over Ctrl, so Shift+Ctrl+click behaves like Shift+click
            // and replaces the selection with the range; for keys both stay set, so
            // Ctrl+Shift+arrow adds the range to the existing selection.
            if (!isKeyDown)
            {
                if (isDownShift)
                {
                    if (isDownCtrl)
                    {
                        isDownCtrl = false;
                    }
                }
            }

            // During a mouse move only Ctrl allows a selection change; a move without Ctrl just
            // focuses the item and sets SelectedItem.
            if (!isMouseMove || (isMouseMove && isDownCtrl))
            {
                if (isDownShift)
                {
                    // 継続選択
                    UpdateSelectionWithContinuous(targetItem, isDownCtrl);
                }
                else
                {
                    // 断続選択
                    UpdateSelectionWithIntermittent(targetItem, isDownCtrl, isKeepSelect);
                }

                // The base list is refreshed after either path because the continuous path
                // replaces selectedItems with a new list.
                base.SelectedItems = this.selectedItems;
            }

            // フォーカスも移動
            MoveFocusedItem(targetItem);
            // MoveFocusedItem has already brought the item into view and refreshed the title;
            // SelectedItem is set last on every path, including a mouse move without Ctrl.
            base.SelectedItem = targetItem;
            return;
        }

        /// <summary>
        /// 項目の選択状態を更新(断続)
        /// </summary>
        /// <param name="targetItem">選択された項目のビューモデル</param>
        private void UpdateSelectionWithIntermittent(CalendarExpandDayItemViewModel targetItem
                                                   , bool isDownCtrl, bool isKeepSelect)
        {
            bool isSelected = this.selectedItems.Contains(targetItem);
            // Returns without change when the item is already the only selection and Ctrl is up,
            // or when it is selected and isKeepSelect is set; in these cases the Shift anchor does
            // not move either.
            if ((isSelected && (this.selectedItems.Count == 1) && !isDownCtrl)
                || (isSelected && isKeepSelect))
            {
                // 選択され単一の場合は選択状態を変更しない
                // または、単一・複数どちらかの場合で、選択中の項目を押下しても選択状態を維持する
                return;
            }

            // 選択されていれば次に選択されていない状態にして、未選択であれば先に選択状態にして
            // 選択されていれば選択状態を解除
            bool isSelect = true;

            // Without Ctrl every other listed item is deselected; the list itself is emptied
            // further down.
            if (!isDownCtrl)
            {
                foreach (object obj in this.selectedItems)
                {
                    CalendarExpandDayItemViewModel item = obj as CalendarExpandDayItemViewModel;
                    if ((item != null) && (item != targetItem))
                    {
                        item.IsSelected = false;
                    }
                }
            }

            // Ctrl on an item that is already selected toggles it off unless isKeepSelect is set;
            // in every other case the item ends up selected.
            if (targetItem.IsSelected)
            {
                if (isDownCtrl && !isKeepSelect)
                {
                    isSelect = false;
                }
            }

            targetItem.IsSelected = isSelect;

            // With A and B selected: a plain click on B deselects A and leaves [B], Ctrl+click on
            // B removes it and leaves [A], and Ctrl+click on C gives [A, B, C].
            if (!isDownCtrl)
            {
                this.selectedItems.Clear();
            }
            if (isSelect)
            {
                this.selectedItems.Add(targetItem);
            }
            else
            {
                if (isDownCtrl)
                {
                    if (isSelected)
                    {
                        this.selectedItems.Remove(targetItem);
                    }
                }
            }
            // The clicked item becomes the anchor for the next Shift selection, whether it was
            // added or removed.
            this.lastSelectedItem = targetItem;
        }

        /// <summary>
        /// 項目の選択状態を更新(継続)
        /// </summary>
        /// <param name="currentItem">選択された項目のビューモデル</param>
        private void UpdateSelectionWithContinuous(CalendarExpandDayItemViewModel currentItem, bool isDownCtrl)
        {
            // Needs the controller for ImagePathList and DayViewModelList; a missing one throws
            // DataContextNullException.
            CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
            if (viewController == null)
            {
                throw new DataContextNullException();
            }

            // 開始値を取得
            int first = 0;
            // The range starts at the anchor's position in the controller's ImagePathList, found
            // by FullPath; with no anchor, or an anchor whose path is not listed, it starts at
            // index 0.
            if (this.lastSelectedItem != null)
            {
                CalendarExpandDayItemViewModel item = this.lastSelectedItem as CalendarExpandDayItemViewModel;
                if (item != null)
                {
                    first = viewController.ImagePathList.IndexOf(item.ImageData.FullPath);

                    if (first == -1)
                    {
                        first = 0;
                    }
                }
            }

            // 終了値を取得
            int end = viewController.ImagePathList.IndexOf(currentItem.ImageData.FullPath);
            // If the clicked item's path is not listed, the selection is left as it was.
            if (end == -1)
            {
                return;
            }

            int smaller = 0;
            int larger = 0;

            // The bounds are ordered so the range works in both directions; anchor index 7 and
            // click index 3 select indices 3 to 7 inclusive, five paths.
            if (first < end)
            {
                smaller = first;
                larger = end;
            }
            else
            {
                smaller = end;
                larger = first;
            }

            // 間の項目の取得
            List<string> pathList = new List<string>();
            for (int i = smaller; i <= larger; i++)
            {
                pathList.Add(viewController.ImagePathList[i]);
            }

            // 選択状態の変更
            IList<CalendarExpandDayItemViewModel> tempItems = new List<CalendarExpandDayItemViewModel>();
            CalendarExpandDayItemViewModel item2;
            bool isContains;
            // Every item of every day is visited: items in the range are selected, previously
            // selected items survive only with Ctrl, and all others are explicitly deselected.
            foreach (CalendarExpandDayViewModel viewModel in viewController.DayViewModelList)
            {
                foreach (CalendarExpandDayItemViewModel item in viewModel.ThumbnailViewItemViewModels)
                {
                    item2 = item;
                    isContains = false;
                    if (pathList.Contains(item2.FullPath))
                    {
                        // 追加
                        isContains = true;
                    }
                    else if (this.selectedItems.Contains(item2))
                    {
                        if (isDownCtrl)
                        {
                            // 選択中のアイテム
                            isContains = true;
                        }
                    }

                    item2.IsSelected = isContains;

                    if (isContains)
                    {
                        tempItems.Add(item2);
                    }
                }
            }

            // selectedItems is replaced with a new list in day order, not click order; the anchor
            // is not moved, so repeated Shift clicks all extend from the same item.
            this.selectedItems = (IList)tempItems;
        }

        /// <summary>
        /// ドラッグ中の項目の選択状態を更新
        /// </summary>
        private void UpdateDraggingSelection(bool highlightOnly)
        {
            // Does nothing unless a rubber band was begun by a background press.
            if (!IsBeginDraggingSelection)
            {
                return;
            }

            SelectionAdorner selectionAdorner = CommonListBoxGroupViewer
                                                    .GetSelectionAdorner(ScrollContentPresenter);
            if (selectionAdorner == null)
            {
                return;
            }

            Point start = CommonListBoxGroupViewer.GetStartPosition(ScrollContentPresenter);
            Point point = Mouse.GetPosition(ScrollContentPresenter);

            // Until the pointer moves beyond the system drag distance from the start point the
            // band is not shown; once it does, the adorner starts selecting and the presenter
            // takes mouse capture so moves outside the viewer keep arriving.
            if (!selectionAdorner.IsSelecting)
            {
                if ((Math.Abs(start.X - point.X) > SystemParameters.MinimumHorizontalDragDistance)
                    || (Math.Abs(start.Y - point.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    selectionAdorner.IsSelecting = true;
                    Mouse.Capture(ScrollContentPresenter);
                }
            }
            else
            {
                CalendarExpandDayItemViewModel latestItem = null;

                try
                {
                    // panelPoint is the scroll position stored when the band started and
                    // scrollPoint the current one; their difference shifts the drawn start, so
                    // with (0, 0) and (0, 150) a start at (100, 200) is drawn at (100, 50),
                    // keeping it on the same content while scrolling.
                    Point panelPoint = CommonListBoxGroupViewer.GetStartScrollBarPosition(ScrollContentPresenter);
                    Point scrollPoint = this.GetScrollbarPosition();
                    Vector diffVec = Point.Subtract(panelPoint, scrollPoint);
                    selectionAdorner.StartPosition = Point.Add(start, diffVec);
                    selectionAdorner.EndPosition = point;

                    // スクロールアウト防止
                    MoveScrollLine(point);

                    // スクロールアウト防止
                    Point outPoint = point;
                    // The pointer is clamped to this control's bounds so the list-box lookup still
                    // finds a group while the pointer is outside the viewer; the unclamped point
                    // still drives MoveScrollLine and the band's end.
                    if (outPoint.X < 0)
                    {
                        outPoint.X = 0;
                    }
                    else if (outPoint.X > this.ActualWidth)
                    {
                        outPoint.X = this.ActualWidth;
                    }
                    if (outPoint.Y < 0)
                    {
                        outPoint.Y = 0;
                    }
                    else if (outPoint.Y > this.ActualHeight)
                    {
                        outPoint.Y = this.ActualHeight;
                    }

                    // コントロールの位置を取得
                    CommonThumbnailListBox listBox = GetPointToListBox(outPoint) as CommonThumbnailListBox;
                    // No list box under the clamped point leaves the highlight as it is for this
                    // move.
                    if (listBox == null)
                    {
                        return;
                    }

                    // 項目の幅取得
                    if ((lastDraggingListBox == null) || (lastDraggingListBox != listBox))
                    {
                        // UpdateChildBounds is called on the list box under the pointer with the
                        // current scroll position before any day's UpdateSelection runs.
                        listBox.UpdateChildBounds(this, scrollPoint);
                    }

                    CalendarExpandDayViewModel dayViewModel = listBox.DataContext as CalendarExpandDayViewModel;
                    if (dayViewModel == null)
                    {
                        return;
                    }

                    // 選択対象日を取得
                    if (!this.draggingDayViewModels.Contains(dayViewModel))
                    {
                        // The day under the pointer is added, or moved to the end if already
                        // collected, so it is processed after the others.
                        this.draggingDayViewModels.Add(dayViewModel);
                    }
                    else
                    {
                        // 既存の場合は不正な位置のリストをクリア
                        this.draggingDayViewModels.Remove(dayViewModel);
                        this.draggingDayViewModels.Add(dayViewModel);
                    }

                    // 未選択となった項目をクリア
                    UpdateDraggingItems();

                    // 補正座標
                    Vector vec1 = new Vector(0, panelPoint.Y);
                    Vector vec2 = new Vector(0, scrollPoint.Y);
                    // Both points are moved into content coordinates on the vertical axis only,
                    // the start by the scroll offset at band start and the current point by the
                    // present offset; horizontal scrolling is not applied here.
                    start = Point.Add(start, vec1);
                    point = Point.Add(point, vec2);

                    // 範囲選択に含まれる項目を設定
                    foreach (CalendarExpandDayViewModel tempObject in this.draggingDayViewModels)
                    {
                        // Each collected day's UpdateSelection gets the band corners and the base
                        // ChildBoundsTable and returns an item or null; the item from the earliest
                        // Day is kept as latestItem.
                        CalendarExpandDayItemViewModel item =
                            tempObject.UpdateSelection(start, point, base.ChildBoundsTable);
                        if (item != null)
                        {
                            if (latestItem != null)
                            {
                                if (tempObject.Day.CompareTo(latestItem.CalendarExpandDayViewModel.Day) < 0)
                                {
                                    latestItem = item;
                                }
                            }
                            else
                            {
                                latestItem = item;
                            }
                        }
                    }

                    // With highlightOnly (mouse moves) only the visuals change; on release or lost
                    // capture the kept item gets focus, becomes the anchor and the selection list
                    // is rebuilt from the collected days.
                    if (!highlightOnly)
                    {
                        FocuseLastSelectedItem(latestItem);
                        UpdateDraggingSelectedItems();
                    }
                }
                finally
                {
                    // After a commit the collected days and last list box are forgotten, so the
                    // next band starts empty; while highlighting they accumulate across moves.
                    if (!highlightOnly)
                    {
                        this.draggingDayViewModels.Clear();
                        this.lastDraggingListBox = null;
                    }
                }
            }
        }

        /// <summary>
        /// 処理の対象になっているリストの更新
        /// </summary>
        private void UpdateDraggingItems()
        {
            // Adds every displayed day not yet collected, updating its child bounds first, so days
            // the pointer has not passed over still take part in UpdateSelection.
            List<ListView> listViewList = GetDispListBoxes();
            foreach (ListView listView in listViewList)
            {
                CommonThumbnailListBox listBox = listView as CommonThumbnailListBox;
                if (listBox != null)
                {
                    CalendarExpandDayViewModel dayViewModel = listBox.DataContext as CalendarExpandDayViewModel;
                    if (dayViewModel == null)
                    {
                        // A displayed list box with a non-day DataContext ends the pass, leaving
                        // later list boxes uncollected.
                        return;
                    }
                    if (!this.draggingDayViewModels.Contains(dayViewModel))
                    {
                        listBox.UpdateChildBounds(this, GetScrollbarPosition());
                        this.draggingDayViewModels.Add(dayViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// ドラッグ中の選択項目を更新
        /// </summary>
        private void UpdateDraggingSelectedItems()
        {
            // Rebuilds selectedItems from what each collected day reports as selected, skipping
            // the anchor and then inserting it at the front, so when an anchor exists it comes
            // first and is not listed twice.
            this.selectedItems.Clear();
            IList<CalendarExpandDayItemViewModel> tempSelectedItems;
            foreach (CalendarExpandDayViewModel viewModel in this.draggingDayViewModels)
            {
                tempSelectedItems = viewModel.GetSelectedItems();
                if (tempSelectedItems != null)
                {
                    foreach (CalendarExpandDayItemViewModel item in tempSelectedItems)
                    {
                        if (item != lastSelectedItem)
                        {
                            this.selectedItems.Add(item);
                        }
                    }
                }
            }

            if (this.lastSelectedItem != null)
            {
                this.selectedItems.Insert(0, this.lastSelectedItem);
            }

            base.SelectedItems = this.selectedItems;
        }

        /// <summary>
        /// 選択項目の最後をフォーカス状態にする
        /// </summary>
        /// <param name="targetItem">対象のビューモデル</param>
        private void FocuseLastSelectedItem(CalendarExpandDayItemViewModel targetItem)
        {
            // No item from the band leaves SelectedItem and the anchor unchanged.
            if (targetItem == null)
            {
                return;
            }

            base.SelectedItem = targetItem;
            this.lastSelectedItem = targetItem;
            this.lastSelectedItem.IsFocused = true;
        }

        /// <summary>
        /// フォーカスの移動
        /// </summary>
        /// <param name="targetItem">対象のビューモデル</param>
        private void MoveFocusedItem(CalendarExpandDayItemViewModel targetItem)
        {
            // Unlike UpdateSelectedItems this throws on null, so callers pass only items they have
            // already resolved.
            if (targetItem == null)
            {
                throw new ArgumentNullException("targetItem");
            }

            if (!targetItem.IsFocused)
            {
                targetItem.IsFocused = true;
            }

            CommonThumbnailListBox listBox = GetThumbnailListBox(targetItem.CalendarExpandDayViewModel);
            // Brings the item into view only when its day's list box and the item's container are
            // realized; otherwise only the focus flag and title change.
            CommonThumbnailListViewItem viewItem = (listBox == null) ? null : GetThumbnailListViewItem(listBox, targetItem);
            if (viewItem != null)
            {
                viewItem.BringIntoView();
            }

            // タイトルの更新
            UpdateTitle();
        }

        /// <summary>
        /// すべて選択状態を解除する
        /// </summary>
        private void ClearSelectedItems()
        {
            // Clears IsSelected on the listed items only, then empties the list, drops the Shift
            // anchor and pushes the empty list to the base.
            foreach (object item in this.selectedItems)
            {
                CalendarExpandDayItemViewModel viewModel = item as CalendarExpandDayItemViewModel;
                if (viewModel != null)
                {
                    viewModel.IsSelected = false;
                }
            }

            this.selectedItems.Clear();
            this.lastSelectedItem = null;
            base.SelectedItems = this.selectedItems;
        }

        /// <summary>
        /// キー押下による選択処理
        /// </summary>
        /// <param name="modifiers">修飾キー</param>
        /// <param name="key">キー</param>
        private void MoveSelectedItem(ModifierKeys modifiers, Key key)
        {
            // Navigation starts from the base SelectedItem; with none, or one without a day, arrow
            // keys do nothing.
            CalendarExpandDayItemViewModel targetItem = this.SelectedItem as CalendarExpandDayItemViewModel;
            if (targetItem == null)
            {
                return;
            }
            CalendarExpandDayViewModel targetList = targetItem.CalendarExpandDayViewModel;
            if (targetList == null)
            {
                return;
            }
            // Index within the item's own day; the Get*NextItem helpers use it to decide whether
            // to stay in the day or cross into another.
            int currentItemIndex = targetList.ThumbnailViewItemViewModels.IndexOf(targetItem);

            // Shiftキー押下
            this.isDownShiftFlag = (modifiers & ModifierKeys.Shift) > 0;

            // キーの組み合わせに応じて次の対象を取得
            CalendarExpandDayItemViewModel nextItem = null;
            if (key == Key.Left)
            {
                nextItem = GetLeftNextItem(targetList, currentItemIndex);
            }
            else if (key == Key.Right)
            {
                nextItem = GetRightNextItem(targetList, currentItemIndex);
            }
            else if (key == Key.Up)
            {
                nextItem = GetUpNextItem(targetList, currentItemIndex);
            }
            else if (key == Key.Down)
            {
                nextItem = GetDownNextItem(targetList, currentItemIndex);
            }

            // Null means there is no neighbour in that direction or the target day had to be
            // jumped to; in the latter case OnJumpEnded completes the move using isDownShiftFlag.
            if (nextItem == null)
            {
                return;
            }

            // CtrlキーとShiftキーは分けて考える
            // Ctrlは、フォーカスを移動するだけ
            // Shiftは、フォーカス移動もする
            // フォーカスを移動するのは、どのキーが押下されても移動する
            bool isDownCtrl = (modifiers & ModifierKeys.Control) > 0;
            // Ctrl alone moves only focus, SelectedItem and the Shift anchor and leaves the
            // selection as it is; any other combination selects through UpdateSelectedItems in key
            // mode.
            if (isDownCtrl && !this.isDownShiftFlag)
            {
                this.lastSelectedItem = nextItem;
                MoveFocusedItem(nextItem);
                base.SelectedItem = nextItem;
                return;
            }
            UpdateSelectedItems(nextItem, this.isDownShiftFlag, isDownCtrl, false
                            , false, true);
        }

        /// <summary>
        /// 左キーの移動先項目を取得
        /// </summary>
        /// <param name="currentDay">現在日</param>
        /// <param name="currentItemIndex">現在の項目のインデックス</param>
        /// <returns></returns>
        private CalendarExpandDayItemViewModel GetLeftNextItem(CalendarExpandDayViewModel currentDay
                                                               , int currentItemIndex)
        {
            CalendarExpandDayItemViewModel nextItem = null;

            int leftEndIndex = 0;
            // Index 0 crosses to the last item of the previous non-empty day; any other index
            // moves one step back in the same day, which from a row's first column reaches the end
            // of the row above.
            if (currentItemIndex == leftEndIndex)
            {
                // 前日の最終へ
                nextItem = GetNextItemFromNextDay(currentDay, false);
            }
            else
            {
                // 当日の左へ
                nextItem = GetNextItem(currentDay, currentItemIndex - 1);
            }

            return nextItem;
        }

        /// <summary>
        /// 右キーの移動先項目を取得
        /// </summary>
        /// <param name="currentDay">現在日</param>
        /// <param name="currentItemIndex">現在の項目のインデックス</param>
        /// <returns></returns>
        private CalendarExpandDayItemViewModel GetRightNextItem(CalendarExpandDayViewModel currentDay
                                                                , int currentItemIndex)
        {
            CalendarExpandDayItemViewModel nextItem = null;

            int rightEndIndex = (currentDay.ThumbnailViewItemViewModels.Count - 1);
            // The last item crosses to the first item of the next non-empty day; any other index
            // moves one step forward.
            if (currentItemIndex == rightEndIndex)
            {
                // 翌日の0番へ
                nextItem = GetNextItemFromNextDay(currentDay, true);
            }
            else
            {
                // 当日の右へ
                nextItem = GetNextItem(currentDay, currentItemIndex + 1);
            }

            return nextItem;
        }

        /// <summary>
        /// 上キーの移動先項目を取得
        /// </summary>
        /// <param name="currentDay">現在日</param>
        /// <param name="currentItemIndex">現在の項目のインデックス</param>
        /// <returns></returns>
        private CalendarExpandDayItemViewModel GetUpNextItem(CalendarExpandDayViewModel currentDay
                                                             , int currentItemIndex)
        {
            CalendarExpandDayItemViewModel nextItem = null;

            int perRowCount = currentDay.CalculateChildrenPerRow(currentDay.AvailableSize);

            // 1行目はそれ以上移動できないので前日の同列へ
            int topLineLastIndex = perRowCount - 1;
            // Within the first row item 0 crosses to the previous non-empty day's last item and
            // other items go to item 0 of the same day; below it the item above is the index minus
            // the per-row count, so with 4 per row index 6 goes to 2 and index 2 goes to 0.
            if (currentItemIndex <= topLineLastIndex)
            {
                // 開始日では移動先はないので0番
                if (currentItemIndex == 0)
                {
                    // 前日の最終列
                    nextItem = GetNextItemFromNextDay(currentDay, false);
                }
                else
                {
                    // 当日1列目へ
                    nextItem = GetNextItem(currentDay, 0);
                }
            }
            else
            {
                // 当日の上の列へ
                nextItem = GetNextItem(currentDay, currentItemIndex - perRowCount);
            }

            return nextItem;
        }

        /// <summary>
        /// 下キーの移動先項目を取得
        /// </summary>
        /// <param name="currentDay">現在日</param>
        /// <param name="currentItemIndex">現在の項目のインデックス</param>
        /// <returns></returns>
        private CalendarExpandDayItemViewModel GetDownNextItem(CalendarExpandDayViewModel currentDay
                                                               , int currentItemIndex)
        {
            CalendarExpandDayItemViewModel nextItem = null;

            int currentItemCount = currentDay.ThumbnailViewItemViewModels.Count;
            int perRowCount = currentDay.CalculateChildrenPerRow(currentDay.AvailableSize);

            // 末端行はそれ以上移動できないので翌日の同列へ
            int lastLineFirstIndex = (currentItemCount - perRowCount);
            // lastLineFirstIndex is the count minus the per-row count, which keeps index plus
            // per-row count inside the list: with 10 items and 4 per row, index 5 moves to 9,
            // indices 6 to 8 go to the last item 9, and 9 crosses to the next day; a per-row count
            // above the item count makes every index qualify.
            if (currentItemIndex >= lastLineFirstIndex)
            {
                // 終了日では移動先はないので末尾
                int lastIndex = (currentItemCount - 1);
                if (currentItemIndex == lastIndex)
                {
                    // 翌日の0番目
                    nextItem = GetNextItemFromNextDay(currentDay, true);
                }
                else
                {
                    // 当日末尾へ
                    nextItem = GetNextItem(currentDay, lastIndex);
                }
            }
            else
            {
                // 当日の下の列へ
                nextItem = GetNextItem(currentDay, currentItemIndex + perRowCount);
            }

            return nextItem;
        }

        /// <summary>
        /// 移動先が翌日の場合は翌日日を取得し、移動先項目を取得
        /// </summary>
        /// <param name="currentDay">現在日</param>
        /// <param name="forward">True：翌日</param>
        /// <returns></returns>
        private CalendarExpandDayItemViewModel GetNextItemFromNextDay(CalendarExpandDayViewModel currentDay
                                                                      , bool forward)
        {
            // The neighbour day skips empty days; with none in that direction the method returns
            // null and the key has no effect.
            CalendarExpandDayViewModel nextDay = GetNextDay(currentDay, forward);
            if (nextDay == null)
            {
                // 次がなければ当日
                return null;
            }

            // Moving forward lands on the new day's first item, moving back on its last item.
            int nextItemIndex = 0;
            if (forward)
            {
                // 左下へ移動
                nextItemIndex = 0;
            }
            else
            {
                // 右上へ移動
                nextItemIndex = nextDay.ThumbnailViewItemViewModels.Count - 1;
            }

            // パネルから項目の取得
            CalendarExpandDayItemViewModel nextItem = GetNextItemFromPanels(nextDay, nextItemIndex);

            // When the day has no realized list box, the index is parked in jumpNextItemIndex and
            // the controller is asked to jump there; null is returned now, and OnJumpEnded selects
            // the item once the jump ends.
            if (nextItem == null)
            {
                // 表示対象がなければ強制
                this.jumpNextItemIndex = nextItemIndex;
                JumpTargetDay(nextDay);
            }

            return nextItem;
        }

        /// <summary>
        /// 移動日本取得
        /// </summary>
        /// <param name="currentDay">現在日</param>
        /// <param name="forward">True：翌日をチェック</param>
        /// <returns></returns>
        private CalendarExpandDayViewModel GetNextDay(CalendarExpandDayViewModel currentDay
                                                      , bool forward)
        {
            CalendarExpandDayViewModel nextDay = null;

            // Without a controller there is no day order to follow, so no day is returned.
            CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
            if (viewController == null)
            {
                return null;
            }

            // Prev/Nextの順序は通常通りとする(降順時にPrev/Nextが反転するのはユーザ要望)
            int currentIndex = viewController.DayViewModelList.IndexOf(currentDay);
            // Days are taken in DayViewModelList order; a day not in the list gets index -1, so
            // the forward search starts at the first day and the backward search finds nothing.
            if (forward)
            {
                // 翌日探し
                int lastIndex = viewController.DayViewModelList.Count - 1;
                for (int i = (currentIndex + 1); i <= lastIndex; i++)
                {
                    CalendarExpandDayViewModel workDay = viewController.DayViewModelList[i];
                    if (workDay.ThumbnailViewItemViewModels.Count > 0)
                    {
                        nextDay = workDay;
                        break;
                    }
                }
            }
            else
            {
                // 前日探し
                for (int i = (currentIndex - 1); i >= 0; i--)
                {
                    CalendarExpandDayViewModel workDay = viewController.DayViewModelList[i];

                    if (workDay.ThumbnailViewItemViewModels.Count > 0)
                    {
                        nextDay = workDay;
                        break;
                    }
                }
            }

            return nextDay;
        }

        /// <summary>
        /// パネルから移動先項目を取得
        /// </summary>
        /// <param name="nextDay">移動先の日付</param>
        /// <param name="nextItemIndex">移動先のインデックス</param>
        /// <returns></returns>
        private CalendarExpandDayItemViewModel GetNextItemFromPanels(CalendarExpandDayViewModel nextDay
                                                                     , int nextItemIndex)
        {
            CalendarExpandDayItemViewModel nextItem = null;

            // コントロールから検索
            CommonThumbnailListBox listContol;
            CalendarExpandDayViewModel itemViewModel;
            // Only a day with a realized list box, matched by reference, yields an item; otherwise
            // null tells the caller to jump.
            foreach (UIElement element in ListBoxGroupViewerItemsPanel.Children)
            {
                listContol =
                    ElementTreeUtilities.FindVisualChild<CommonThumbnailListBox>(element);
                if (listContol != null)
                {
                    itemViewModel = listContol.DataContext as CalendarExpandDayViewModel;
                    if (itemViewModel == nextDay)
                    {
                        nextItem = GetNextItem(nextDay, nextItemIndex);
                        break;
                    }
                }
            }

            return nextItem;
        }

        /// <summary>
        /// 移動先項目を取得
        /// </summary>
        /// <param name="nextDay">移動先の日付</param>
        /// <param name="nextItemIndex">移動先の項目のインデックス</param>
        /// <returns></returns>
        private CalendarExpandDayItemViewModel GetNextItem(CalendarExpandDayViewModel nextDay
                                                         , int nextItemIndex)
        {
            // The index must lie within the day's items or the collection's indexer throws
            // ArgumentOutOfRangeException; an item of another type yields null.
            return nextDay.ThumbnailViewItemViewModels[nextItemIndex] as CalendarExpandDayItemViewModel;
        }

        /// <summary>
        /// スクロールを移動
        /// </summary>
        /// <param name="key">キー</param>
        private void MoveScrollWithKey(Key key)
        {
            // Maps Home, End, Page Up and Page Down to the base scroll methods; any other key is
            // ignored.
            switch (key)
            {
                case Key.Home:
                    this.ScrollToTop();
                    break;
                case Key.End:
                    this.ScrollToBottom();
                    break;
                case Key.PageUp:
                    this.PageUp();
                    break;
                case Key.PageDown:
                    this.PageDown();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// スクロールを移動
        /// </summary>
        /// <param name="currentPosition">座標</param>
        private void MoveScrollLine(Point currentPosition)
        {
            // Called on every rubber-band update: a pointer below or above the panel's viewport
            // scrolls one line that way, and likewise sideways, so keeping the pointer outside
            // scrolls one line per move that arrives.
            if (currentPosition.Y > this.Panel.ViewportHeight)
            {
                this.LineDown();
            }
            else if (currentPosition.Y < 0)
            {
                this.LineUp();
            }
            if (currentPosition.X > this.Panel.ViewportWidth)
            {
                this.LineRight();
            }
            else if (currentPosition.X < 0)
            {
                this.LineLeft();
            }
        }

        /// <summary>
        /// 現在日からジャンプ処理
        /// </summary>
        /// <param name="param">現在日</param>
        private void JumpTargetItem(object param)
        {
            // A null parameter only drops the Shift anchor; a parameter of any other type throws
            // ArgumentException.
            if (param == null)
            {
                this.lastSelectedItem = null;
                return;
            }

            CalendarExpandDayItemViewModel viewModel = param as CalendarExpandDayItemViewModel;
            if (viewModel == null)
            {
                string message = "param";
                throw new ArgumentException(message);
            }

            JumpTargetItem(viewModel);
            // The item becomes the Shift anchor even when its day was not realized and a jump was
            // started instead.
            this.lastSelectedItem = viewModel;
        }

        /// <summary>
        /// 未フォーカス時の処理
        /// </summary>
        /// <param name="param">現在日</param>
        private void RestoreFocusedItem(object param)
        {
            if (param == null)
            {
                this.lastSelectedItem = null;
                return;
            }

            CalendarExpandDayItemViewModel viewModel = param as CalendarExpandDayItemViewModel;
            if (viewModel == null)
            {
                string message = "param";
                throw new ArgumentException(message);
            }

            // Restores the focus flag, keyboard focus, SelectedItem and the anchor without
            // bringing the item into view or changing the selection.
            if (!viewModel.IsFocused)
            {
                viewModel.IsFocused = true;
            }

            // 入力はこっちで
            SetKeyboardFocus();
            base.SelectedItem = viewModel;

            this.lastSelectedItem = viewModel;
        }

        /// <summary>
        /// 項目からジャンプ処理
        /// </summary>
        /// <param name="targetItem">項目のビューモデル</param>
        private void JumpTargetItem(CalendarExpandDayItemViewModel targetItem)
        {
            if (targetItem == null)
            {
                throw new ArgumentNullException("targetItem");
            }

            CommonThumbnailListBox listBox = GetThumbnailListBox(targetItem.CalendarExpandDayViewModel);
            if (listBox == null)
            {
                // jumpNextItemIndex is reset so OnJumpEnded selects nothing when this jump
                // finishes; only the day is scrolled to.
                this.jumpNextItemIndex = -1;
                JumpTargetDay(targetItem.CalendarExpandDayViewModel);
                return;
            }

            // A realized item is focused, brought into view and the title refreshed.
            MoveFocusedItem(targetItem);
        }

        /// <summary>
        /// 項目からジャンプ処理(キーダウン)
        /// </summary>
        /// <param name="modifiers">修飾キー</param>
        /// <param name="key">キー</param>
        private void JumpTargetItemWithKey(System.Windows.Input.ModifierKeys modifiers, System.Windows.Input.Key key)
        {
            CalendarExpandDayItemViewModel item = this.SelectedItem as CalendarExpandDayItemViewModel;
            if (item == null)
            {
                return;
            }

            // Keys that act on the selected item first bring it into view, jumping to its day if
            // needed; Ctrl+A and Ctrl+P need Ctrl with no other modifier.
            switch (key)
            {
                case Key.Return:
                case Key.Delete:
                case Key.F2:
                    JumpTargetItem(item);
                    break;
                case Key.A:
                case Key.P:
                    if (modifiers == ModifierKeys.Control)
                    {
                        JumpTargetItem(item);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 日付ボタンのジャンプ
        /// </summary>
        /// <param name="targetDay"></param>
        private void JumpTargetDay(CalendarExpandDayViewModel targetDay)
        {
            // Requires the controller; a missing one throws DataContextNullException.
            CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
            if (viewController == null)
            {
                throw new DataContextNullException();
            }

            // 変更を反映させるためにわざわざ一旦Nullにしてから設定している
            if (viewController.JumpTarget == targetDay)
            {
                viewController.JumpTarget = null;
            }
            viewController.JumpTarget = targetDay;
        }

        /// <summary>
        /// キー変数切り替え済み判定
        /// </summary>
        /// <param name="modifiers">修飾キー</param>
        /// <param name="key">キー</param>
        /// <returns>True：処理済み</returns>
        private static bool GetKeyHandled(ModifierKeys modifiers, Key key)
        {
            // Decides only whether the key is marked handled, not what it does: navigation keys,
            // Space (which nothing here acts on, so it is swallowed) and Ctrl+A with no other
            // modifier are handled, while F2, Delete, Return and Ctrl+P run their commands but
            // stay unhandled.
            bool isHandled = false;
            switch (key)
            {
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    isHandled = true;
                    break;
                case Key.Space:
                    isHandled = true;
                    break;
                case Key.A:
                    if (modifiers == ModifierKeys.Control)
                    {
                        isHandled = true;
                    }
                    break;
                default:
                    break;
            }
            return isHandled;
        }

        /// <summary>
        /// ドラッグ＆ドロップ時データオブジェクト作成
        /// </summary>
        /// <param name="selectedItems">選択アイテム</param>
        /// <param name="primaryItemDataContext">プライマリのデータコンテキスト</param>
        /// <param name="mouseScreenPosition">マウス座標</param>
        /// <returns>IDataObject</returns>
        private static IDataObject CreateDragDropParameter(IList selectedItems, object primaryItemDataContext
                                                         , System.Nullable<Point> mouseScreenPosition)
        {
            // Builds a DataObject keyed by the strings DataContext, PrimaryImage and
            // MouseScreenPosition, omitting any entry whose argument is null.
            DataObject data = new DataObject();
            if (selectedItems != null)
            {
                data.SetData("DataContext", selectedItems);
            }
            if (primaryItemDataContext != null)
            {
                data.SetData("PrimaryImage", primaryItemDataContext);
            }
            // A Point? that has a value is boxed as a plain Point, so readers find a Point under
            // MouseScreenPosition.
            if (mouseScreenPosition != null)
            {
                data.SetData("MouseScreenPosition", mouseScreenPosition);
            }
            return data;
        }

        /// <summary>
        /// 全選択                            
        /// </summary>
        /// <param name="param"></param>
        private void SelectAllItems(object param)
        {
            try
            {
                // Needs the controller for the day list; a missing one throws and is wrapped like
                // other errors.
                CalendarExpandViewController viewController = DataContext as CalendarExpandViewController;
                if (viewController == null)
                {
                    throw new DataContextNullException();
                }

                // Each call starts a fresh SelectedAllItems list and disarms the next
                // DoMakeVisible call, so the panel gets false once after a select-all.
                this.SelectedAllItems = new List<CalendarExpandDayItemViewModel>();
                this.isMakeVisibleValid = false;

                // A null parameter selects every item of the first non-empty day on or after the
                // controller's current date and deselects all other days; an item parameter
                // selects every item of the days that contain it.
                if (param == null)
                {
                    CalendarExpandDayViewModel presentDay = null;
                    foreach (CalendarExpandDayViewModel day in viewController.DayViewModelList)
                    {
                        // Days are scanned in list order and the first match wins; with no match
                        // nothing is selected or deselected.
                        bool afterToday = day.Day >= viewController.CurrentDateViewModel.Day;
                        if (afterToday && day.ThumbnailViewItemViewModels.Count > 0)
                        {
                            presentDay = day;
                            break;
                        }
                    }
                    if (presentDay != null)
                    {
                        bool isFirst = false;
                        foreach (CalendarExpandDayViewModel day in viewController.DayViewModelList)
                        {
                            bool isEqualsDays = (day == presentDay);
                            // A day with at least ApplicationEnvironment.BackGroundSelectAllCount
                            // items is selected on a worker thread behind a wait dialog; smaller
                            // days are handled inline.
                            if (isEqualsDays &&
                                (day.ThumbnailViewItemViewModels.Count >= ApplicationEnvironment.BackGroundSelectAllCount))
                            {
                                // 指定数以上は重くなるので個別に処理をバックグラウンドで実行（選択も強制的に全選択）
                                // ※処理完了の通知がビュー側で必要な場合、このメソッドのインターフェースを変更すること
                                SelectAllBackground(day.ThumbnailViewItemViewModels, param);
                            }
                            else
                            {
                                // Inline path: the chosen day's items are selected and collected,
                                // the first becoming SelectedAllFocusedItem, and every other day's
                                // items are deselected.
                                foreach (CalendarExpandDayItemViewModel item in day.ThumbnailViewItemViewModels)
                                {
                                    item.IsSelected = isEqualsDays;
                                    if (isEqualsDays)
                                    {
                                        if (!isFirst)
                                        {
                                            this.SelectedAllFocusedItem = item;
                                            isFirst = true;
                                        }
                                        this.SelectedAllItems.Add(item);
                                    }
                                }
                            }
                        }

                        // Pushing the list and focus is queued on the dispatcher at Input
                        // priority, so it runs after this handler returns.
                        System.Action action = delegate
                        {
                            if (this.SelectedAllFocusedItem != null)
                            {
                                this.SelectedAllFocusedItem.IsFocused = true;
                                base.SelectedItems = this.SelectedAllItems as IList;
                                base.SelectedItem = this.SelectedAllFocusedItem;
                            }
                        };
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(action
                                                                                 , System.Windows.Threading.DispatcherPriority.Input);
                    }
                }
                else
                {
                    CalendarExpandDayItemViewModel targetItemViewModel = param as CalendarExpandDayItemViewModel;
                    if (targetItemViewModel == null)
                    {
                        string message = "param";
                        throw new ArgumentException(message);
                    }

                    // Each day is tested with Contains; days holding the item are selected, large
                    // ones in the background, and all other days are deselected.
                    foreach (CalendarExpandDayViewModel day in viewController.DayViewModelList)
                    {
                        bool contains = day.ThumbnailViewItemViewModels.Contains(targetItemViewModel);
                        if (contains && (day.ThumbnailViewItemViewModels.Count >= ApplicationEnvironment.BackGroundSelectAllCount))
                        {
                            SelectAllBackground(day.ThumbnailViewItemViewModels, param);
                        }
                        else
                        {
                            foreach (CalendarExpandDayItemViewModel item in day.ThumbnailViewItemViewModels)
                            {
                                CalendarExpandDayItemViewModel item2 = item;
                                item2.IsSelected = contains;
                                if (contains)
                                {
                                    this.SelectedAllItems.Add(item2);
                                }
                            }
                        }
                    }

                    // For an item parameter only the base selection list is pushed; focus and
                    // SelectedItem stay as they are.
                    System.Action action = delegate
                    {
                        base.SelectedItems = this.SelectedAllItems as IList;
                    };
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(action
                                                                             , System.Windows.Threading.DispatcherPriority.Input);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                throw new VAOutOfMemoryException(outOfMemoryEx.Message, outOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Shows a wait dialog with the application name, the processing message and no close
        /// button, starts a worker thread on ExecuteSelectAllBackground, then runs
        /// CalendarAddOnHelper.ExecuteWaitDialog on the calling thread; the dialog is disposed when
        /// that call returns.
        /// </summary>
        private void SelectAllBackground(ObservableCollection<ListBoxItemViewModel> itemViewModel, object focusItem)
        {
            new RequestParam();
            //作業中ダイアログを表示する
            using (WaitDialogViewModel dialog = new WaitDialogViewModel())
            {
                dialog.Title = ApplicationEnvironment.ApplicationName;
                dialog.Message = Properties.Resources.ProcessingMessage;
                dialog.IsCloseButtonEnabled = false;
                Thread thread = new Thread(new ParameterizedThreadStart(ExecuteSelectAllBackground));

                // The worker receives the dialog, the day's items and the focus parameter in a
                // dictionary under fixed string keys that ExecuteSelectAllBackground reads back.
                Dictionary<string, object> work = new Dictionary<string, object>();
                work.Add("WaitDialogViewModel", dialog);
                work.Add("CalendarExpandDayItemViewModel", itemViewModel);
                work.Add("FocusItem", focusItem);
                thread.Start(work);

                Common.Helper.CalendarAddOnHelper.ExecuteWaitDialog(dialog);
            }
        }
        /// <summary>
        /// Runs on the worker thread: waits until the dialog is shown, selects every item, then
        /// closes the dialog; a missing dialog or item collection returns at once without closing
        /// anything.
        /// </summary>
        private void ExecuteSelectAllBackground(object args)
        {
            Dictionary<string, object> work = args as Dictionary<string, object>;
            WaitDialogViewModel dialog = work["WaitDialogViewModel"] as WaitDialogViewModel;
            ObservableCollection<ListBoxItemViewModel> itemViewModel
                                     = work["CalendarExpandDayItemViewModel"] as ObservableCollection<ListBoxItemViewModel>;
            object focusItem = work["FocusItem"];
            
            if (dialog == null)
            {
                return;
            }
            if (itemViewModel == null)
            {
                return;
            }

            dialog.WaitForDialogShow();
            SelectAllThumbnail(itemViewModel, focusItem);

            dialog.Close();
        }

        /// <summary>
        /// 表示の日付のサムネイルを設定してすべて選択中にする
        /// </summary>
        /// <param name="DayViewModelList">日付単位リストビューモデルリスト</param>
        /// <param name="FocusItem">フォーカス対象の項目</param>
        private void SelectAllThumbnail(ObservableCollection<ListBoxItemViewModel> DayViewModelList, object FocusItem)
        {
            try
            {
                bool isFirst = false;
                // Selects every item and appends it to SelectedAllItems, which the queued
                // dispatcher action later reads; the first item becomes SelectedAllFocusedItem
                // only when no focus item was passed.
                foreach (CalendarExpandDayItemViewModel item in DayViewModelList)
                {
                    CalendarExpandDayItemViewModel item2 = item;
                    item2.IsSelected = true;
                    if (FocusItem == null && !isFirst)
                    {
                        SelectedAllFocusedItem = item2;
                        isFirst = true;
                    }
                    SelectedAllItems.Add(item2);
                }
            }
            catch (Exception e)
            {
                // Any failure, including an element that is not a CalendarExpandDayItemViewModel
                // in the foreach cast, is wrapped as VAUnknownException.
                throw new VAUnknownException(e.Message, e);
            }

        }
        /// <summary>
        /// 全選択直後の表示位置調整を一度のみ抑止する。
        /// この処理をしないと、スクロールがとまるため
        /// </summary>
        /// <returns></returns>
        private bool DoMakeVisible()
        {
            // Returns false exactly once after SelectAllItems cleared the flag, re-arming it in
            // the same call; every other call returns true.
            if (!this.isMakeVisibleValid)
            {
                isMakeVisibleValid = true;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// キーボードフォーカスを設定する
        /// </summary>
        private void SetKeyboardFocus()
        {
            // Used by SetKeyboardFocusCommand and by RestoreFocusedItem.
            Keyboard.Focus(this);
        }
        #endregion Private Method

        #region Variable
        /// <summary>移動前のオフセットのグループインデックス</summary>
        private int currentGroupIndex = int.MinValue;

        /// <summary>主要ドラッグされたアイテム</summary>
        private FrameworkElement primaryDraggedItem;

        /// <summary>マウス押下開始位置</summary>
        private Point? lastMouseDownPosition = null;

        /// <summary>ドラッグ中のビューモデル</summary>
        private IList<CalendarExpandDayViewModel> draggingDayViewModels;

        /// <summary>最後に処理されたリストボックス</summary>
        private CommonThumbnailListBox lastDraggingListBox;

        /// <summary>ジャンプの下移動の次の項目位置(ジャンプ用)</summary>
        private int jumpNextItemIndex = -1;

        /// <summary>ドラッグ開始時のクリックアイテム(複数選択時に適用する)</summary>
        private CalendarExpandDayItemViewModel currentMouseDownItem = null;

        /// <summary>Shiftキー押下継続状態フラグ</summary>
        private bool isDownShiftFlag = false;

        /// <summary>すべて選択対象</summary>
        private IList<CalendarExpandDayItemViewModel> SelectedAllItems;
        /// <summary>すべて選択中にフォーカスがあたっている項目</summary>
        private CalendarExpandDayItemViewModel SelectedAllFocusedItem;

        /// <summary>設定中のワークショップ</summary>
        private System.Windows.Controls.Primitives.Popup workshopPopup;

        /// <summary>移動前のオフセットの項目インデックス</summary>
        private int currentItemIndex;
        /// <summary>移動前のオフセット</summary>
        private double currentOffset;

        /// <summary>isMakeVisibleの動作制御フラグ</summary>
        private bool isMakeVisibleValid = true;
        #endregion Variable
    }
}
