/*
 * Runs the event view's thumbnail list, keeping its own selection list of item view models
 * (InnerSelectedItems) beside the WPF selection and driving it from mouse clicks, a drag rectangle
 * and arrow keys. A press is mapped to a MouseSelectionType and either applied at once through
 * UpdateSelection or held in MouseDownedItem until release or until a drag starts. UpdateSelection
 * and MoveSelection pass work to the sequential, intermittent and focus-only helpers, which share
 * the cursor item and the anchor item used for Shift ranges. A left-button move past the system
 * drag distance, starting on a selected thumbnail, raises PreviewDragCommand, runs a global drag
 * of the selected paths with background registering paused, and then raises AfterDragCommand.
 * While the drag runs, OnQueryContinueDrag raises DraggingCommand or AfterDragCommand with the
 * cursor's screen position.
 */
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel;
using Selnevel.VeinApp.Helper.DBHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event
{
    /// <summary>
    /// イベントビューのサムネイル選択用リストクラス
    /// </summary>
    public class EventThumbnailListBox : CommonThumbnailListBox
    {

        /// <summary>
        /// Holds the selection this control manages itself. The registration gives no default
        /// value, so every method here that reads the list expects one to have been assigned before
        /// input arrives.
        /// </summary>
        public static readonly DependencyProperty InnerSelectedItemsProperty = DependencyProperty.Register("InnerSelectedItems", typeof(List<ListBoxItemViewModel>), typeof(EventThumbnailListBox));

        /// <summary>
        /// マウスで現在カーソルが存在しているアイテム
        /// </summary>
        private ListBoxItemViewModel CurrentCursorItem;
        /// <summary>
        /// 連続選択時の最初の選択対象Itemを保持している
        /// </summary>
        private ListBoxItemViewModel SequentialSelectionTopItem;
        /// <summary>
        /// マウスで押されたアイテム
        /// </summary>
        private ListBoxItemViewModel MouseDownedItem;
        /// <summary>
        /// 現在のマウスの押下状態を表す
        /// </summary>
        private MouseSelectionType CurrentMouseSelectionType;



        /// <summary>
        /// This and IsShiftKeyPressed read Keyboard.Modifiers when they are evaluated rather than
        /// from the event args, so they report the keys held at the moment of the check.
        /// </summary>
        private static bool IsControlKeyPressed
        {
            get
            {
                return ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control);
            }
        }

        private static bool IsShiftKeyPressed
        {
            get
            {
                return ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift);
            }
        }

        public List<ListBoxItemViewModel> InnerSelectedItems
        {
            get { return (List<ListBoxItemViewModel>)GetValue(InnerSelectedItemsProperty); }
            set { SetValue(InnerSelectedItemsProperty, value); }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventThumbnailListBox()
            : base()
        {
        }

        /// <summary>
        /// プレビューマウスアップイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            try
            {
                // Applies a selection that OnPreviewMouseDown held back; if nothing was held back,
                // release does nothing. Both fields are reset afterwards so a later release or
                // move cannot apply the same change twice.
                if (MouseDownedItem != null)
                {
                    UpdateSelection(MouseDownedItem, this.CurrentMouseSelectionType);
                    MouseDownedItem = null;
                    this.CurrentMouseSelectionType = MouseSelectionType.None;
                }
            }
            catch (VAException)
            {
                // Every handler here follows the same pattern: VA exceptions pass through
                // unchanged, OutOfMemoryException becomes VAOutOfMemoryException and any other
                // exception becomes VAUnknownException, with the original as inner exception.
                throw;
            }
            catch (System.OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }


        /// <summary>
        /// 依存オブジェクトから、ListViewItemを取得する。
        /// PreviewMouseDownイベントで使用する。
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static ListViewItem GetListViewItemFromDependencyObject(DependencyObject source)
        {
            // Returns the enclosing ListViewItem only when the source is itself an Image, VAImage
            // or VAEditBox, or lies under a VAEditBox. A click on any other part of a thumbnail,
            // or outside one, gives null.
            ListViewItem listViewItem = ElementTreeUtilities.FindAncestor<ListViewItem>(source);
            if (listViewItem != null)
            {
                if ((source is Image) || (source is VAImage) || (source is VAEditBox))//VAImage or Image or EditBox
                {
                    return listViewItem;
                }
                VAEditBox editBox = ElementTreeUtilities.FindAncestor<VAEditBox>(source);
                if (editBox != null)
                {
                    return listViewItem;
                }
            }
            return null;
        }

        /// <summary>
        /// 受領したイベントを解析し、ユーザがEditBoxをクリックしたか判定する
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static bool IsEditBoxClicked(MouseButtonEventArgs e)
        {
            // True when the press happened inside a VAEditBox. This is decided by searching the
            // visual ancestors of the original source.
            VAEditBox editBox = ElementTreeUtilities.FindAncestor<VAEditBox>(e.OriginalSource as DependencyObject);
            if (editBox != null)
            {
                return true;
            }
            else
            {
                return false;//EditBoxが押されていない場合はFalse
            }
        }



        /// <summary>
        /// 選択処理を解除する
        /// </summary>
        internal virtual void CancelSelection()
        {
            // Clears the WPF selection, then every view model flag, and only then empties the
            // list. The foreach must finish before Clear, because changing a List during
            // enumeration throws.
            this.ClearSelection();
            foreach (ListBoxItemViewModel viewModel in this.InnerSelectedItems)
            {
                viewModel.IsSelected = false;
            }
            this.InnerSelectedItems.Clear();
        }

        /// <summary>
        /// マウスの動きによる強制的な選択を行う
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="startPosition"></param>
        /// <param name="endPosition"></param>
        /// <param name="highlightOnly">処理の結果をハイライトのみに止めるかどうか</param>
        public virtual void UpdateDragSelection(EventListBoxGroupViewer parent, Point startPosition, Point endPosition, Point currentScrollPosition, bool highlightOnly)
        {
            if (parent == null)
            {
                return;
            }

            // The group viewer's ListViewSelectionInfo works out which items lie inside the
            // rectangle from the two corner points and the current scroll offset. This method then
            // brings InnerSelectedItems in line with that result.
            ListViewSelectionInfo listViewSelectionInfo = parent.ListViewSelectionInfo;

            listViewSelectionInfo.CurrentScrollPosition = currentScrollPosition;
            listViewSelectionInfo.SetSelectionBounds(startPosition, endPosition);
            var resultList = listViewSelectionInfo.SelectedItems;

            // Adds new hits and marks them selected; Contains keeps an item that is already in the
            // list from being added again on each mouse move.
            foreach (var selectedItem in resultList)
            {
                selectedItem.IsSelected = true;
                if (!this.InnerSelectedItems.Contains(selectedItem))
                {
                    this.InnerSelectedItems.Add(selectedItem);
                }
            }

            if (this.InnerSelectedItems.Count > 0)
            {
                // The cursor follows the selection info's highlight item only while something is
                // selected, so an empty rectangle keeps the previous cursor item.
                this.CurrentCursorItem = listViewSelectionInfo.GetsHighlightItem();
            }

            // Iterates over a copy because items are removed inside the loop. For example, with
            // {A, B} selected and a rectangle now covering {B, C}, the first loop adds C and this
            // loop drops A, leaving {B, C}.
            foreach (var selectedItem in this.InnerSelectedItems.ToArray())
            {
                if (!resultList.Contains(selectedItem))
                {
                    selectedItem.IsSelected = false;
                    this.InnerSelectedItems.Remove(selectedItem);
                }
            }

            // While the rectangle is still being dragged (highlightOnly), only selection flags
            // change. On the final call the cursor item takes focus and becomes the anchor for a
            // later Shift range.
            if (!highlightOnly && this.CurrentCursorItem != null)
            {
                this.FocusItem(this.CurrentCursorItem);
                //最終的にマウスでドラッグした結果の範囲で連続処理の起点とする
                this.SequentialSelectionTopItem = this.CurrentCursorItem;
            }
        }

        /// <summary>
        /// 指定したビューモデルをフォーカスさせる
        /// </summary>
        /// <param name="item">フォーカスさせたいビューモデル</param>
        private void FocusItem(ListBoxItemViewModel item)
        {
            if (item == null)
            {
                return;
            }
            // The container exists only for generated items. When it is found, it becomes the
            // focused element of this list's focus scope and the list takes keyboard focus.
            ListViewItem targetListViewItem = this.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
            if (targetListViewItem != null)
            {
                FocusManager.SetFocusedElement(this, targetListViewItem);//WPFではListBox単位でしかフォーカスの対象にならないので、ここで明縮的に指定してしまう
                Keyboard.Focus(this);
            }
            // The view model flag is set even when no container was generated, so the thumbnail
            // shows focus once its container is created.
            item.IsFocused = true;
        }

        /// <summary>
        /// OnItemsChangedのオーバーライド
        /// </summary>
        /// <param name="e"></param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Only Remove actions are processed: each removed view model is dropped from both
            // InnerSelectedItems and the WPF SelectedItems, so neither keeps an item that is no
            // longer listed. Other actions leave both lists as they are.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (ListBoxItemViewModel oldItem in e.OldItems)
                    {
                        if (this.InnerSelectedItems.Contains(oldItem))
                        {
                            this.InnerSelectedItems.Remove(oldItem);
                        }

                        if (this.SelectedItems.Contains(oldItem))
                        {
                            SelectedItems.Remove(oldItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ドラッグ＆ドロップの前に呼び出すコマンド
        /// </summary>
        public ICommand PreviewDragCommand
        {
            get { return (ICommand)GetValue(PreviewDragCommandProperty); }
            set { SetValue(PreviewDragCommandProperty, value); }
        }
        public static readonly DependencyProperty PreviewDragCommandProperty =
 DependencyProperty.Register("PreviewDragCommand", typeof(ICommand), typeof(EventThumbnailListBox));

        /// <summary>
        /// ドラッグ＆ドロップ中の処理を実行するコマンド。
        /// </summary>
        public ICommand DraggingCommand
        {
            get { return (ICommand)GetValue(DraggingCommandProperty); }
            set { SetValue(DraggingCommandProperty, value); }
        }
        public static readonly DependencyProperty DraggingCommandProperty =
 DependencyProperty.Register("DraggingCommand", typeof(ICommand), typeof(EventThumbnailListBox));

        /// <summary>
        /// ドラッグ＆ドロップ実行後の処理を実行するコマンド
        /// </summary>
        public ICommand AfterDragCommand
        {
            get { return (ICommand)GetValue(AfterDragCommandProperty); }
            set { SetValue(AfterDragCommandProperty, value); }
        }
        public static readonly DependencyProperty AfterDragCommandProperty =
              DependencyProperty.Register("AfterDragCommand", typeof(ICommand), typeof(EventThumbnailListBox));

        /// <summary>
        /// 前回クリックされた位置
        /// </summary>
        private Nullable<Point> LastClickPosition
        {
            get;
            set;
        }

        /// <summary>
        /// マウスダウン時にクリックされた要素
        /// </summary>
        private FrameworkElement DragElement
        {
            get;
            set;
        }

        /// <summary>
        /// ドラッグ＆ドロップイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnPreviewMouseDown(e);

                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }


                // Second and third clicks of a multi-click return without marking the event
                // handled, so double-click handling elsewhere still sees them and the selection is
                // not changed twice.
                if (e.ClickCount > 1)
                {
                    return;//ダブルクリック、トリプルクリックの場合は実行しない
                }

                // The press must land inside a ListViewItem whose DataContext is a
                // ListBoxItemViewModel; otherwise the event is left alone.
                ListViewItem listViewItem = ElementTreeUtilities.FindAncestor<ListViewItem>(e.OriginalSource as DependencyObject);
                if (listViewItem == null)
                {
                    return;
                }
                ListBoxItemViewModel viewModel = listViewItem.DataContext as ListBoxItemViewModel;
                if (viewModel == null)
                {
                    return;
                }


                MouseSelectionType mouseSelectionType = MouseSelectionType.None;
                mouseSelectionType = this.GetMouseSelectionType(e, viewModel);
                // None comes back only when neither the left nor the right button is down (for
                // example a middle click). Such presses are swallowed without any selection
                // change.
                if (mouseSelectionType == MouseSelectionType.None)
                {
                    e.Handled = true;
                    return;
                }

                // Clears any deferral left by an earlier press that never got a release, before
                // deciding on this one.
                this.CurrentMouseSelectionType = MouseSelectionType.None;
                MouseDownedItem = null;

                // Deferral rule: without Shift, a Ctrl press, or a plain press on an item that is
                // already selected, is stored and applied on release. For example, with three
                // items selected, a plain left press on one of them does not collapse the
                // selection, so dragging carries all three; releasing without a drag then leaves
                // only that item selected.
                if (!IsShiftKeyPressed)
                {
                    if (IsControlKeyPressed)
                    {
                        MouseDownedItem = viewModel;
                        CurrentMouseSelectionType = mouseSelectionType;
                    }
                    else
                    {
                        if (this.InnerSelectedItems.Contains(viewModel))
                        {
                            MouseDownedItem = viewModel;
                            CurrentMouseSelectionType = mouseSelectionType;
                        }
                    }
                }

                // When nothing was deferred the selection changes immediately on press. Since
                // MouseDownedItem was cleared above, only this press can suppress
                // this immediate update.
                if (MouseDownedItem == null)
                {
                    UpdateSelection(viewModel, mouseSelectionType);
                }

                // ドラッグ＆ドロップのためにマウスクリック位置を取得
                e.Handled = true;//Dragが有効なのはカーソルキーでFilmStripを移動したときのフォーカス移動を有効にするため
                //ドラッグ＆ドロップ処理へ
                Point currentPoint = e.GetPosition(this);
                // The press point and the element hit-tested under it are the starting point for
                // OnPreviewMouseMove's drag-distance check and for the drag payload.
                LastClickPosition = currentPoint;
                DragElement = ControlUtilities.GetFrameworkElementFromPoint(this, currentPoint);
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Left button: Shift+Ctrl gives SequentialSelectKeep, Shift gives SequentialSelect, Ctrl
        /// gives IntermittentSelect, and no modifier gives Move. Right button: Move, or
        /// MoveFocusOnly when the item is already selected or Ctrl is held without Shift. Any other
        /// button gives None.
        /// </summary>
        private MouseSelectionType GetMouseSelectionType(MouseButtonEventArgs e, ListBoxItemViewModel currentItemViewModel)
        {
            MouseSelectionType result = MouseSelectionType.None;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                result = MouseSelectionType.Move;

                if (IsShiftKeyPressed)
                {
                    if (IsControlKeyPressed)
                    {
                        result = MouseSelectionType.SequentialSelectKeep;
                    }
                    else
                    {
                        result = MouseSelectionType.SequentialSelect;
                    }
                }
                else if (IsControlKeyPressed)
                {
                    result = MouseSelectionType.IntermittentSelect;
                }
                else
                {
                    result = MouseSelectionType.Move;
                }
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                // A right press on an unselected item with no Ctrl (including Shift+right) stays
                // Move, which makes that item the only selection.
                result = MouseSelectionType.Move;

                if (this.InnerSelectedItems.Contains(currentItemViewModel))
                {
                    result = MouseSelectionType.MoveFocusOnly;
                }

                if (!IsShiftKeyPressed && IsControlKeyPressed)
                {
                    result = MouseSelectionType.MoveFocusOnly;
                }
            }
            else
            {
                result = MouseSelectionType.None;
            }

            return result;
        }

        private void UpdateSelection(ListBoxItemViewModel targetItem, MouseSelectionType selectMode)
        {
            if (targetItem == null)
            {
                return;
            }
            // Every mode first moves focus and the cursor to the target item; after that, the mode
            // decides what happens to the selection.
            this.FocusItem(targetItem);

            this.CurrentCursorItem = targetItem;

            switch (selectMode)
            {
                // Shift modes build a range from the stored anchor. IntermittentSelect toggles one
                // item while keeping the rest, Move selects only the target, and MoveFocusOnly
                // keeps the selection as it is.
                case MouseSelectionType.SequentialSelect:
                    this.UpdateSequentialSelection(this.SequentialSelectionTopItem, targetItem, false);
                    break;
                case MouseSelectionType.SequentialSelectKeep:
                    this.UpdateSequentialSelection(this.SequentialSelectionTopItem, targetItem, true);
                    break;
                case MouseSelectionType.IntermittentSelect:
                    this.UpdateIntermittentSelection(targetItem, true);
                    break;
                case MouseSelectionType.Move:
                    this.UpdateIntermittentSelection(targetItem, false);
                    break;
                case MouseSelectionType.MoveFocusOnly:
                    this.UpdateFocusOnly(targetItem, true);
                    break;
                case MouseSelectionType.None:
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 対象範囲間のアイテムを全選択する
        /// </summary>
        /// <param name="beginItem"></param>
        /// <param name="endItem"></param>
        /// <param name="keepSelection"></param>
        private void UpdateSequentialSelection(ListBoxItemViewModel beginItem, ListBoxItemViewModel endItem, bool keepSelection)
        {
            if (endItem == null)
            {
                return;
            }

            // With no anchor yet, the range starts at the first thumbnail of the EventViewModel,
            // or at the end item itself when that collection is empty. Without an EventViewModel
            // as DataContext, nothing changes.
            if (beginItem == null)
            {
                EventViewModel viewModel = this.DataContext as EventViewModel;
                if (viewModel == null)
                {
                    return;
                }
                if (viewModel.ThumbnailViewItemViewModels.Count > 0)
                {
                    beginItem = viewModel.ThumbnailViewItemViewModels[0];
                }
                else
                {
                    beginItem = endItem;
                }
            }

            // Positions come from Items. An end item that is not listed stops the method, and an
            // anchor that is not listed collapses the range to the end item. For example, anchor
            // at index 7 and click at index 3 are swapped into the range 3..7, which selects five
            // items.
            int endIndex = this.Items.IndexOf(endItem);
            if (endIndex < 0)
            {
                return;
            }

            int beginIndex = -1;
            beginIndex = this.Items.IndexOf(beginItem);
            if (beginIndex < 0)
            {
                beginIndex = endIndex;
            }
            if (beginIndex > endIndex)
            {
                int tmp = beginIndex;
                beginIndex = endIndex;
                endIndex = tmp;
            }

            // The WPF selection is always cleared. Without keep, the own list is emptied too; with
            // keep, items already in it are marked selected again before the range is added.
            this.ClearSelection();
            if (!keepSelection)
            {
                this.InnerSelectedItems.Clear();
            }
            else
            {
                foreach (ListBoxItemViewModel selectedItem in this.InnerSelectedItems)
                {
                    selectedItem.IsSelected = true;
                }
            }

            // Only entries that are ListBoxItemViewModel are selected; any other object in the
            // range is skipped.
            for (int index = beginIndex; index <= endIndex; index++)
            {
                ListBoxItemViewModel currentItem = this.Items[index] as ListBoxItemViewModel;
                if (currentItem != null)
                {
                    currentItem.IsSelected = true;
                    this.InnerSelectedItems.Add(currentItem);
                }
            }
        }

        /// <summary>
        /// フォーカスだけを対象ビューモデルに移動する
        /// </summary>
        /// <param name="targetItem"></param>
        /// <param name="keepSelection"></param>
        private void UpdateFocusOnly(ListBoxItemViewModel targetItem, bool keepSelection)
        {
            // Leaves the selection unchanged and only moves focus. The early return applies only
            // when the target is the single selected item and keepSelection is false.
            bool isSelectedItem = this.InnerSelectedItems.Contains(targetItem);
            if (this.InnerSelectedItems.Count == 1)//選択しているのが1つのみ
            {
                if (isSelectedItem && !keepSelection)//選択しているのが対象のビューモデルの場合でかつキープ選択でない場合は処理する必要がない
                {
                    return;
                }
            }
            //以下保持していた選択を開放してフォーカスを移動する
            if (targetItem != null)
            {
                this.FocusItem(targetItem);
            }
            // Re-marks the kept selection, then makes the target the anchor for the next Shift
            // range.
            foreach (ListBoxItemViewModel selectItem in this.InnerSelectedItems)
            {
                selectItem.IsSelected = true;
            }

            this.SequentialSelectionTopItem = targetItem;
        }

        /// <summary>
        /// 対象範囲のアイテムを選択する
        /// </summary>
        /// <param name="targetItem"></param>
        /// <param name="keepSelection"></param>
        private void UpdateIntermittentSelection(ListBoxItemViewModel targetItem, bool keepSelection)
        {
            // When the target is already the only selected item and keepSelection is false,
            // nothing needs to change.
            bool isSelectedItem = this.InnerSelectedItems.Contains(targetItem);
            if (this.InnerSelectedItems.Count == 1)//選択しているのが1つのみ
            {
                if (isSelectedItem && !keepSelection)//選択しているのが対象のビューモデルの場合でかつキープ選択でない場合は処理する必要がない
                {
                    return;
                }
            }

            // With keep (Ctrl), the target is toggled: a selected target is removed and an
            // unselected one is added, with the rest kept. Without keep, everything else is
            // cleared and the target becomes the only selection. Either way the target becomes the
            // new anchor.
            bool selected = true;
            if (keepSelection)
            {
                if (isSelectedItem)
                {
                    selected = false;
                }
            }
            else
            {
                this.CancelSelection();
            }

            // targetItem is not null-checked here; UpdateSelection returns early for null before
            // calling this.
            targetItem.IsSelected = selected;
            if (selected)
            {
                this.InnerSelectedItems.Add(targetItem);
            }
            else
            {
                this.InnerSelectedItems.Remove(targetItem);
            }
            this.SequentialSelectionTopItem = targetItem;
        }


        /// <summary>
        /// プレビュー移動イベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnPreviewMouseMove(e);

                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // A drag can start only while the left button is down and after a single press
                // over a thumbnail has recorded LastClickPosition and DragElement.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                if (!LastClickPosition.HasValue)
                {
                    return;
                }
                if (this.SelectedItems == null)
                {
                    return;
                }

                if (DragElement == null)
                {
                    return;
                }

                ListBoxItemViewModel dragElementViewModel = DragElement.DataContext as ListBoxItemViewModel;
                if (dragElementViewModel == null)
                {
                    return;
                }

                if (e.OriginalSource == null)
                {
                    return;
                }
                FrameworkElement selectedItemElement = e.OriginalSource as FrameworkElement;
                if (selectedItemElement == null)
                {
                    return;
                }
                // The element under the cursor must share its view model with the pressed element.
                // A move that has already left the pressed thumbnail does not start a drag.
                ListBoxItemViewModel selectedItemViewModel = selectedItemElement.DataContext as ListBoxItemViewModel;
                if (selectedItemViewModel == null)
                {
                    return;
                }

                // OK：元イベント情報のボタンとProcessedButtonが同じ　NG上記以外
                if (selectedItemViewModel != dragElementViewModel)
                {
                    return;
                }


                EventViewModel viewModel = this.DataContext as EventViewModel;
                if (viewModel == null)
                {
                    return;
                }


                // A drag begins when either axis reaches its system minimum. With minimums of 4, a
                // move of 3 across and 5 down starts a drag, while 3 and 3 does not.
                Point pt2 = e.GetPosition(this);
                double w = Math.Abs(pt2.X - LastClickPosition.Value.X);
                double h = Math.Abs(pt2.Y - LastClickPosition.Value.Y);

                if (w < SystemParameters.MinimumHorizontalDragDistance && h < SystemParameters.MinimumVerticalDragDistance)
                {
                    return;//以下のいずれにもあたらない場合は、ドラッグの処理を行わない
                }

                // A deferred press is flushed as soon as a drag begins, then cleared in finally.
                if (MouseDownedItem != null)
                {
                    try
                    {
                        MouseSelectionType mouseSelectionType = MouseSelectionType.None;
                        // Every branch leaves the mode at None, so UpdateSelection only focuses
                        // the pressed item and keeps the current selection for the drag, including
                        // a held-back Ctrl toggle.
                        switch (this.CurrentMouseSelectionType)
                        {
                            case MouseSelectionType.Move:
                                mouseSelectionType = MouseSelectionType.None;
                                break;
                            case MouseSelectionType.None:
                                break;
                            case MouseSelectionType.SequentialSelect:
                                break;
                            case MouseSelectionType.IntermittentSelect:
                                break;
                            default:
                                break;
                        }

                        UpdateSelection(MouseDownedItem, mouseSelectionType);
                    }
                    finally
                    {
                        MouseDownedItem = null;
                        this.CurrentMouseSelectionType = MouseSelectionType.None;
                    }
                }

                FrameworkElement currentElem = DragElement;

                ListBoxItemViewModel selectedViewModel = currentElem.DataContext as ListBoxItemViewModel;

                if (selectedViewModel == null)
                {
                    return;
                }

                // Only a thumbnail that is selected after the flush can be dragged.
                if (!selectedViewModel.IsSelected)
                {
                    return;
                }

                // Also blocks the drag when no EventListBoxGroupViewer ancestor exists.
                if (IsDraggingSelection())
                {
                    return;
                }

                // The payload for the drag commands carries the pressed view model and the
                // cursor's screen position under fixed string keys.
                DataObject dragData = new DataObject();
                dragData.SetData("PrimaryImage", currentElem.DataContext);
                dragData.SetData("MouseScreenPosition", CursorInfoHelper.GetCursorPosition());
                // If PreviewDragCommand refuses, the drag is abandoned before any global drag
                // starts.
                bool result = PreviewDragCommand.RaiseCanExecuteCommand(dragData);
                if (!result)
                {
                    return;
                }
                PreviewDragCommand.RaiseExecuteCommand(dragData);




                // The global drag runs first, then AfterDragCommand runs and the drag state is
                // cleared.
                ExecuteDrag(viewModel);
                ExecuteAfterDrag(dragData);


            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                // Runs after every move that reaches this handler, including early returns, so WPF
                // queries command CanExecute states again.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }


        private void ExecuteDrag(EventViewModel eventViewModel)
        {
            // The drag carries the EventViewModel's selected path list under
            // CommonDefine.DragSourceDataParamPathList, offered as Copy with Copy or Move allowed.
            IList<string> currentPatientList = eventViewModel.GetsSelectedPathList();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(CommonDefine.DragSourceDataParamPathList, currentPatientList);

            IDataObject dataObject = DragDropEx.CreateGlobalMenuParameter("Calendar", "EventView", DragDropEffects.Copy, DragDropEffects.Copy | DragDropEffects.Move, param);

            //ドラッグ中に、バックグラウンドで登録の処理を止める
            try
            {
                // Background registering is paused for the length of the drag call, and the
                // finally block restarts it however the call ends, including by an exception.
                CasperHelper.StopBackgroundRegistering();
                DragDropEx.DoDragDropGlobalMenu(
                                     CalendarAddOnMain.IBaseUnitController,
                                     this,
                                     dataObject);

            }
            finally
            {
                CasperHelper.StartBackgroundRegistering();
            }

        }

        private void ExecuteAfterDrag(IDataObject dragData)
        {
            // AfterDragCommand runs only if its CanExecute agrees. OnQueryContinueDrag can also
            // raise this command when the drag ends.
            bool result = AfterDragCommand.RaiseCanExecuteCommand(dragData);
            if (result)
            {
                AfterDragCommand.RaiseExecuteCommand(dragData);
            }

            // Clearing both values means further mouse moves cannot start another drag until a new
            // press records them.
            DragElement = null;
            LastClickPosition = null;
        }

        /// <summary>
        /// ドラッグ中のイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            try
            {
                base.OnQueryContinueDrag(e);

                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // Called repeatedly while a drag is in progress; each call sends the current
                // cursor screen position.
                FrameworkElement element = e.Source as FrameworkElement;
                if (element == null)
                {
                    return;
                }

                DataObject dragData = new DataObject();
                dragData.SetData("MouseScreenPosition", CursorInfoHelper.GetCursorPosition());
                // Continue feeds DraggingCommand; any other action (drop or cancel) feeds
                // AfterDragCommand. A refused CanExecute skips only that call.
                if (e.Action == DragAction.Continue)
                {
                    if (!DraggingCommand.RaiseCanExecuteCommand(dragData))
                    {
                        return;
                    }
                    DraggingCommand.RaiseExecuteCommand(dragData);
                }
                else
                {
                    if (!AfterDragCommand.RaiseCanExecuteCommand(dragData))
                    {
                        return;
                    }
                    AfterDragCommand.RaiseExecuteCommand(dragData);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }

        }

        private bool IsDraggingSelection()
        {
            // True when this list has no EventListBoxGroupViewer ancestor, or when that viewer has
            // begun a rectangle selection. Either case blocks an item drag.
            EventListBoxGroupViewer groupViewer = ElementTreeUtilities.FindAncestor<EventListBoxGroupViewer>(this);
            if ((groupViewer == null) || groupViewer.IsBeginDraggingSelection)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ProcessKeyに対する実行条件を判定する
        /// </summary>
        /// <returns></returns>
        internal bool CanExecuteProcKey()
        {
            //フォーカスがののサムネイルがテキスト編集状態であるかどうか
            ListBoxItemViewModel focusedItemViewModel = this.GetFocusedItemViewModel();
            // Key processing is refused while the focused thumbnail is in text editing, so keys
            // reach the edit box.
            if ((focusedItemViewModel != null) && focusedItemViewModel.IsEditing)
            {
                return false;
            }
            return true;
        }

        internal void RaisePreviewKeyDownEvent(KeyEventArgs e)
        {
            // Runs only the base class key handling, skipping this override's navigation and Space
            // handling.
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }
                // Base handling runs first. Navigation keys are then always marked handled, even
                // when MoveSelection returns false.
                base.OnPreviewKeyDown(e);

                switch (e.Key)
                {
                    case Key.End:
                    case Key.Home:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        this.MoveSelection(e.Key);
                        e.Handled = true;
                        break;
                    case Key.Space:
                        // Marking Space handled in the preview phase keeps the bubbling key
                        // handling from changing the selection.
                        e.Handled = true;
                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        private bool MoveSelection(Key key)
        {
            switch (key)
            {
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    break;
                default:
                    return false;
            }

            // Only End, Home and arrow keys are processed, and only when the panel has realized
            // children.
            if (this.CommonPanel.Children.Count <= 0)
            {
                return false;
            }

            // Without Ctrl, the selection is cleared before the move is attempted, so an early
            // return below leaves nothing selected. The Shift path rebuilds its range further on.
            if (!IsControlKeyPressed)
            {
                CancelSelection();
            }

            CommonListBoxGroupViewer groupViewer = ElementTreeUtilities.FindAncestor<CommonListBoxGroupViewer>(this);
            // The grid info models the thumbnails' layout so that Move can turn a key into the
            // index of the next item.
            ListViewGridInfo gridInfo = new ListViewGridInfo(groupViewer, this);
            gridInfo.CreateGridInfo();
            int currentIndex = -1;
            ListViewItem targetItem = null;

            // Arrow keys need a current item and stop when there is none. Home and End start from
            // index 0 when there is no current item.
            targetItem = GetCursorItem();
            if (key != Key.Home && key != Key.End)
            {
                if (targetItem == null)
                {
                    return false;
                }
                currentIndex = this.Items.IndexOf(targetItem.DataContext);
            }
            else
            {
                if (targetItem == null)
                {
                    currentIndex = 0;
                }
                else
                {
                    currentIndex = this.Items.IndexOf(targetItem.DataContext);
                }
            }

            System.Windows.Controls.ListViewItem nextItem = null;

            // The next container is taken from the grid only when Move reports success.
            bool resultIsMove = gridInfo.Move(key, currentIndex);

            if (resultIsMove)
            {
                nextItem = gridInfo.GetAt(gridInfo.CurrentIndex) as ListViewItem;
            }

            //範囲選択後の結果はカーソルの場所
            if (nextItem == null)
            {
                return false;
            }

            // The new item gets focus and is scrolled into view, and then becomes the cursor item.
            ListBoxItemViewModel nextItemViewModel = nextItem.DataContext as ListBoxItemViewModel;
            if (nextItemViewModel != null)
            {
                FocusItem(nextItemViewModel);
                nextItem.BringIntoView();
            }

            this.CurrentCursorItem = nextItemViewModel;


            // Shift selects from the anchor to the new cursor; Shift+Ctrl keeps the earlier
            // selection as well. The anchor itself does not move.
            if (IsShiftKeyPressed)
            {
                bool keepSelection = IsControlKeyPressed;
                this.UpdateSequentialSelection(this.SequentialSelectionTopItem, this.CurrentCursorItem, keepSelection);
            }
            else
            {
                // With Ctrl alone, only focus moves: the WPF selection is cleared and the own list
                // is shown as selected again.
                if (IsControlKeyPressed)
                {
                    this.ClearSelection();
                    foreach (ListBoxItemViewModel selectedItemViewModel in this.InnerSelectedItems)
                    {
                        selectedItemViewModel.IsSelected = true;
                    }
                }
                else
                {
                    // With no modifier, the new cursor item becomes the only selection. Both of
                    // these non-Shift paths make it the new anchor.
                    this.CancelSelection();
                    this.CurrentCursorItem.IsSelected = true;
                    this.InnerSelectedItems.Add(this.CurrentCursorItem);
                }

                this.SequentialSelectionTopItem = this.CurrentCursorItem;
            }


            return true;
        }

        private ListViewItem GetCursorItem()
        {
            // Prefers the container of the cursor item and marks it selected in WPF terms. When
            // that container is missing, it falls back to whichever realized child has focus.
            ListViewItem targetItem = this.ItemContainerGenerator.ContainerFromItem(this.CurrentCursorItem) as ListViewItem;
            if (targetItem != null)
            {
                targetItem.IsSelected = true;
            }
            if (targetItem == null)
            {
                targetItem = GetFocusedItem();
            }
            return targetItem;
        }

        private ListViewItem GetFocusedItem()
        {
            // Only containers that are realized in the panel are checked, so a focused item
            // scrolled out of a virtualized panel is not found.
            foreach (object obj in this.CommonPanel.Children)
            {
                ListViewItem item = obj as ListViewItem;
                if (item != null && item.IsFocused)
                {
                    return item;
                }
            }
            return null;
        }

        private ListBoxItemViewModel GetFocusedItemViewModel()
        {
            // Gives null when no realized container has focus or its DataContext is not a
            // ListBoxItemViewModel.
            ListViewItem focusedItem = GetFocusedItem();
            if (focusedItem == null)
            {
                return null;
            }
            ListBoxItemViewModel viewModel = focusedItem.DataContext as ListBoxItemViewModel;
            return viewModel;
        }

        /// <summary>
        /// SequentialSelectKeep is derived as SequentialSelect + 1, which is 3. UpdateSelection
        /// switches on these members by name.
        /// </summary>
        private enum MouseSelectionType : uint
        {
            None = 0,//何もしない
            SequentialSelect = 2,
            SequentialSelectKeep = SequentialSelect + 1,
            Move = 4,
            IntermittentSelect = 5,
            MoveFocusOnly = 6,
        }


    }
}
