/*
 * Turns mouse and keyboard input on a calendar view, whose panel stacks month views of day cells
 * and event labels, into selection, focus, drag-and-drop and scrolling. Mouse down classifies the
 * hit element as an event label, a day image, a day cell or empty space and records it in the drag
 * fields. Mouse move then resizes the event label, starts a file drag of the selected days, or
 * extends a rubber-band selection, and mouse up commits or clears that state. Selection changes
 * are made by setting IsSelected and IsFocused on the item view models. Scroll changes record the
 * month at the viewport top so the panel can return to it after a remeasure.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    using Selnevel.VeinApp.Common;
    using Selnevel.VeinApp.Common.AddOn;
    using Selnevel.VeinApp.Common.CommonClasses;
    using Selnevel.VeinApp.Common.Defines;
    using Selnevel.VeinApp.Common.Exceptions;
    using Selnevel.VeinApp.Common.Utilities;
    using Selnevel.VeinApp.Common.VAControls;
    using Selnevel.VeinApp.CommonCustomControl.ViewModel;
    using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
    using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
    using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel;
    using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
    using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
    using Selnevel.VeinApp.Helper.DBHelper;

    /// <summary>
    /// サムネイルビューを表示するコントロールです
    /// </summary>
    public class CalendarGroupListBoxGroupViewer : CommonListBoxGroupViewer
    {
        // グループビューの現在スクロール位置
        /// <summary>
        /// グループビュースクロール位置依存プロパティ
        /// </summary>
        private static readonly DependencyProperty CurrentGroupIndexProperty = DependencyProperty.Register("CurrentGroupIndex", typeof(int), typeof(CalendarGroupListBoxGroupViewer), new PropertyMetadata(Int32.MinValue));

        #region 依存プロパティ

        /// <summary>
        /// 依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ResetInternalValueCommandProperty = DependencyProperty.Register("ResetInternalValueCommand", typeof(ICommand), typeof(CalendarGroupListBoxGroupViewer));

        /// <summary>
        /// 依存プロパティ
        /// </summary>
        public static readonly DependencyProperty SelectAllItemsCommandProperty =
            DependencyProperty.Register("SelectAllItemsCommand", typeof(ICommand), typeof(CalendarGroupListBoxGroupViewer));

        /// <summary>
        /// 依存プロパティ
        /// </summary>
        public static readonly DependencyProperty PreviewDragCommandProperty = DependencyProperty.Register("PreviewDragCommand", typeof(ICommand), typeof(CalendarGroupListBoxGroupViewer), new PropertyMetadata(null));

        /// <summary>
        /// 依存プロパティ
        /// </summary>
        public static readonly DependencyProperty DraggingCommandProperty = DependencyProperty.Register("DraggingCommand", typeof(ICommand), typeof(CalendarGroupListBoxGroupViewer), new PropertyMetadata(null));

        /// <summary>
        /// 依存プロパティ
        /// </summary>
        public static readonly DependencyProperty AfterDragCommandProperty = DependencyProperty.Register("AfterDragCommand", typeof(ICommand), typeof(CalendarGroupListBoxGroupViewer), new PropertyMetadata(null));

        /// <summary>
        /// 依存プロパティ
        /// </summary>
        public static readonly DependencyProperty SetKeyboardFocusCommandProperty = DependencyProperty.Register("SetKeyboardFocusCommand", typeof(ICommand), typeof(CalendarGroupListBoxGroupViewer));

        /// <summary>
        /// 依存プロパティ
        /// </summary>
        public static readonly DependencyProperty JumpTargetItemCommandProperty = DependencyProperty.Register("JumpTargetItemCommand", typeof(ICommand), typeof(CalendarGroupListBoxGroupViewer));

        #endregion

        #region フィールド

        /// <summary>
        /// 複数選択の基点となるアイテム
        /// </summary>
        private ListBoxItemViewModel _multipleSelectBegin;

        /// <summary>
        /// ドラッグ対象のアイテム
        /// </summary>
        private ListBoxItemViewModel dragTargetItem;

        /// <summary>
        /// 最後にマウスダウンした位置
        /// </summary>
        private Point? lastMouseDownPosition;

        /// <summary>
        /// 最後にマウスダウンした要素
        /// </summary>
        private FrameworkElement lastMouseDownItem;

        /// <summary>
        /// ドラッグ元の要素
        /// </summary>
        private FrameworkElement primaryDraggedItem;

        /// <summary>
        /// ドラッグ選択開始行
        /// </summary>
        private int draggingStartRow;

        /// <summary>
        /// ドラッグ選択開始列
        /// </summary>
        private int draggingStartCol;

        /// <summary>
        /// ドラッグ選択開始月
        /// </summary>
        private CalendarGroupMonthViewModel draggingStartMonth;

        /// <summary>
        /// ドラッグ選択終了行
        /// </summary>
        private int draggingEndRow;

        /// <summary>
        /// ドラッグ選択終了列
        /// </summary>
        private int draggingEndCol;

        /// <summary>
        /// ドラッグ選択終了月
        /// </summary>
        private CalendarGroupMonthViewModel draggingEndMonth;

        /// <summary>
        /// 選択保留中の日付アイテム
        /// </summary>
        private ListBoxItem selectTargetDayItem;

        /// <summary>
        /// イベントラベルのドラッガーを操作中かどうか
        /// </summary>
        private bool isEventLabelDragger;

        /// <summary>
        /// ジャンプ終了時のフォーカス設定を省略するかどうか
        /// </summary>
        private bool isSkipFocus;

        /// <summary>
        /// アクションボタンのポップアップ
        /// </summary>
        private Popup workshopPopup;

        /// <summary>
        /// 現在の行の高さ
        /// </summary>
        private double currentRowHeight;

        /// <summary>
        /// 現在のオフセット
        /// </summary>
        private double currentOffset;

        /// <summary>
        /// ドラッグ選択中の日付リスト
        /// </summary>
        private List<CalendarGroupDayViewModel> draggingDayList = new List<CalendarGroupDayViewModel>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// CalendarGroupListBoxGroupViewerクラスの新しいインスタンスを初期化します。
        /// </summary>
        public CalendarGroupListBoxGroupViewer()
            : base()
        {
            // グループビュー表示系
            CommandBinding commandBinding = new CommandBinding();
            // OnPreviewKeyDown reads CommandBindings[0].Command to raise the SelectAll and Open
            // gestures, so this binding must be the first entry in the collection. OnUnloaded
            // clears the collection and OnLoaded adds the binding again when it is empty.
            commandBinding.Command = Main.CommandManager.RelayCommand;
            CommandBindings.Add(commandBinding);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 現在のスクロール位置グループのインデックスを取得/設定します。
        /// </summary>
        /// <remarks>
        /// 依存プロパティ
        /// </remarks>
        public int CurrentGroupIndex
        {
            get
            {
                // Int32.MinValue is the default and means that no group is recorded.
                // FixedScrollVerticalOffset ignores any negative index, so the panel only jumps
                // after UpdateCurrentItem has stored a real container index.
                return (int)GetValue(CurrentGroupIndexProperty);
            }
            set
            {
                SetValue(CurrentGroupIndexProperty, value);
            }
        }

        #endregion

        #region コマンド

        /// <summary>
        /// 内部に保持している情報を初期化する場合にキックするコマンド
        /// </summary>
        public ICommand ResetInternalValueCommand
        {
            // Assigned a DelegateCommand wrapping ResetInternalValue in OnLoaded and set back to
            // null in OnUnloaded, so a bound caller gets null outside that window.
            get { return (ICommand)GetValue(ResetInternalValueCommandProperty); }
            set { SetValue(ResetInternalValueCommandProperty, value); }
        }

        /// <summary>
        /// デフォルトのIBaseUnit ResetInternalValueCommandにアクセスします．
        /// </summary>
        public void ResetInternalValue()
        {
            // Without a CalendarViewPanel there is no jump state to reset, so this returns and
            // leaves the current group index as it is.
            CalendarViewPanel panel = ListBoxGroupViewerItemsPanel as CalendarViewPanel;
            if (panel == null)
            {
                return;
            }

            // Resetting the index to the sentinel turns off the restore step in
            // FixedScrollVerticalOffset until the next scroll event records a group. Zeroing the
            // offset and old row height keeps a later jump from reusing pixel values that belong
            // to the previous layout.
            CurrentGroupIndex = Int32.MinValue;
            panel.JumpOffset = 0;
            panel.OldRowHeight = 0;
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// コントロールがアタッチされたときに
        /// 初期化処理を実行します．
        /// </summary>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Every handler in this class wraps its body the same way: a VAException is rethrown
            // unchanged, an OutOfMemoryException becomes a VAOutOfMemoryException, and any other
            // exception becomes a VAUnknownException that keeps the original as its inner
            // exception.
            try
            {
                // 親クラスの呼び出し
                base.OnLoaded(sender, e);

                // ScrollViewerの変更イベント登録
                // ウィンドウのサイズ変更を行うと親のScrollViewerのScrollChangedイベントが発火に飛んでくるのでそれを拾う
                CalendarViewPanel panel = ListBoxGroupViewerItemsPanel as CalendarViewPanel;
                if (panel != null)
                {
                    // The panel calls this delegate when it remeasures, for example after a window
                    // resize. FixedScrollVerticalOffset then hands it the group index and offset
                    // that were last recorded, so the view stays on the same month.
                    panel.UpdateScrollInfoHackCB = new CommonListBoxGroupViewPanel.FixedScrollVerticalOffset(FixedScrollVerticalOffset);
                }

                if (ScrollViewer != null)
                {
                    // Each scroll change recomputes which month sits at the top of the viewport,
                    // and that value is what the remeasure callback above reads back.
                    ScrollViewer.ScrollChanged += OnScrollChanged;
                }

                // The action button popup does not belong to this viewer's visual tree. It is
                // found through the enclosing CalendarGroupView by the element name, and a missing
                // view, control or popup just skips this hookup.
                CalendarGroupView calendarGroupView = ElementTreeUtilities.FindAncestor<CalendarGroupView>(this);
                if (calendarGroupView != null)
                {
                    // ActionButtonControlを指定したいのでFindNameで見つける
                    ContentControl actionButtonCtrl = calendarGroupView.FindName("ActionButtonControl") as ContentControl;
                    if (actionButtonCtrl != null)
                    {
                        // WorkshopPopupのPreviewMouseDownを拾いたいのでイベント登録
                        workshopPopup = ElementTreeUtilities.FindVisualChild<Popup>(actionButtonCtrl);
                        if (workshopPopup != null)
                        {
                            // Mouse downs inside the popup are routed into this viewer's own
                            // OnPreviewMouseDown. That handler sees the Popup as the sender and
                            // switches to hit-testing by position.
                            workshopPopup.PreviewMouseDown += OnPreviewMouseDown;
                        }
                    }
                }

                // OnUnloaded empties CommandBindings, so a control that is loaded again would
                // otherwise lack the binding that OnPreviewKeyDown reads by index 0.
                if (CommandBindings.Count == 0)
                {
                    CommandBindings.Add(new CommandBinding(Main.CommandManager.RelayCommand));
                }

                // CommandBindingに追加するコマンドの定義
                // 全て選択
                SelectAllItemsCommand = new DelegateCommand(ExecuteSelectAllItemsCommand);

                // キーボードフォーカスが移動した場合にフォーカスがあたったアイテムまで移動
                JumpTargetItemCommand = new DelegateCommand<object>(JumpTargetItem);

                // キーボードフォーカスを指定のコントロールにあてる
                SetKeyboardFocusCommand = new DelegateCommand(SetKeyboardFocus);

                // ビューを初期化する
                ResetInternalValueCommand = new DelegateCommand(ResetInternalValue);               
            }
            catch (VAException)
            {
                // VAExceptionはログ出力済み
                throw;
            }
            catch (OutOfMemoryException oomEx)
            {
                throw new VAOutOfMemoryException(oomEx.Message, oomEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// UnLoad時の処理
        /// </summary>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Teardown runs in this order: drop the command properties, detach the popup, scroll
            // and panel callbacks, clear the bindings, call the base, and then clear DataContext
            // so the view model is no longer bound.
            try
            {
                // 各種コマンドの解放
                SelectAllItemsCommand = null;
                JumpTargetItemCommand = null;
                SetKeyboardFocusCommand = null;
                ResetInternalValueCommand = null;
                
                if (workshopPopup != null)
                {
                    workshopPopup.PreviewMouseDown -= OnPreviewMouseDown;
                }

                if (ScrollViewer != null)
                {
                    ScrollViewer.ScrollChanged -= OnScrollChanged;                    
                }

                CalendarViewPanel panel = ListBoxGroupViewerItemsPanel as CalendarViewPanel;
                if (panel != null)
                {
                    panel.UpdateScrollInfoHackCB = null;
                }

                // 処理対象内のハンドラの解放
                if (CommandBindings != null)
                {
                    // After this point CommandBindings[0] would throw, which matters only if a key
                    // event arrives before the next OnLoaded adds the binding again.
                    CommandBindings.Clear();
                }

                // 基底クラス側
                base.OnUnloaded(sender, e);

                // このUserControl自身のBindingのクリア
                if (DataContext != null)
                {
                    // Clearing DataContext here means that
                    // GetViewModel<CalendarGroupViewModel>(this) returns null after unload, and
                    // the handlers already return early in that case.
                    DataContext = null;
                }
            }
            catch (VAException)
            {
                // VAExceptionはログ出力済み
                throw;
            }
            catch (OutOfMemoryException oomEx)
            {
                throw new VAOutOfMemoryException(oomEx.Message, oomEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// マウスダウン時に選択およびドラッグの準備を行う
        /// </summary>
        protected override void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Whatever path returns from the method, the finally block copies this flag to
            // e.Handled. Every branch that selects an item sets it to true so the base ListBox
            // does not also change the selection.
            bool handled = false;

            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // マウス情報の取得
                Point mousePosition = e.GetPosition(this);

                // Popupイベントによる処理判定
                // (ここでのポップアップはActionButtonItemのみに対応)
                var popup = sender as Popup;
                bool isPopup = (popup != null);
                // The popup is not under this viewer, so for a click from it the point is
                // hit-tested against the viewer. The click is ignored unless the pointer is
                // actually over a CommonListBoxGroupViewer at that position.
                if (isPopup && (popup.DataContext is ActionButtonItem))
                {
                    // マウス入力位置の要素がこのリストビューであること
                    var viewerAtPosition = GetElementFromPosition<CommonListBoxGroupViewer>(mousePosition);
                    if (viewerAtPosition == null)
                    {
                        return;
                    }
                }

                // 入力位置からUIを取得する

                ListBoxItem targetItem = null;
                DependencyObject originalTarget = null;
                // For popup clicks OriginalSource belongs to the popup's tree, so the ListBoxItem
                // is found by position. For ordinary clicks it is the nearest ListBoxItem ancestor
                // of the element that was hit.
                if (isPopup)
                {
                    // ポップアップの場合はマウス位置から取得
                    targetItem = GetElementFromPosition<ListBoxItem>(mousePosition);
                }
                else
                {
                    // MouseDown発生要素をTreeから取得
                    originalTarget = e.OriginalSource as DependencyObject;
                    targetItem = ElementTreeUtilities.FindAncestor<ListBoxItem>(originalTarget);
                }

                // 一度カレンダー上をクリックしたあとのクリックイベントでフォーカスアイテムが外れないようにする
                if (!IsTypeOf<EventLabelViewModel>(targetItem))
                {
                    // A click outside both event labels and day cells returns early while the
                    // selected event label is being edited. This keeps focus and selection on the
                    // label during the edit.
                    if (!IsTypeOf<CalendarGroupDayViewModel>(targetItem))
                    {
                        if (SelectedItem != null)
                        {
                            EventLabelViewModel item = SelectedItem as EventLabelViewModel;
                            if (item != null && item.IsEditing)
                            {
                                return;
                            }
                        }
                    }
                }

                // IsViewerMouseDownをtrueに
                CalendarGroupViewModel calendarGroupViewModel = GetViewModel<CalendarGroupViewModel>(this);
                if (calendarGroupViewModel != null)
                {
                    // This marks a press inside the viewer. OnPreviewMouseUp clears it, and so
                    // does a completed image drag in OnPreviewMouseMove.
                    calendarGroupViewModel.IsViewerMouseDown = true;
                }

                // The viewer takes focus before the menu, double-click and button filters, so even
                // an ignored click moves keyboard focus here.
                this.Focus();

                if (e.Source is Menu)
                {
                    return;
                }

                // A double click is not handled by this method. It returns without marking the
                // event handled, so other handlers can still act on it.
                if (e.ClickCount > 1)
                {
                    calendarGroupViewModel.IsViewerMouseDown = false;
                    return;
                }

                // A middle-button or X-button press reaches this line with neither main button
                // down and is ignored after focus has been taken.
                if (e.LeftButton != MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed)
                {
                    return;
                }

                // スクロールバーは処理対象外
                ScrollBar scrollBar = null;
                if (isPopup)
                {
                    // ポップアップの場合はマウス位置から取得
                    scrollBar = GetElementFromPosition<ScrollBar>(mousePosition);
                }
                else
                {
                    scrollBar = ElementTreeUtilities.FindAncestor<ScrollBar>(originalTarget);
                }

                // Clicks on the scroll bar do not change the selection or start any drag or rubber
                // band.
                if (scrollBar != null)
                {
                    return;
                }

                ListBoxItemViewModel targetItemViewModel = GetViewModel<ListBoxItemViewModel>(targetItem);
                // Pressing an event label always makes it the drag target. Whether a resize
                // actually starts is decided later in OnPreviewMouseMove from the label's
                // IsDragging flag.
                if (IsTypeOf<EventLabelViewModel>(targetItemViewModel))
                {
                    dragTargetItem = targetItemViewModel;
                }
                else if (IsTypeOf<CalendarGroupDayViewModel>(targetItemViewModel))
                {
                    // MouseDown発生要素からFrameworkElementを取得する
                    object item = e.OriginalSource;
                    // This walks up Grid ancestors until one named RepresentativeImage is found or
                    // no Grid is left. Only the first step of a popup click uses a position
                    // hit-test; the later steps climb from the previous grid's Parent.
                    int i = 1;
                    while (true)
                    {
                        Grid grid = null;
                        if (isPopup && i == 1)
                        {
                            // ポップアップの場合はマウス位置から取得
                            grid = GetElementFromPosition<Grid>(mousePosition);
                        }
                        else
                        {
                            grid = ElementTreeUtilities.FindAncestor<Grid>(item as DependencyObject);
                        }

                        if (grid == null)
                        {
                            item = null;
                            break;
                        }

                        // Only a press inside the RepresentativeImage grid of a day cell can start
                        // a file drag. A press elsewhere in the cell leaves dragTargetItem empty,
                        // so it begins a rubber-band selection instead.
                        if (grid.Name == "RepresentativeImage")
                        {
                            item = grid;
                            break;
                        }

                        item = grid.Parent;
                        i++;
                    }

                    if (item != null)
                    {
                        // マウスのDown時の座標と、マウスMove時の座標をもとに、ドラッグかどうか見分ける
                        Image image = null;

                        // MouseDown発生要素でとられたItemが画像の場合を対象
                        if (isPopup)
                        {
                            // ポップアップの場合はマウス位置から取得
                            image = GetElementFromPosition<Image>(mousePosition);
                        }
                        else
                        {
                            image = ElementTreeUtilities.FindAncestor<Image>(originalTarget);
                        }

                        // The press position, the element under it, and the Image are stored
                        // together. OnPreviewMouseMove needs all three to measure the drag
                        // threshold and to detect a recycled container.
                        if (image != null)
                        {
                            this.lastMouseDownPosition = mousePosition;
                            this.lastMouseDownItem = ControlUtilities.GetFrameworkElementFromPoint(this, this.lastMouseDownPosition.Value);

                            this.primaryDraggedItem = image;
                            dragTargetItem = targetItemViewModel;
                        }
                    }
                }
                else if (!isEventLabelDragger)
                {
                    // The drag target is kept while an event label resize is in progress, so a
                    // stray press cannot end the resize in the middle.
                    dragTargetItem = null;
                }

                // ドラッグ開始位置記録用UIになければ、ドラッグ開始位置を記録する
                if (dragTargetItem == null && e.LeftButton == MouseButtonState.Pressed && !IsBeginDraggingSelection)
                {
                    // A rubber band starts only with the left button, with no drag target, and
                    // with no band already active. The start point, the base class's dragging
                    // flag, and the start cell from SetDraggingStartInfo are recorded together.
                    SetStartPosition(ScrollContentPresenter, mousePosition);
                    BeginDraggingSelection();

                    // マーカー選択動作の情報保存
                    this.SetDraggingStartInfo(e);
                }

                if (IsTypeOf<EventLabelViewModel>(targetItem))
                {
                    // targetItemがEventLabelViewModelの場合
                    if (e.RightButton != MouseButtonState.Pressed || ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) || (Keyboard.Modifiers & ModifierKeys.Control) == 0)
                    {
                        // A right click with Ctrl held and Shift not held leaves the selection as
                        // it is. Every other button and modifier combination selects the label.
                        DoSelectEventLabel(targetItem);
                    }

                    handled = true;
                }
                else if (IsTypeOf<CalendarGroupDayViewModel>(targetItem))
                {
                    // targetItemがCalendarGroupDayViewModelの場合
                    CalendarGroupDayViewModel dayViewModel = GetViewModel<CalendarGroupDayViewModel>(targetItem);

                    // 日付グループ選択
                    if ((!dayViewModel.IsSelected || ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) || e.RightButton == MouseButtonState.Pressed))
                    {
                        // An unselected day is selected at once, and so is any day under Shift or
                        // with the right button. A left click on an already selected day is only
                        // focused, so that the current multi-selection survives long enough to be
                        // dragged.
                        DoSelectDayCell(targetItem, Keyboard.Modifiers, e);
                    }
                    else
                    {
                        // ドラッグ開始する可能性もあるので、Focusだけあわせておく
                        this.selectTargetDayItem = targetItem;
                        // The deferred selection in selectTargetDayItem is applied either when the
                        // pointer moves on without a file drag, in the final branch of
                        // OnPreviewMouseMove, or on mouse up when no rubber-band end cell was
                        // recorded.
                        this.SetFocus(dayViewModel);
                    }

                    handled = true;
                }
                else
                {
                    // targetItemが日付グループではない場合
                    // もし、Markerが選ばれていたらなにもしない(はじめMarkerが選ばれてないと消えていた)
                    EventLabelViewModel eventLabelViewModel = SelectedItem as EventLabelViewModel;
                    // With no event label selected, a click on empty space clears the day
                    // selection. The only exception is when both buttons are held, which fails the
                    // condition below.
                    if (eventLabelViewModel == null)
                    {
                        // なにも選択されていない
                        if (e.LeftButton != MouseButtonState.Pressed || e.RightButton != MouseButtonState.Pressed)
                        {
                            // ClearSelection only sets IsSelected to false on each selected view
                            // model, so focus flags and the multi-select anchor stay as they were.
                            ClearSelection();
                        }
                    }
                    else
                    {
                        // 何か選択されているとき
                        IsBeginDraggingSelection = false;
                    }

                    handled = true;
                }
            }
            catch (VAException)
            {
                // VAExceptionはログ出力済み
                throw;
            }
            catch (OutOfMemoryException oomEx)
            {
                throw new VAOutOfMemoryException(oomEx.Message, oomEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                if (e != null)
                {
                    // A null e throws before handled can change, and this guard keeps the finally
                    // block itself from failing in that case.
                    e.Handled = handled;
                }
            }
        }

        /// <summary>
        /// MouseMove
        /// </summary>
        protected override void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            bool handled = false;

            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // MouseDownされていない
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    // Every branch below needs the left button held. Right-button moves do nothing
                    // here, and the deferred day selection stays pending until mouse up.
                    return;
                }

                // The label view model raises IsDragging when one of its resize handles is
                // pressed. The first move after that captures the mouse to the presenter, shows
                // the horizontal resize cursor, and pauses background registering.
                // OnPreviewMouseUp undoes all three.
                if (IsTypeOf<EventLabelViewModel>(this.dragTargetItem))
                {
                    EventLabelViewModel dragTargetEvLbl = this.dragTargetItem as EventLabelViewModel;
                    if (!isEventLabelDragger)
                    {
                        if (dragTargetEvLbl.IsDragging)
                        {
                            // フラグの設定
                            this.isEventLabelDragger = true;

                            // マウスキャプチャー
                            Mouse.Capture(ScrollContentPresenter);
                            this.Cursor = Cursors.SizeWE;

                            // DB登録用スレッド停止
                            CasperHelper.StopBackgroundRegistering();
                        }
                    }

                    // The left and right handles are checked independently. The left handle moves
                    // StartDate and the right handle moves EndDate to the day under the pointer.
                    if (dragTargetEvLbl.LeftDragging)
                    {
                        // 左ドラッガーでドラッグ
                        DoDraggingEventLabel_LeftDragger(dragTargetEvLbl, e);
                    }

                    if (dragTargetEvLbl.RightDragging)
                    {
                        // 右ドラッガーでドラッグ
                        DoDraggingEventLabel_RightDragger(dragTargetEvLbl, e);
                    }
                }
                else if (IsTypeOf<CalendarGroupDayViewModel>(this.dragTargetItem) && lastMouseDownPosition.HasValue && this.primaryDraggedItem != null)
                {
                    // MouseDownからマウスの移動量がドラッグしきい値に当たるかチェック
                    Point position = e.GetPosition(this);
                    // Example: with the system minimum drag distances at 4, a move of 3 pixels
                    // right and 2 down fails both comparisons and returns, while a move of 5
                    // pixels right starts the drag.
                    double xDiff = Math.Abs(position.X - lastMouseDownPosition.Value.X);
                    double yDiff = Math.Abs(position.Y - lastMouseDownPosition.Value.Y);

                    // どちらかがドラッグしてる動作でなければ終える
                    if (xDiff < SystemParameters.MinimumHorizontalDragDistance &&
                        yDiff < SystemParameters.MinimumVerticalDragDistance)
                    {
                        return;
                    }

                    // UIを持ってくる
                    FrameworkElement elementForDragOperation = ControlUtilities.GetFrameworkElementFromPoint(this, position);

                    // When the element that was pressed is the image itself, a virtualizing panel
                    // may have reused it for other data. The drag is dropped unless the element
                    // now under the pointer is still that same image with a DataContext.
                    if (this.primaryDraggedItem == this.lastMouseDownItem)
                    {
                        // 削除される可能性のあるUI(==リストビューで再利用されるUI)でMouseMoveが発火している場合で、
                        // マウス位置のUIが違うUIになっていたらmouseのDown時の座標を削除する(一応そのUIのDataContext=ViewModelがかわっていないかチェックして決める)
                        if (elementForDragOperation == null || elementForDragOperation.DataContext == null || elementForDragOperation != this.primaryDraggedItem)
                        {
                            this.lastMouseDownPosition = null;
                            this.lastMouseDownItem = null;
                            this.primaryDraggedItem = null;

                            return;
                        }
                    }
                    else
                    {
                        // リストビューで再利用されないUI(==TabItem等)でMouseMoveが発火している場合で、基になったmouseDown座標の絶対座標とInputTargetの座標は異なるので
                        // 再利用されてないUIはprimaryDraggedItemを対象とする
                        elementForDragOperation = this.primaryDraggedItem;
                    }

                    // ドラッグ情報取得
                    bool isSelected = false;
                    // A file drag only starts when the day under the pressed image is part of
                    // SelectedItems. Pressing an unselected day's image and moving therefore does
                    // nothing here.
                    foreach (var item in SelectedItems)
                    {
                        var viewModel = item as ListBoxItemViewModel;
                        if (viewModel != null && viewModel == elementForDragOperation.DataContext)
                        {
                            isSelected = true;
                            break;
                        }
                    }

                    if (!isSelected)
                    {
                        return;
                    }

                    // The data object carries the selection, the pressed day's view model and the
                    // cursor screen position. The add-on and view names identify this view as the
                    // drag source to drop targets.
                    IDataObject data = CreateDragDropParameter(SelectedItems, elementForDragOperation.DataContext, CursorInfoHelper.GetCursorPosition());
                    data.SetData(CommonDefine.DragSourceDataAddOnName, "Calendar");
                    data.SetData(CommonDefine.DragSourceDataViewName, CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand);

                    // drag前操作
                    if (!DelegateCommand.RaiseCanExecuteCommand(PreviewDragCommand, data))
                    {
                        return;
                    }

                    // PreviewDragCommand can veto the drag through CanExecute. When it allows the
                    // drag, it runs before any file list is built.
                    DelegateCommand.RaiseExecuteCommand(PreviewDragCommand, data);

                    // ファイルリストの追加
                    List<string> filePathList = new List<string>();
                    foreach (object item in SelectedItems)
                    {
                        CalendarGroupDayViewModel dayViewModel = item as CalendarGroupDayViewModel;
                        if (dayViewModel != null)
                        {
                            // Each selected day contributes the FilePath of every image it holds.
                            // Non-day items in SelectedItems add nothing, so the list can be
                            // empty.
                            foreach (ImageData imageData in dayViewModel.Model.DayImageDataList)
                            {
                                filePathList.Add(imageData.FilePath);
                            }
                        }
                    }

                    // レイアウト用に設定
                    data.SetData(System.Windows.DataFormats.FileDrop, filePathList.ToArray());

                    // パラメータ設定
                    var dic = new Dictionary<string, object>();
                    // The file list is passed twice: as a standard FileDrop entry in the data
                    // object, and as the path-list parameter of the global-menu drag.
                    dic.Add(CommonDefine.DragSourceDataParamPathList, filePathList);

                    // 以下はグローバルメニュー
                    IDataObject parameter = DragDropEx.CreateGlobalMenuParameter("Calendar", "CalendarView", DragDropEffects.Copy, DragDropEffects.Copy, dic);

                    // イベントログステートメント管理用スレッド停止
                    try
                    {
                        // DoDragDropGlobalMenu is called as a blocking drag. Background
                        // registering is paused for its duration, and the finally block restarts
                        // it even if the drag throws.
                        CasperHelper.StopBackgroundRegistering();

                        // DragDrop開始
                        DragDropEx.DoDragDropGlobalMenu(CalendarAddOnMain.IBaseUnitController, this, parameter);
                    }
                    finally
                    {
                        // イベントログステートメント管理用スレッド開始
                        CasperHelper.StartBackgroundRegistering();
                    }

                    // drag後操作
                    if (!DelegateCommand.RaiseCanExecuteCommand(AfterDragCommand, data))
                    {
                        return;
                    }

                    // AfterDragCommand can also be raised from OnQueryContinueDrag when the drag
                    // ends, because that handler builds its own data object for each query.
                    DelegateCommand.RaiseExecuteCommand(AfterDragCommand, data);

                    // ドラッグ情報のクリア
                    this.dragTargetItem = null;
                    // Clearing the press state means that further moves with the button still held
                    // neither restart a drag nor turn into a rubber band from this stale point.
                    this.lastMouseDownPosition = null;
                    this.lastMouseDownItem = null;
                    this.primaryDraggedItem = null;

                    // IsViewerMouseDownをfalseに
                    CalendarGroupViewModel calendarGroupViewModel = GetViewModel<CalendarGroupViewModel>(this);
                    if (calendarGroupViewModel != null)
                    {
                        calendarGroupViewModel.IsViewerMouseDown = false;
                    }
                }
                else
                {
                    // selectTargetDayを保持後、keyboardのmodifiersで動作が変わるので
                    // ここでケアしている
                    if (this.selectTargetDayItem != null)
                    {
                        // A pending click on an already selected day becomes a real selection once
                        // the pointer moves without a file drag, using the modifiers held at this
                        // moment.
                        DoSelectDayCell(this.selectTargetDayItem, Keyboard.Modifiers, null);
                        this.selectTargetDayItem = null;
                    }

                    // 日付グループ
                    // ドラッグによる複数選択を行う。
                    DoDraggingDaySelection(e);
                }
            }
            catch (VAException)
            {
                // VAExceptionはログ出力済み
                throw;
            }
            catch (OutOfMemoryException oomEx)
            {
                throw new VAOutOfMemoryException(oomEx.Message, oomEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                if (e != null)
                {
                    e.Handled = handled;
                }
            }
        }

        /// <summary>
        /// Drag終了時の処理を記載
        /// </summary>
        protected override void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            try
            {
                // 引数チェック
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // ドラッグの送信元
                FrameworkElement dragSource = e.Source as FrameworkElement;
                if (dragSource == null)
                {
                    return;
                }

                // Drag対象は日付グループのみ
                if (!IsTypeOf<CalendarGroupDayViewModel>(this.dragTargetItem))
                {
                    return;
                }

                // Drag中の場合
                // ※ユーザー操作により、カーソル位置が変更しているので取得しなおす。
                IDataObject data = CreateDragDropParameter(SelectedItems, null, CursorInfoHelper.GetCursorPosition());
                // This runs for each drag query while a day drag is active. The cursor position is
                // read again on every call. Continue raises DraggingCommand; Drop or Cancel raises
                // AfterDragCommand. Each call is gated by its command's CanExecute.
                if (e.Action == DragAction.Continue)
                {
                    if (!DelegateCommand.RaiseCanExecuteCommand(DraggingCommand, data))
                    {
                        return;
                    }

                    DelegateCommand.RaiseExecuteCommand(DraggingCommand, data);
                }
                else
                {
                    // Drag終了時の場合
                    if (!DelegateCommand.RaiseCanExecuteCommand(AfterDragCommand, data))
                    {
                        return;
                    }

                    DelegateCommand.RaiseExecuteCommand(AfterDragCommand, data);
                }
            }
            catch (VAException)
            {
                // VAExceptionはログ出力済み
                throw;
            }
            catch (OutOfMemoryException oomEx)
            {
                throw new VAOutOfMemoryException(oomEx.Message, oomEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// マウスアップ
        /// </summary>
        protected override void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            bool handled = false;

            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // IsViewerMouseDownをfalseに
                // ※MouseDownでIsViewerMouseDownをtrueにしているので
                //   その反対をやる
                CalendarGroupViewModel calendarGroupViewModel = GetViewModel<CalendarGroupViewModel>(this);
                if (calendarGroupViewModel != null)
                {
                    // This is reset before any other step, so the flag set on mouse down is
                    // cleared even when a later step returns early.
                    calendarGroupViewModel.IsViewerMouseDown = false;
                }

                // Finishing a resize asks the calendar view model to apply the new dates, but only
                // when the label still reports IsDragging. Both handle flags are then cleared,
                // capture is released, and background registering resumes.
                if (isEventLabelDragger)
                {
                    // マウスキャプチャーの破棄
                    this.Cursor = Cursors.Arrow;
                    if (this.dragTargetItem != null)
                    {
                        EventLabelViewModel dragTargetEvLbl = this.dragTargetItem as EventLabelViewModel;
                        if (dragTargetEvLbl.IsDragging)
                        {
                            // イベントDB反映処理
                            if (calendarGroupViewModel != null)
                            {
                                calendarGroupViewModel.DoDropEventLabel();
                            }

                            // ドラッガー解除
                            dragTargetEvLbl.LeftDragging = false;
                            dragTargetEvLbl.RightDragging = false;
                        }
                    }

                    // Capture is released even when the label is no longer dragging, because the
                    // capture was taken in OnPreviewMouseMove independently of that flag.
                    Mouse.Capture(null);

                    // DBへの登録を再開
                    CasperHelper.StartBackgroundRegistering();
                    isEventLabelDragger = false;
                }
                else if (this.selectTargetDayItem != null && this.draggingEndMonth == null)
                {
                    // 選択がシングルの場合、OnPreviewMouseMove側でイベントが捨てられているので
                    // ここで振ってあげる
                    DoSelectDayCell(this.selectTargetDayItem, Keyboard.Modifiers, null);
                }

                // Whatever the outcome, the drag target and the deferred day are cleared so the
                // next press starts from a clean state.
                this.dragTargetItem = null;
                this.selectTargetDayItem = null;

                // ドラッグ選択をしていなければ以降する必要なし
                if (!IsBeginDraggingSelection)
                {
                    // With no rubber band active there is nothing more to undo. The base flag
                    // IsBeginDraggingSelection is set by BeginDraggingSelection on mouse down.
                    return;
                }

                // マウスキャプチャー解除および選択情報アドーナー非表示
                var selectionAdorner = GetSelectionAdorner(ScrollContentPresenter);
                if (selectionAdorner == null)
                {
                    return;
                }

                // Capture belongs to the rubber band only after the move threshold was passed in
                // DoDraggingDaySelection, so it is released only when IsSelecting is true.
                if (selectionAdorner.IsSelecting)
                {
                    selectionAdorner.IsSelecting = false;
                    Mouse.Capture(null);
                }

                IsBeginDraggingSelection = false;

                // The start and end cells are reset so that SetDraggingEndInfo treats the first
                // cell of the next drag as a change. The day buffer is emptied as well.
                this.draggingStartMonth = null;
                this.draggingStartRow = 0;
                this.draggingStartCol = 0;
                this.draggingEndMonth = null;
                this.draggingEndRow = 0;
                this.draggingEndCol = 0;

                // ドラッグバッファのクリア
                this.draggingDayList.Clear();
            }
            catch (VAException)
            {
                // VAExceptionはログ出力済み
                throw;
            }
            catch (OutOfMemoryException oomEx)
            {
                throw new VAOutOfMemoryException(oomEx.Message, oomEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                if (e != null)
                {
                    e.Handled = handled;
                }
            }
        }

        /// <summary>
        /// KeyDown時の動作
        /// </summary>
        protected override void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool handled = false;

            try
            {
                // e=nullの場合は例外処理
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // 範囲選択・アイテム移動中が空の場合KeyDownイベントが発生しないようにする
                if (IsBeginDraggingSelection)
                {
                    // While a rubber band is active, every key is swallowed without any action,
                    // which stops arrows or Ctrl+A from changing the selection in the middle of a
                    // drag.
                    handled = true;
                    return;
                }

                // キー押し時のモディファイヤー
                // falseの場合、orginalKeyDown動作へ
                // trueの場合、original動作はしない
                //       ...Up:    上下左右のキー押下
                //       ..."A"+Ctrlの場合:全て選択

                ModifierKeys pushedModifiers = Keyboard.Modifiers;
                // Space, arrows, Enter, PageUp/PageDown, Home/End and Ctrl+A are marked handled
                // even when the switch below does nothing for them, so the base ListBox's own key
                // handling is suppressed for those keys.
                handled = IsKeyHandled(e.Key, pushedModifiers);

                // Index 0 is the RelayCommand binding from the constructor or OnLoaded. Ctrl+A and
                // Enter are forwarded through it as the SelectAll and Open gestures.
                ICommand selectAllCommand = CommandBindings[0].Command;

                switch (e.Key)
                {
                    // 上下左右
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        // Arrows only move when a day is selected. The next date is found from the
                        // selected day, its container is looked up, and DoSelectDayCell runs with
                        // isKeyDown set so that Ctrl keeps the selection.
                        if (IsTypeOf<CalendarGroupDayViewModel>(SelectedItem))
                        {
                            // PreviewKey動作からの選択
                            // Focusが移動に合わせて動くようDateTimeを渡して選択をしてもらう
                            ListBoxItem nextTargetItem = FindListBoxItem(this.NextSelectDate(e.Key));
                            DoSelectDayCell(nextTargetItem, pushedModifiers, null, true);
                        }

                        break;

                    // CtrlやShiftが押されてなかったら何もしない
                    case Key.A:
                        if (!IsTypeOf<EventLabelViewModel>(SelectedItem))
                        {
                            // Ctrl+A does nothing while an event label is selected, and the
                            // command decides through CanExecute whether to run.
                            if (((int)pushedModifiers & (int)ModifierKeys.Control) > 0)
                            {
                                if (selectAllCommand.CanExecute(Common.Constants.MyGestures.SelectAll))
                                {
                                    selectAllCommand.Execute(Common.Constants.MyGestures.SelectAll);
                                }
                            }
                        }

                        break;

                    // 詳細画面へ遷移
                    case Key.Return:
                        // Enter opens the selected day or event label. With nothing selected or
                        // another item type, the key is still marked handled but does nothing.
                        if (IsTypeOf<CalendarGroupDayViewModel>(SelectedItem) || IsTypeOf<EventLabelViewModel>(SelectedItem))
                        {
                            if (selectAllCommand.CanExecute(Common.Constants.MyGestures.Open))
                            {
                                selectAllCommand.Execute(Common.Constants.MyGestures.Open);
                            }
                        }

                        break;

                    // スクロールをキーによって動かす
                    case Key.Prior:
                    case Key.Next:
                    case Key.End:
                    case Key.Home:
                        // MoveScrollWithKey receives only the four navigation keys. Home and End
                        // do nothing while an event label is being edited, and PageUp and PageDown
                        // end the edit first.
                        MoveScrollWithKey(e.Key);
                        break;

                    default:
                        break;
                }
            }
            catch (VAException)
            {
                // VAExceptionはログ出力済み
                throw;
            }
            catch (OutOfMemoryException oomEx)
            {
                throw new VAOutOfMemoryException(oomEx.Message, oomEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                if (e != null)
                {
                    e.Handled = handled;
                }
            }
        }

        /// <summary>
        /// ジャンプが終了したときに呼ばれるイベント
        /// </summary>
        /// <param name="jumpTargetViewModel">ジャンプしたターゲットのViewModel</param>
        protected override void OnJumpEnded(object jumpTargetViewModel)
        {
            try
            {
                // The DispDate update and the focus changes are made only when this viewer's
                // DataContext is the calendar view model and the jump target is a month.
                CalendarGroupViewModel calendarGroupViewModel = base.DataContext as CalendarGroupViewModel;
                if (calendarGroupViewModel == null)
                {
                    return;
                }

                // 選択しているアイテムに対してメッセージを送る
                CalendarGroupMonthViewModel monthViewModel = jumpTargetViewModel as CalendarGroupMonthViewModel;
                if (monthViewModel == null)
                {
                    return;
                }

                // カレンダー表示月の更新
                calendarGroupViewModel.DispDate = monthViewModel.Month;

                // カレンダー系表示設定
                if (calendarGroupViewModel.DefaultFocusDay != null)
                {
                    // A pending DefaultFocusDay takes priority. The matching real day in the month
                    // is given keyboard focus and becomes the single selection, and dummy cells
                    // are skipped.
                    foreach (var item in monthViewModel.ThumbnailViewItemViewModels)
                    {
                        CalendarGroupDayViewModel dayViewModel = item as CalendarGroupDayViewModel;
                        if (dayViewModel != null && dayViewModel.IsDummyData != true)
                        {
                            if (DateTime.Compare(dayViewModel.Day, calendarGroupViewModel.DefaultFocusDay.Value) == 0)
                            {
                                Keyboard.Focus(this);
                                SetFocus(dayViewModel);
                                ChangeSelection(dayViewModel, false);
                                break;
                            }
                        }
                    }

                    // DefaultFocusDay is cleared even when no day in this month matched, so one
                    // request is used by one jump only.
                    calendarGroupViewModel.DefaultFocusDay = null;
                }
                else
                {
                    // This flag is set by FixedScrollVerticalOffset when a remeasure restores the
                    // scroll position. The restore then ends without moving the selection, and the
                    // flag is cleared so the next real jump focuses normally.
                    if (this.isSkipFocus == true)
                    {
                        this.isSkipFocus = false;
                        return;
                    }

                    // Without a requested day, the first real day of the month becomes the focused
                    // single selection.
                    foreach (var item in monthViewModel.ThumbnailViewItemViewModels)
                    {
                        CalendarGroupDayViewModel dayViewModel = item as CalendarGroupDayViewModel;
                        if (dayViewModel != null && dayViewModel.IsDummyData != true)
                        {
                            Keyboard.Focus(this);
                            SetFocus(dayViewModel);
                            ChangeSelection(dayViewModel, false);
                            break;
                        }
                    }
                }
            }
            catch (VAException)
            {
                // VAExceptionはログ出力済み
                throw;
            }
            catch (OutOfMemoryException oomEx)
            {
                throw new VAOutOfMemoryException(oomEx.Message, oomEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// パネルの再計測時に、現在のグループの位置へジャンプするよう設定する
        /// </summary>
        private void FixedScrollVerticalOffset(Size availableSize)
        {
            // This runs inside the panel's remeasure. With no recorded group (a negative index,
            // such as the Int32.MinValue sentinel) the panel keeps its own scroll position.
            CalendarViewPanel panel = ListBoxGroupViewerItemsPanel as CalendarViewPanel;
            if (CurrentGroupIndex < 0 || panel == null)
            {
                return;
            }

            panel.JumpIndex = CurrentGroupIndex;
            panel.JumpOffset = this.currentOffset;
            panel.OldRowHeight = this.currentRowHeight;
            // The jump triggered by this restore must not move focus to the first day of the
            // month, so OnJumpEnded is told to skip it once.
            this.isSkipFocus = true;
        }

        /// <summary>
        /// Records which month container sits at the top of the viewport and how far into its day
        /// rows the viewport top lies. The values are cleared first, so any early return leaves
        /// either the sentinel index or zero offsets.
        /// </summary>
        private void UpdateCurrentItem()
        {
            // 現在の情報の初期化
            CurrentGroupIndex = Int32.MinValue;
            this.currentRowHeight = 0;
            this.currentOffset = 0;

            CalendarViewPanel panel = ListBoxGroupViewerItemsPanel as CalendarViewPanel;
            if (panel == null)
            {
                return;
            }

            FrameworkElement fwElem = null;
            double currentItemY = 0;
            // For each child, TranslatePoint gives the presenter's origin in the child's
            // coordinates, so Y is how far the viewport top lies below that child's top edge.
            for (int i = 0; i < panel.Children.Count; i++)
            {
                FrameworkElement child = panel.Children[i] as FrameworkElement;

                // 式の位置がビューの最上部にあるかどうか調べる
                if (child != null)
                {
                    // 現在選ばれているアイテムをプロパティに
                    Point pnt = ScrollContentPresenter.TranslatePoint(new Point(0, 0), child);
                    // A negative Y means the child starts below the viewport top. The containers
                    // are checked in panel order, so the last non-negative one is the month shown
                    // at the top.
                    if (pnt.Y < 0)
                    {
                        // ビューの最上部を過ぎたときに終わる
                        break;
                    }

                    fwElem = child;
                    currentItemY = pnt.Y;
                }
            }

            // When no child qualified, fwElem stays null and this lookup is expected to yield a
            // negative index, which ends the method with the sentinel in place.
            int currentIndex = panel.IndexFromContainer(fwElem);

            // もしインデックスが取れなかったら終わる
            if (currentIndex < 0)
            {
                return;
            }

            CurrentGroupIndex = currentIndex;

            var monthViewModel = fwElem.DataContext as CalendarGroupMonthViewModel;

            // もしDataContextが取れなかったら終わる
            if (monthViewModel == null)
            {
                return;
            }

            // その月最終の位置からどの位置にいるのかを判定するための計算を行う
            currentItemY -= monthViewModel.HeaderHeight + monthViewModel.HeaderWeekHeight + monthViewModel.ThumbnailListBoxMargin.Top;

            // Example: with Y equal to 180, a header of 30, a week header of 20 and a top margin
            // of 10, the offset into the rows is 120. When the viewport top is still within the
            // headers, the result is negative and the index is kept but the offsets stay zero.
            if (currentItemY < 0)
            {
                return;
            }

            // 現在の行の高さと、月最終の位置から何ピクセル分の場所というオフセット情報を更新
            this.currentRowHeight = monthViewModel.DayCellWidth;
            // DayCellWidth is used as the row height, so the panel can rescale this pixel offset
            // if the cell size changes between layouts.
            this.currentOffset = currentItemY;
        }

        /// <summary>
        /// ScrollViewerのScrollChangedイベント
        /// </summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Every scroll, including one caused by a resize, refreshes the recorded top group
            // used by FixedScrollVerticalOffset.
            UpdateCurrentItem();
        }

        /// <summary>
        /// 左ドラッガーのドラッギング
        /// </summary>
        private void DoDraggingEventLabel_LeftDragger(EventLabelViewModel draggingLabel, MouseEventArgs mouse)
        {
            if (draggingLabel == null)
            {
                return;
            }

            // The month under the pointer is found in viewer coordinates, and then the pointer is
            // re-expressed relative to that month view so that row and column can be computed.
            CalendarGroupMonthView monthView = FindMonthView(mouse.GetPosition(this));
            if (monthView == null)
            {
                return;
            }

            CalendarGroupMonthViewModel viewModel = GetViewModel<CalendarGroupMonthViewModel>(monthView);
            if (viewModel == null)
            {
                return;
            }

            // マウスからドラッグ先の日付を割り出し
            Point mousePoint = mouse.GetPosition(monthView);
            // When the pointer lies over a header or outside the grid, no real day matches the row
            // and column, and the label is left unchanged.
            CalendarGroupDayViewModel currentTargetDay = FindDayViewModel(viewModel, mousePoint);
            if (currentTargetDay == null)
            {
                return;
            }

            // ターゲットにできるかどうかを判定し、イベントラベルモデルの開始日を変更
            if (draggingLabel.StartDate.CompareTo(currentTargetDay.Day) != 0 &&
                CanLeftDragEventLabel(draggingLabel, currentTargetDay.Day))
            {
                // StartDate is assigned only when it would change and the days it would newly
                // cover can hold the event.
                draggingLabel.StartDate = currentTargetDay.Day;
            }
        }

        /// <summary>
        /// 右ドラッガーのドラッギング
        /// </summary>
        private void DoDraggingEventLabel_RightDragger(EventLabelViewModel draggingLabel, MouseEventArgs mouse)
        {
            if (draggingLabel == null)
            {
                return;
            }

            CalendarGroupMonthView monthView = FindMonthView(mouse.GetPosition(this));
            if (monthView == null)
            {
                return;
            }

            CalendarGroupMonthViewModel viewModel = GetViewModel<CalendarGroupMonthViewModel>(monthView);
            if (viewModel == null)
            {
                return;
            }

            // マウス位置からドラッグ先の日付を求める
            CalendarGroupDayViewModel currentTargetDay = FindDayViewModel(viewModel, mouse.GetPosition(monthView));
            if (currentTargetDay == null)
            {
                return;
            }

            // 終了日を変更できる場合のみ変更する
            bool isChanged = draggingLabel.EndDate.CompareTo(currentTargetDay.Day) != 0;
            // The same rule as the left handle, applied to EndDate with the range check from
            // CanRightDragEventLabel.
            if (isChanged && CanRightDragEventLabel(draggingLabel, currentTargetDay.Day))
            {
                draggingLabel.EndDate = currentTargetDay.Day;
            }
        }

        /// <summary>
        /// マウスカーソルの位置から、カレンダーの月を取得
        /// </summary>
        private CalendarGroupMonthView FindMonthView(Point point)
        {
            CalendarGroupMonthView result = null;

            // GetPointToPanel yields the panel element under the point, and the month view is
            // searched inside it.
            FrameworkElement point2Panel = GetPointToPanel(point);
            if (point2Panel == null)
            {
                return result;
            }

            // 月カレンダーの取得
            result = ElementTreeUtilities.FindVisualChild<CalendarGroupMonthView>(point2Panel);
            if (result == null)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// イベントラベルドラッグでのラベル終了位置を日付のモデルにかえします
        /// </summary>
        private static CalendarGroupDayViewModel FindDayViewModel(CalendarGroupMonthViewModel monthViewModel, Point mousePosition)
        {
            // マウス位置から行と列を求める
            int row = FindCalendarRow(monthViewModel, mousePosition);
            int col = FindCalendarCol(monthViewModel, mousePosition);

            // 対象のモデルを取得
            CalendarGroupDayViewModel result = null;
            // The row and column are matched against the real days of this month only, so a dummy
            // filler cell never becomes a drag target.
            foreach (var item in monthViewModel.ThumbnailViewItemViewModels)
            {
                CalendarGroupDayViewModel dayViewModel = item as CalendarGroupDayViewModel;
                if (dayViewModel != null && dayViewModel.IsDummyData != true)
                {
                    // 対象のモデルを見つけ保存して、ループ終了
                    if (dayViewModel.Row == row && dayViewModel.Column == col)
                    {
                        result = dayViewModel;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 左ドラッガードロップ終了判定
        /// </summary>
        private bool CanLeftDragEventLabel(EventLabelViewModel draggingLabel, DateTime currentDay)
        {
            bool result = true;

            // 現在選択している位置がStartDate以降の場合はそこで終わり
            if (currentDay >= draggingLabel.StartDate)
            {
                // Moving the start later or leaving it in place needs no check and is always
                // allowed.
                return true;
            }

            // 過去であればループしDBからとったEventMasterに存在するなら判定
            for (DateTime check = currentDay; check < draggingLabel.StartDate; check = check.AddDays(1))
            {
                // DBに含んでいなかったらドラッグ判定
                bool containsDB = EventDBHelper.ContainsEventMaster(check, draggingLabel.EventID);
                // Example: with StartDate on the 10th and the pointer on the 7th, the 7th, 8th and
                // 9th are checked. A day already holding this event passes; any other day must
                // pass CanRegistEvent, and the first failure rejects the move.
                if (!containsDB)
                {
                    result = EventDBHelper.CanRegistEvent(check);
                    if (result == false)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 右ドラッガードロップ終了判定
        /// </summary>
        private bool CanRightDragEventLabel(EventLabelViewModel draggingLabel, DateTime currentDay)
        {
            bool result = true;

            // 現在選択している位置がEndDate以前の場合はそこで終わり
            if (currentDay <= draggingLabel.EndDate)
            {
                return true;
            }

            // 未来であればループしDBからとったEventMasterに存在するなら判定
            for (DateTime check = draggingLabel.EndDate.AddDays(1); check <= currentDay; check = check.AddDays(1))
            {
                // DBに含んでいなかったらドラッグ判定
                bool containsDB = EventDBHelper.ContainsEventMaster(check, draggingLabel.EventID);
                // Example: with EndDate on the 10th and the pointer on the 13th, the 11th, 12th
                // and 13th are checked. A target on or before the 10th returns true before this
                // loop.
                if (!containsDB)
                {
                    result = EventDBHelper.CanRegistEvent(check);
                    if (result == false)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// ドラッグ操作による日付グループの複数選択を行う
        /// </summary>
        private void DoDraggingDaySelection(MouseEventArgs mouse)
        {
            var selectionAdorner = GetSelectionAdorner(ScrollContentPresenter);
            if (selectionAdorner == null)
            {
                return;
            }

            if (IsBeginDraggingSelection)
            {
                // The start point and the scroll position at the start were stored on mouse down.
                // Together with the current scroll position they let the band follow content that
                // has scrolled since the press.
                Point startScrollBarPosition = GetStartScrollBarPosition(ScrollContentPresenter);
                Point currentScrollBarPositoin = GetScrollbarPosition();
                Point startPosition = GetStartPosition(ScrollContentPresenter);
                Point currentMousePosition = Mouse.GetPosition(ScrollContentPresenter);

                if (!selectionAdorner.IsSelecting)
                {
                    // マウスの移動距離がシステムのドラッグ開始距離を超えたら選択を開始する
                    if (Math.Abs(startPosition.X - currentMousePosition.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(startPosition.Y - currentMousePosition.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        // The band only becomes active after the pointer leaves the system drag
                        // box. At that point the mouse is captured to the presenter so that moves
                        // outside the viewport keep arriving, and the adorner is set Hidden.
                        selectionAdorner.IsSelecting = true;
                        Mouse.Capture(ScrollContentPresenter);
                        selectionAdorner.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    // スクロールバーの移動距離を開始位置に加算する
                    Vector scrollBarVector = Point.Subtract(startScrollBarPosition, currentScrollBarPositoin);

                    // 四角形の選択動作として
                    // マウスドラッグで選択した座標と、マウスが現在乗っている座標で表示（こちらは、マウスの絶対座標が必要）
                    selectionAdorner.StartPosition = Point.Add(startPosition, scrollBarVector);
                    // The start point is moved by the difference between the scroll position
                    // recorded at the start and the current one, so the band stays anchored to the
                    // cell where the press happened.
                    selectionAdorner.EndPosition = currentMousePosition;

                    // 表示範囲外ならスクロールする
                    var scrollInfo = ElementTreeUtilities.FindVisualChild<Panel>(ScrollContentPresenter) as IScrollInfo;

                    // A pointer past any viewport edge scrolls one line in that direction on each
                    // move, which lets a band extend into months that are not yet visible.
                    if (currentMousePosition.Y > scrollInfo.ViewportHeight)
                    {
                        scrollInfo.LineDown();
                    }
                    else if (currentMousePosition.Y < 0)
                    {
                        scrollInfo.LineUp();
                    }

                    if (currentMousePosition.X > scrollInfo.ViewportWidth)
                    {
                        scrollInfo.LineRight();
                    }
                    else if (currentMousePosition.X < 0)
                    {
                        scrollInfo.LineLeft();
                    }

                    // The selected days are rebuilt only after the scroll adjustment, so the cell
                    // hit-testing uses the updated layout.
                    UpdateDaySelection(mouse);
                }
            }
        }

        /// <summary>
        /// マーカードラッグ選択動作で必要な情報をセットする
        /// </summary>
        private void SetDraggingStartInfo(MouseEventArgs mouse)
        {
            // This records the start cell of a rubber band. A press outside any month leaves
            // draggingStartMonth null, and UpdateDaySelection then never selects anything for this
            // band.
            FrameworkElement point2Panel = GetPointToPanel(mouse.GetPosition(this));
            if (point2Panel == null)
            {
                return;
            }

            var monthView = ElementTreeUtilities.FindVisualChild<CalendarGroupMonthView>(point2Panel);
            if (monthView == null)
            {
                return;
            }

            this.draggingStartMonth = point2Panel.DataContext as CalendarGroupMonthViewModel;
            if (this.draggingStartMonth == null)
            {
                return;
            }

            // 位置情報
            Point mousePoint = mouse.GetPosition(monthView);
            // The row and column come from the same helpers used for the end cell, so the start
            // and end cells can be compared directly.
            this.draggingStartRow = FindCalendarRow(this.draggingStartMonth, mousePoint);
            this.draggingStartCol = FindCalendarCol(this.draggingStartMonth, mousePoint);
        }

        /// <summary>
        /// マーカードラッグ選択動作で必要なエンド地点情報をセットする
        /// </summary>
        /// <returns>セットできた場合はtrue</returns>
        private bool SetDraggingEndInfo(MouseEventArgs mouse)
        {
            // Returns true only when the pointer has entered a different cell or month.
            // UpdateDaySelection therefore rebuilds the selection once per cell and not on every
            // mouse move.
            bool drargged = false;

            FrameworkElement point2Panel = GetPointToPanel(mouse.GetPosition(this));
            if (point2Panel == null)
            {
                return drargged;
            }

            var monthView = ElementTreeUtilities.FindVisualChild<CalendarGroupMonthView>(point2Panel);
            if (monthView == null)
            {
                return drargged;
            }

            var monthViewModel = point2Panel.DataContext as CalendarGroupMonthViewModel;
            if (monthViewModel == null)
            {
                return drargged;
            }

            // 位置情報
            Point mousePoint = mouse.GetPosition(monthView);
            int currentRow = FindCalendarRow(monthViewModel, mousePoint);
            int currentCol = FindCalendarCol(monthViewModel, mousePoint);

            // もし更新がなかったら何もしない
            if (monthViewModel == this.draggingEndMonth && currentRow == this.draggingEndRow && currentCol == this.draggingEndCol)
            {
                // Staying in the same cell returns false, and the previous selection remains as it
                // is.
                return drargged;
            }

            this.draggingEndMonth = monthViewModel;
            this.draggingEndRow = currentRow;
            this.draggingEndCol = currentCol;

            return true;
        }

        /// <summary>
        /// マウスカーソルの位置から、カレンダーの行を算出
        /// </summary>
        private static int FindCalendarRow(CalendarGroupMonthViewModel monthViewModel, Point mousePosition)
        {
            // Row 0 means the week or month header, and row 1 is the first band below it. Example:
            // with a header of 30, a week header of 20 and a cell size of 50, Y equal to 120
            // passes 100 and stops at 150, giving row 2. A point below every row gives MaxRow plus
            // 1.
            int row = 1;
            double position = monthViewModel.HeaderHeight + monthViewModel.HeaderWeekHeight + monthViewModel.DayCellWidth;
            for (int i = 0; i < monthViewModel.MaxRow; i++)
            {
                // ヘッダーのエリアでの動作はここで対応しない
                if (mousePosition.Y <= monthViewModel.HeaderWeekHeight + monthViewModel.HeaderHeight)
                {
                    row = 0;
                    break;
                }

                // 通常の行の場合はここで終了
                if (mousePosition.Y <= position)
                {
                    break;
                }

                position += monthViewModel.DayCellWidth;
                row++;
            }

            return row;
        }

        /// <summary>
        /// マウスカーソルの位置から、カレンダーの列を算出
        /// </summary>
        private static int FindCalendarCol(CalendarGroupMonthViewModel monthViewModel, Point mousePosition)
        {
            // Columns start at 0. Example: with a cell width of 50, X equal to 120 passes 50 and
            // 100 and stops at 150, giving column 2. A point past the last column gives
            // DayOfWeekCount.
            int col = 0;
            double position = monthViewModel.DayCellWidth;
            for (int i = 0; i < DateUtil.DayOfWeekCount; i++)
            {
                if (mousePosition.X <= position)
                {
                    break;
                }

                position += monthViewModel.DayCellWidth;
                col++;
            }

            return col;
        }

        /// <summary>
        /// ドラッグ情報からDayGroupの選択状態を更新
        /// </summary>
        private void UpdateDaySelection(MouseEventArgs mouse)
        {
            // 最終位置を設定できなくてエラーなら
            if (this.draggingStartMonth == null || !SetDraggingEndInfo(mouse))
            {
                // Nothing is selected until both a start month and a changed end cell exist.
                return;
            }

            // 情報の取得
            DateTime startMonth = this.draggingStartMonth.Month;
            int startRow = this.draggingStartRow;
            int startCol = this.draggingStartCol;

            DateTime endMonth = this.draggingEndMonth.Month;
            int endRow = this.draggingEndRow;
            int endCol = this.draggingEndCol;

            // 逆方向の選択かどうか
            bool reverseSelection = false;
            CalendarGroupDayViewModel lastItemViewModel = null;

            // Each rebuild clears the whole selection, so shrinking the band deselects the days it
            // no longer covers.
            ClearSelection();

            // 逆選択対応（下から上・右から左へ対応）
            if (DateTime.Compare(this.draggingStartMonth.Month, this.draggingEndMonth.Month) > 0)
            {
                // A band dragged back into an earlier month swaps the month, row and column of
                // start and end, so the loop below always runs from the earlier cell to the later
                // one.
                startMonth = this.draggingEndMonth.Month;
                endMonth = this.draggingStartMonth.Month;

                startRow = this.draggingEndRow;
                endRow = this.draggingStartRow;

                startCol = this.draggingEndCol;
                endCol = this.draggingStartCol;

                reverseSelection = true;
            }
            else if (DateTime.Compare(this.draggingStartMonth.Month, this.draggingEndMonth.Month) == 0)
            {
                // Within one month, an upward drag swaps rows and columns, and a drag to the left
                // on the same row swaps only the columns.
                if (this.draggingStartRow > this.draggingEndRow)
                {
                    startRow = this.draggingEndRow;
                    endRow = this.draggingStartRow;

                    startCol = this.draggingEndCol;
                    endCol = this.draggingStartCol;

                    reverseSelection = true;
                }
                else if (this.draggingStartRow == this.draggingEndRow)
                {
                    if (this.draggingStartCol > this.draggingEndCol)
                    {
                        startCol = this.draggingEndCol;
                        endCol = this.draggingStartCol;

                        reverseSelection = true;
                    }
                }
            }

            // 選択日付の更新
            var calendarGroupViewModel = this.DataContext as CalendarGroupViewModel;
            // Months from startMonth to endMonth inclusive are scanned. Dummy cells and non-day
            // items are skipped.
            foreach (CalendarGroupMonthViewModel monthViewModel in calendarGroupViewModel.MonthViewModeList)
            {
                if (DateTime.Compare(monthViewModel.Month, startMonth) >= 0 && DateTime.Compare(monthViewModel.Month, endMonth) <= 0)
                {
                    foreach (var item in monthViewModel.ThumbnailViewItemViewModels)
                    {
                        // ドラッグによって選択された場所で使われるデータは「CalendarGroupDayViewModel」なので。それ以外は弾く
                        if (IsTypeOf<CalendarGroupDayViewModel>(item) != true)
                        {
                            continue;
                        }

                        // ダミーは弾く
                        CalendarGroupDayViewModel dayViewModel = item as CalendarGroupDayViewModel;
                        if (dayViewModel.IsDummyData == true)
                        {
                            continue;
                        }

                        // 選択対象外
                        if (dayViewModel.Column < startCol && 
                            dayViewModel.Row == startRow &&
                            DateTime.Compare(monthViewModel.Month, startMonth) == 0)
                        {
                            // Only the first and last months are trimmed. Example: from row 2,
                            // column 3 of March to row 1, column 5 of April, March keeps row 2
                            // from column 3 onward plus later rows, April keeps row 1 up to column
                            // 5, and any month between is selected whole.
                            continue;
                        }

                        if (dayViewModel.Column > endCol && 
                            dayViewModel.Row == endRow &&
                            DateTime.Compare(monthViewModel.Month, endMonth) == 0)
                        {
                            continue;
                        }

                        if (dayViewModel.Row < startRow && 
                            DateTime.Compare(monthViewModel.Month, startMonth) == 0)
                        {
                            continue;
                        }

                        if (dayViewModel.Row > endRow && 
                            DateTime.Compare(monthViewModel.Month, endMonth) == 0)
                        {
                            continue;
                        }

                        // 上記対象外以外はすべて選択で
                        SetPropertyIsSelected(dayViewModel, true);
                        // draggingDayList collects the days of the current band and is emptied on
                        // mouse up.
                        draggingDayList.Add(dayViewModel);

                        // SelectedItemが逆のものになってしまうことがあるため、その判定を入れる
                        if (reverseSelection)
                        {
                            // For a reversed drag the earliest selected day is the one under the
                            // pointer, and for a forward drag it is the latest, so
                            // lastItemViewModel is the cell the pointer is on.
                            if (lastItemViewModel == null)
                            {
                                lastItemViewModel = dayViewModel;
                            }
                        }
                        else
                        {
                            lastItemViewModel = dayViewModel;
                        }
                    }
                }
            }

            // マウストレースで最後に選択したアイテムにフォーカスする
            if (lastItemViewModel != null)
            {
                // Focus and the Shift anchor follow the pointer cell only when its container is
                // realized. Otherwise the band still selects, but focus stays where it was.
                var lastTargetItem = FindListBoxItem(lastItemViewModel.Day);
                if (lastTargetItem != null)
                {
                    Keyboard.ClearFocus();

                    // Shiftキーで複数選択する際のベース日を保持する
                    _multipleSelectBegin = lastItemViewModel;
                    // Setting the anchor here lets a later Shift+click extend the range from the
                    // cell where the drag ended.
                    SetFocus(lastItemViewModel);
                }
            }
        }

        /// <summary>
        /// イベントをクリックしたら、イベントを選択する
        /// </summary>
        private void DoSelectEventLabel(ListBoxItem targetItem)
        {
            // A container whose data is not an event label is ignored.
            EventLabelViewModel targetItemViewModel = GetViewModel<EventLabelViewModel>(targetItem);
            if (targetItemViewModel == null)
            {
                return;
            }

            // 画面上の選択状態が既に最終選択状態であれば何もしない
            EventLabelViewModel selectedItemViewModel = SelectedItem as EventLabelViewModel;
            // Clicking the label that is already selected does nothing, which keeps an edit in
            // progress from being disturbed. Any other label becomes the single focused selection.
            if (selectedItemViewModel == null || !selectedItemViewModel.Equals(targetItemViewModel))
            {
                // フォーカスを設定して選択する
                SetFocus(targetItemViewModel);
                ChangeSelection(targetItemViewModel, false);
            }
        }

        /// <summary>
        /// 日付グループを選択
        /// </summary>
        private void DoSelectDayCell(ListBoxItem targetItem, ModifierKeys modifiers, MouseButtonEventArgs mouse, bool isKeyDown = false)
        {
            // FrameworkElement属性
            CalendarGroupDayViewModel targetItemViewModel = GetViewModel<CalendarGroupDayViewModel>(targetItem);
            // A dummy cell, or a container whose data is not a day, is never selected.
            if (targetItemViewModel == null || targetItemViewModel.IsDummyData)
            {
                return;
            }

            bool changeSelection = true;

            // Shiftキー、Ctrlキーが押されていたか
            bool isShift = false;
            bool isCtrl = false;

            // The modifiers apply to keyboard calls (mouse is null) and to left clicks. Ctrl
            // together with Shift counts as Ctrl only for key presses, so a Shift+Ctrl click
            // replaces the range instead of adding it.
            if (mouse == null || mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (((int)modifiers & (int)ModifierKeys.Shift) > 0)
                {
                    isShift = true;
                }

                if (((int)modifiers & (int)ModifierKeys.Control) > 0)
                {
                    // 押した瞬間とキーダウン中で動作が異なる
                    if (((int)modifiers & (int)ModifierKeys.Shift) <= 0 || isKeyDown)
                    {
                        isCtrl = true;
                    }
                }
            }

            if (mouse != null && mouse.RightButton == MouseButtonState.Pressed)
            {
                // ShiftキーとCrl同時押しかどうか
                bool isPushShiftKey = CommonListBoxGroupViewer.IsShiftKeyPressed;
                bool isPushCrtlKey = CommonListBoxGroupViewer.IsControlKeyPressed;

                // A right click with only Ctrl held moves focus without changing the selection.
                if (isPushCrtlKey && !isPushShiftKey)
                {
                    // ctrlキー押下状態で単一選択ならここは無視
                    changeSelection = false;

                    // クリックしたアイテムにフォーカス
                    Keyboard.ClearFocus();
                    SetFocus(targetItemViewModel);
                    this.Focus();
                }
                else
                {
                    // 複数選択済みかどうか
                    if (SelectedItems.Contains(targetItemViewModel))
                    {
                        // A right click on an already selected day keeps the multi-selection and
                        // only moves focus. A right click on an unselected day falls through as a
                        // plain single select.
                        changeSelection = false;

                        isCtrl = true;
                        isShift = false;

                        // クリックしたアイテムにフォーカス
                        Keyboard.ClearFocus();
                        SetFocus(targetItemViewModel);
                        this.Focus();
                    }
                    else
                    {
                        isCtrl = false;
                        isShift = false;
                    }
                }
            }

            // Markerが選ばれていたらマルチセレクト無視
            if (IsTypeOf<EventLabelViewModel>(SelectedItem))
            {
                // While an event label is selected, a click on a day ignores Shift and Ctrl and
                // replaces the selection with that day.
                isCtrl = false;
                isShift = false;
            }

            if (changeSelection)
            {
                // クリックしたアイテムにフォーカス
                Keyboard.ClearFocus();
                SetFocus(targetItemViewModel);
                this.Focus();

                // Shift selects every real day between the anchor and this day. With Ctrl, days
                // already selected outside that range stay selected.
                if (isShift)
                {
                    // Shiftは複数選択
                    ChangeSelectionForMultipleDayToDay(GetMutipleSelectBeginDate(), targetItemViewModel.Day, isCtrl);
                }
                else
                {
                    ChangeSelection(targetItemViewModel, isCtrl, isKeyDown);
                }

                // The clicked or key-selected container is scrolled into view so that arrow moves
                // into another week or month follow the focus.
                targetItem.BringIntoView();
            }
        }

        /// <summary>
        /// Shiftキーを押下して日付を複数選択する場合の選択開始日を取得
        /// </summary>
        private DateTime GetMutipleSelectBeginDate()
        {
            CalendarGroupViewModel calendarGroupViewModel = GetViewModel<CalendarGroupViewModel>(this);
            // Without an anchor day, ranges start at the calendar's StartDate, so a first
            // Shift+click selects everything from that date.
            DateTime result = calendarGroupViewModel.StartDate;

            // フォーカス設定されてる場合は、フォーカス設定された日付を取得
            CalendarGroupDayViewModel beginDayModel = this._multipleSelectBegin as CalendarGroupDayViewModel;
            if (beginDayModel != null)
            {
                result = beginDayModel.Day;
            }

            return result;
        }

        /// <summary>
        /// 日付を複数選択する 日⇒日
        /// </summary>
        /// <param name="paramDate1">パラメータ1.(開始日付)</param>
        /// <param name="paramDate2">パラメータ2</param>
        /// <param name="pushCtrlKey">Shiftキー押下時にCtrkキーが押下されているかどうか</param>
        /// <returns>選択されたアイテム</returns>
        private ListBoxItemViewModel[] ChangeSelectionForMultipleDayToDay(DateTime paramDate1, DateTime paramDate2, bool pushCtrlKey)
        {
            // The current selection is copied before any IsSelected flag is changed, so the Ctrl
            // test below sees the state from before this call.
            List<object> selectedItemList = new List<object>(ParseToArray(SelectedItems));

            DateTime startSelectDate = paramDate1;
            DateTime endSelectDate = paramDate2;

            // 逆回転要素を保持しておく
            if (startSelectDate.CompareTo(endSelectDate) > 0)
            {
                startSelectDate = paramDate2;
                endSelectDate = paramDate1;
            }

            List<ListBoxItemViewModel> selectedItems = new List<ListBoxItemViewModel>();

            var calendarGroupViewModel = this.DataContext as CalendarGroupViewModel;
            foreach (CalendarGroupMonthViewModel monthViewModel in calendarGroupViewModel.MonthViewModeList)
            {
                if (monthViewModel == null)
                {
                    // Month scanning stops at the first null entry, so months after it are left
                    // untouched.
                    break;
                }

                foreach (var item in monthViewModel.ThumbnailViewItemViewModels)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    CalendarGroupDayViewModel dayViewModel = item as CalendarGroupDayViewModel;

                    // ダミーは無視
                    if (dayViewModel == null || dayViewModel.IsDummyData)
                    {
                        continue;
                    }

                    // 指定されたターゲット項目の表示か未表示かを指定する
                    bool selected = false;
                    // A day inside the range is always selected. A day outside it keeps its
                    // selection only with Ctrl, and is otherwise set to unselected.
                    if (DateUtil.IsContainsDay(dayViewModel.Day, startSelectDate, endSelectDate))
                    {
                        selected = true;
                    }
                    else if (selectedItemList.Contains(dayViewModel))
                    {
                        if (pushCtrlKey)
                        {
                            // 前に選択したアイテムを選択したままにしておく
                            selected = true;
                        }
                    }

                    SetPropertyIsSelected(dayViewModel, selected);

                    // 新しく選択されたアイテムを戻り値に後詰めする
                    if (selected)
                    {
                        selectedItems.Add(dayViewModel);
                    }
                }
            }

            // 選択された項目の配列を返却
            return selectedItems.ToArray();
        }

        /// <summary>
        /// 次選択日付を取得する
        /// </summary>
        private DateTime NextSelectDate(Key pushKey)
        {
            CalendarGroupViewModel calendarGroupViewModel = GetViewModel<CalendarGroupViewModel>(this);
            // Without a selected day, the move starts from the calendar's StartDate.
            DateTime nextDate = calendarGroupViewModel.StartDate;

            CalendarGroupDayViewModel currentItemViewModel = this.SelectedItem as CalendarGroupDayViewModel;
            if (currentItemViewModel != null)
            {
                nextDate = currentItemViewModel.Day;
            }

            // 選択している日付を操作する
            // 左右移動：日付の1日増減
            // 上下移動：日付を1週間分増減
            DateTime result = nextDate;

            // Right and Left step one day forward and back, and Down and Up one week, through the
            // DateUtil helpers. Other keys return the start date unchanged.
            switch (pushKey)
            {
                case Key.Right:
                    result = DateUtil.IncrementDays(nextDate);
                    break;
                case Key.Left:
                    result = DateUtil.DecrementDays(nextDate);
                    break;
                case Key.Down:
                    result = DateUtil.IncrementWeeks(nextDate);
                    break;
                case Key.Up:
                    result = DateUtil.DecrementWeeks(nextDate);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Findメソッド
        /// DayCellをFindしている
        /// </summary>
        private ListBoxItem FindListBoxItem(DateTime findDate)
        {
            // Only realized containers are returned, because ContainerFromItem yields null for
            // items that have no generated container.
            ListBoxItem result = null;

            // 1ヶ月分ループ-----------
            foreach (UIElement monthElem in this.ListBoxGroupViewerItemsPanel.Children)
            {
                // CommonThumbnailListBox取得
                CalendarGroupMonthView monthView = ElementTreeUtilities.FindVisualChild<CalendarGroupMonthView>(monthElem);
                if (monthView == null)
                {
                    continue;
                }

                // MonthDate取得 BindingしているMonthプロパティを参照
                var monthViewModel = monthView.DataContext as CalendarGroupMonthViewModel;
                if (monthViewModel == null)
                {
                    // A month view without a month view model ends the whole search, and later
                    // months are not checked.
                    break;
                }

                DateTime monthDate = monthViewModel.Month;
                // Only the month that DateUtil.InMonth matches for the date has its day ListBox
                // scanned. The first real day with an equal date is returned and the search stops.
                if (DateUtil.InMonth(monthDate, findDate, findDate))
                {
                    // DayCellを取得する
                    var dayListBox = ElementTreeUtilities.FindVisualChild<ListBox>(monthView);
                    if (dayListBox == null)
                    {
                        continue;
                    }

                    // 日時取得
                    foreach (var obj in dayListBox.Items)
                    {
                        // Every item of the month's ListBox is tried, and items without a
                        // container are skipped.
                        ListBoxItem resultBlock = dayListBox.ItemContainerGenerator.ContainerFromItem(obj) as ListBoxItem;
                        if (resultBlock != null)
                        {
                            // 日の判定
                            // ダミーは無視する
                            CalendarGroupDayViewModel dayViewModel = GetViewModel<CalendarGroupDayViewModel>(resultBlock);
                            if (dayViewModel != null && dayViewModel.IsDummyData == false)
                            {
                                if (dayViewModel.Day.CompareTo(findDate) == 0)
                                {
                                    result = resultBlock;
                                    break;
                                }
                            }
                        }
                    }

                    // 一つ見つかったらもうおしまい。
                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gridの選択状態を変更する
        /// </summary>
        private void ChangeSelection(CalendarItemViewModelBase targetItem, bool multipleSelect, bool isKeyDown = false)
        {
            if (targetItem == null)
            {
                return;
            }

            // The selection is copied into an array first, because setting IsSelected can change
            // SelectedItems during the loop.
            var list = ParseToArray(SelectedItems);

            // isCtrlKey != true
            if (multipleSelect != true)
            {
                if (list != null)
                {
                    // 新しく選択された項目以外は未選択状態にする
                    foreach (var item in list)
                    {
                        // In single-select mode every other selected item is cleared, and the
                        // target keeps or gains the selection.
                        if (item.Equals(targetItem) != true)
                        {
                            SetPropertyIsSelected(item as CalendarItemViewModelBase, false);
                        }
                    }
                }
            }

            // 次項目の選択・未選択状態の設定を行う
            bool select = true;
            if (multipleSelect)
            {
                // A Ctrl-click on a selected day toggles it off. A Ctrl key press keeps it
                // selected.
                if (targetItem.IsSelected && !isKeyDown)
                {
                    // 選択済み項目をctrl+クリックでクリックすると未選択状態にする
                    // ただし、Key_Downの場合は状態をそのままに保持する
                    select = false;
                }

                if (!targetItem.IsSelected)
                {
                    // A Ctrl key press onto an unselected day leaves it unselected, so Ctrl+arrows
                    // move focus without changing what is selected.
                    if (isKeyDown)
                    {
                        // 未選択状態でShift+キーダウン
                        select = false;
                    }
                }
            }

            // Every call moves the Shift anchor to this item, even when the item ends up
            // unselected.
            SetPropertyIsSelected(targetItem, select);

            // Shiftキーで複数選択する際のベース日を保持しておく。
            _multipleSelectBegin = targetItem;
        }

        /// <summary>
        /// すべて未選択にする
        /// </summary>
        private void ClearSelection()
        {
            // When ParseToArray cannot produce an array it returns null, and nothing is cleared.
            var list = ParseToArray(SelectedItems);

            if (list != null)
            {
                // 全て未選択状態にする
                foreach (var item in list)
                {
                    SetPropertyIsSelected(item as CalendarItemViewModelBase, false);
                }
            }
        }

        /// <summary>
        /// IsSelectedフラグを指定した状態にする
        /// </summary>
        private static void SetPropertyIsSelected(CalendarItemViewModelBase itemViewModel, bool isSelect)
        {
            if (itemViewModel == null)
            {
                return;
            }

            // Selection is changed through the view model's property alone. Containers and the
            // ListBox selection follow through their bindings.
            itemViewModel.IsSelected = isSelect;
        }

        /// <summary>
        /// 指定したアイテムにフォーカスを設定する
        /// </summary>
        private void SetFocus(CalendarItemViewModelBase targetItem)
        {
            if (targetItem == null)
            {
                return;
            }

            // 選択中のアイテムが別のアイテムならフォーカスを外す
            CalendarItemViewModelBase selectedItemViewModel = SelectedItem as CalendarItemViewModelBase;
            // Only the current SelectedItem loses IsFocused. Other items that still have the flag
            // keep it.
            if (selectedItemViewModel != null && !selectedItemViewModel.Equals(targetItem))
            {
                selectedItemViewModel.IsFocused = false;
            }

            targetItem.IsFocused = true;
        }

        #endregion コマンド

        #region すべて選択

        /// <summary>
        /// SelectAllItemsCommand
        /// </summary>
        public ICommand SelectAllItemsCommand
        {
            get { return (ICommand)GetValue(SelectAllItemsCommandProperty); }
            set { SetValue(SelectAllItemsCommandProperty, value); }
        }

        /// <summary>
        /// すべて選択を実行する
        /// </summary>
        private void ExecuteSelectAllItemsCommand()
        {
            // 現在の選択位置の年月のみをすべて選択する。
            DoSelectDayAll();
        }

        /// <summary>
        /// 現在表示されている月をすべて選択する。
        /// </summary>
        private void DoSelectDayAll()
        {
            DateTime date;

            // 既に選択されていればその選択日、されていなければ表示月を設定する。
            if (SelectedItem != null)
            {
                // With an event label selected, select-all does nothing. With a day selected, that
                // day's month is used.
                CalendarGroupDayViewModel dayViewModel = ParseViewModel<CalendarGroupDayViewModel>(SelectedItem);
                if (dayViewModel == null)  // 日付グループ以外が選択されていても何もしない
                {
                    return;
                }

                date = dayViewModel.Day;
            }
            else
            {
                CalendarGroupViewModel calendarGroupViewModel = DataContext as CalendarGroupViewModel;
                if (calendarGroupViewModel == null)
                {
                    return;
                }

                // With nothing selected, the displayed month is used. Passing false for Ctrl
                // clears every selected day outside that month.
                date = calendarGroupViewModel.DispDate;
            }

            // 指定された月の先頭から末尾までを選択する
            ChangeSelectionForMultipleDayToDay(DateUtil.GetMonthStartDay(date), DateUtil.GetMonthEndDay(date), false);
        }

        #endregion すべて選択

        #region Key入力を取得する
        /// <summary>
        /// OnPreviewKeyDownで処理するキー(上下左右、Enter、Ctrl+A、PageUp/Down、Home/End、Space)の場合にTrue
        /// </summary>
        private static bool IsKeyHandled(Key pushKey, ModifierKeys modifiers)
        {
            // Returns true for the keys that OnPreviewKeyDown takes over, which stops default
            // ListBox handling. A is counted only with Ctrl.
            bool isHandled = false;

            switch (pushKey)
            {
                // 上下左右
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    isHandled = true;
                    break;

                // AとCtrl
                case Key.A:
                    if (((int)modifiers & (int)ModifierKeys.Control) > 0)
                    {
                        isHandled = true;
                    }

                    break;

                // Enterキー
                case Key.Return:
                    isHandled = true;
                    break;

                // ページアップ,ダウン
                // 終端・始端
                case Key.Prior:
                case Key.Next:
                case Key.End:
                case Key.Home:
                    isHandled = true;
                    break;

                // Space is marked handled although OnPreviewKeyDown has no case for it, so
                // pressing it inside the viewer does nothing.
                case Key.Space:
                    isHandled = true;
                    break;

                default:
                    break;
            }

            return isHandled;
        }
        #endregion  // Key入力を取得する

        #region ViewModel処理

        /// <summary>
        /// ViewModelを返却する静的メソッド
        /// </summary>
        private static T GetViewModel<T>(FrameworkElement targetItem) where T : class
        {
            if (targetItem == null)
            {
                return null;
            }

            // Returns null for a null element or for a DataContext of another type.
            return targetItem.DataContext as T;
        }

        /// <summary>
        /// ViewModelのパース
        /// ※nullが返ってくることあり
        /// </summary>
        private static T ParseViewModel<T>(object target) where T : class
        {
            // A plain as-cast that yields null when the object is a different type.
            return target as T;
        }

        /// <summary>
        /// 取得したビューアイテムが指定のViewModelかどうか？
        /// </summary>
        private static bool IsTypeOf<T>(FrameworkElement targetItem) where T : class
        {
            // This overload tests the element's DataContext. Calls with a ListBoxItem bind here,
            // while calls with a view model or SelectedItem bind to the object overload below.
            if (GetViewModel<T>(targetItem) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 取得したビューアイテムが指定のViewModelかどうか？
        /// </summary>
        private static bool IsTypeOf<T>(object targetItem) where T : class
        {
            // This overload tests the object's own type, as for SelectedItem, dragTargetItem and
            // items taken from SelectedItems.
            if (targetItem as T == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 配列に変更する
        /// </summary>
        private static object[] ParseToArray(IList list)
        {
            if (list == null)
            {
                return null;
            }

            object[] result = null;

            try
            {
                // The copy works only when the list is a List<object>. For any other IList the
                // cast throws and the method returns null.
                result = ((List<object>)list).ToArray();
            }
            catch (Exception)
            {
                // 変換できない場合はnullを返す
            }

            return result;
        }

        #endregion ViewModel処理

        #region DataObject作成

        /// <summary>
        /// ドラッグ開始時に必要な情報を用意する
        /// </summary>
        /// <param name="selectedItems">ドラッグイベント元で選択しているアイテム</param>
        /// <param name="primaryItemDataContext">ドラッグ要素のデータコンテキスト</param>
        /// <param name="mouseScreenPosition">ドラッグ要素のスクリーン座標</param>
        /// <returns>引数情報を持っているIDataObject</returns>
        private static IDataObject CreateDragDropParameter(IList selectedItems, object primaryItemDataContext, Point? mouseScreenPosition)
        {
            // Only the parameters that are present are added, so OnQueryContinueDrag, which passes
            // no primary item, produces data without the PrimaryImage key.
            var dataObject = new DataObject();

            // 選択アイテムの追加
            if (selectedItems != null)
            {
                dataObject.SetData("DataContext", selectedItems);
            }

            // ドラッグ要素データコンテキストの追加
            if (primaryItemDataContext != null)
            {
                dataObject.SetData("PrimaryImage", primaryItemDataContext);
            }

            // ドラッグ中のマウス位置情報
            if (mouseScreenPosition != null)
            {
                dataObject.SetData("MouseScreenPosition", mouseScreenPosition);
            }

            return dataObject;
        }

        #endregion

        #region スクロールバー

        /// <summary>
        /// カレンダーの移動を「Home, End, PageUp, PageDown」のキーで行えるようにしたもの<br/>
        /// 月を送るときにEventLabelを編集していたなら編集を終了する
        /// </summary>
        private void MoveScrollWithKey(Key key)
        {
            // Navigation keys do nothing when the viewer's DataContext is not the calendar view
            // model.
            CalendarGroupViewModel viewModel = GetViewModel<CalendarGroupViewModel>(this);
            if (viewModel == null)
            {
                return;
            }

            EventLabelViewModel eventLabelViewModel = SelectedItem as EventLabelViewModel;

            switch (key)
            {
                case Key.Home:
                    {
                        // Home and End are ignored while an event label is in edit mode, leaving
                        // the label and its edit as they are.
                        if (eventLabelViewModel != null && eventLabelViewModel.IsEditing)
                        {
                            return;
                        }
                        else
                        {
                            ScrollToTop();
                        }

                        break;
                    }

                case Key.End:
                    {
                        if (eventLabelViewModel != null && eventLabelViewModel.IsEditing)
                        {
                            return;
                        }
                        else
                        {
                            ScrollToBottom();
                        }

                        break;
                    }

                case Key.Prior:
                    {
                        if (eventLabelViewModel != null && eventLabelViewModel.IsEditing)
                        {
                            eventLabelViewModel.IsEditing = false;
                        }

                        // PageUp moves to the previous month only when the current month starts at
                        // the viewport top. Otherwise it jumps back to the start of the month
                        // already shown.
                        if (this.IsMoveLastMonth())
                        {
                            // JumpView is called with false in both PageUp and PageDown, and
                            // OnJumpEnded then updates DispDate and the focus.
                            viewModel.JumpView(viewModel.DispDate.AddMonths(-1), false);
                        }
                        else
                        {
                            viewModel.JumpView(viewModel.DispDate, false);
                        }

                        break;
                    }

                case Key.Next:
                    {
                        if (eventLabelViewModel != null && eventLabelViewModel.IsEditing)
                        {
                            eventLabelViewModel.IsEditing = false;
                        }

                        // PageDown goes to the next month when the bottom of the viewport has
                        // reached another month or the end of the current month's rows. Otherwise
                        // it only scrolls to the current month's last day.
                        if (this.IsMoveNextMonth())
                        {
                            viewModel.JumpView(viewModel.DispDate.AddMonths(1), false);
                        }
                        else
                        {
                            this.JumpEndOfMonth(viewModel.DispDate);
                        }

                        break;
                    }
            }
        }

        #region プロパティ

        /// <summary>
        /// のPreviewDragCommand
        /// </summary>
        public ICommand PreviewDragCommand
        {
            get { return (ICommand)GetValue(PreviewDragCommandProperty); }
            set { SetValue(PreviewDragCommandProperty, value); }
        }

        /// <summary>
        /// DraggingCommandプロパティを
        /// </summary>
        public ICommand DraggingCommand
        {
            get { return (ICommand)GetValue(DraggingCommandProperty); }
            set { SetValue(DraggingCommandProperty, value); }
        }

        /// <summary>
        /// AfterDragCommand
        /// </summary>
        public ICommand AfterDragCommand
        {
            get { return (ICommand)GetValue(AfterDragCommandProperty); }
            set { SetValue(AfterDragCommandProperty, value); }
        }

        /// <summary>
        /// キーボードフォーカスをこのコントロールにあてるコマンド
        /// </summary>
        public ICommand SetKeyboardFocusCommand
        {
            get { return (ICommand)GetValue(SetKeyboardFocusCommandProperty); }
            set { SetValue(SetKeyboardFocusCommandProperty, value); }
        }

        /// <summary>
        /// 指定したアイテム位置まで移動するコマンド
        /// </summary>
        public ICommand JumpTargetItemCommand
        {
            get { return (ICommand)GetValue(JumpTargetItemCommandProperty); }
            set { SetValue(JumpTargetItemCommandProperty, value); }
        }

        /// <summary>
        /// 指定したアイテム位置まで移動する
        /// </summary>
        /// <param name="param">移動先の位置</param>
        private void JumpTargetItem(object param)
        {
            // Arguments that are null or not a calendar item view model are ignored.
            if (param == null)
            {
                return;
            }

            var targetItem = param as CalendarItemViewModelBase;
            if (targetItem == null)
            {
                return;
            }

            // 現在フォーカスが当たっているアイテム単位で当該位置に移動する
            MoveFocusedItem(targetItem);
        }

        /// <summary>
        /// フォーカスを移動して、そこに移動する
        /// 飛んだ位置でフォーカスを付け直す
        /// </summary>
        private void MoveFocusedItem(CalendarItemViewModelBase targetItem)
        {
            if (targetItem == null)
            {
                return;
            }

            // 対象の項目にフォーカスをあてる
            SetFocus(targetItem);

            // 移動先領域へ移動する
            CommonThumbnailListBox listBox = this.GetThumbnailListBox(targetItem);
            // The container is brought into view only when the item's month list box and its
            // container are both realized. Focus is set either way.
            CommonThumbnailListViewItem thumbnailListViewItem = GetThumbnailListViewItem(listBox, targetItem);
            if (thumbnailListViewItem != null)
            {
                thumbnailListViewItem.BringIntoView();
            }
        }

        /// <summary>
        /// ターゲットアイテムを持っているサムネイルリストボックスを取得する
        /// </summary>
        private CommonThumbnailListBox GetThumbnailListBox(CalendarItemViewModelBase targetItem)
        {
            if (targetItem == null)
            {
                return null;
            }

            // Event labels use the first day of their start month, and days use the first day of
            // their own month. Any other item type yields no list box.
            DateTime? month = null;

            // EventLabelViewModelからDateTimeプロパティを取得
            if (IsTypeOf<EventLabelViewModel>(targetItem))
            {
                var eventLabelViewModel = targetItem as EventLabelViewModel;
                if (eventLabelViewModel != null)
                {
                    DateTime startDate = eventLabelViewModel.StartDate;
                    month = new DateTime(startDate.Year, eventLabelViewModel.StartDate.Month, 1);
                }
            }

            // CalendarGroupDayViewModelからDateTimeプロパティを取得
            if (IsTypeOf<CalendarGroupDayViewModel>(targetItem))
            {
                var calendarGroupDayViewModel = targetItem as CalendarGroupDayViewModel;
                if (calendarGroupDayViewModel != null)
                {
                    DateTime day = calendarGroupDayViewModel.Day;
                    month = new DateTime(day.Year, calendarGroupDayViewModel.Day.Month, 1);
                }
            }

            // ターゲット日付が取れなかったら終了
            if (month == null)
            {
                return null;
            }

            // AddOn単位で保持している全リストからターゲット単位のリストボックスを取得する
            CommonThumbnailListBox result = null;
            foreach (UIElement elem in this.ListBoxGroupViewerItemsPanel.Children)
            {
                // CommonThumbnailListBox取得
                CommonThumbnailListBox listBox = ElementTreeUtilities.FindVisualChild<CommonThumbnailListBox>(elem);
                if (listBox == null)
                {
                    continue;
                }

                // MonthDate取得 BindingしているMonthプロパティを参照
                var monthViewModel = listBox.DataContext as CalendarGroupMonthViewModel;
                if (monthViewModel == null)
                {
                    // A list box without a month view model stops the whole search and returns
                    // null, even if a later month would match.
                    return null;
                }

                if (DateTime.Compare((DateTime)month, monthViewModel.Month) == 0)
                {
                    result = listBox;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// サムネイルリストボックス、ターゲットアイテムからサムネイルリストビューアイテムを取得する
        /// </summary>
        private static CommonThumbnailListViewItem GetThumbnailListViewItem(CommonThumbnailListBox listBox, CalendarItemViewModelBase viewModel)
        {
            if (listBox == null)
            {
                return null;
            }

            // Returns null when the item has no generated container in this list box.
            return listBox.ItemContainerGenerator.ContainerFromItem(viewModel) as CommonThumbnailListViewItem;
        }

        /// <summary>
        /// 月を戻れる状態かチェック
        /// </summary>
        private bool IsMoveLastMonth()
        {
            bool result = false;
            // The viewer's top-left corner is the probe point used to find the month view shown
            // first in the viewport.
            Point mousePosition = new Point(0.0, 0.0);

            // 左上位置の月ビューを取得
            CalendarGroupMonthView resultMonthView = this.FindMonthView(mousePosition);
            if (resultMonthView == null)
            {
                return result;
            }

            // バインドしているビューモデルを取得
            CalendarGroupMonthViewModel resultMonthViewModel = resultMonthView.DataContext as CalendarGroupMonthViewModel;
            if (resultMonthViewModel == null)
            {
                return result;
            }

            // The viewer origin translated into the month view gives how far down that month the
            // viewport top lies. A value at or below HeaderHeight means the month header is at the
            // top, so PageUp may go back a full month.
            Point thisMousePosition = this.TranslatePoint(mousePosition, resultMonthView);
            if (resultMonthViewModel.HeaderHeight >= thisMousePosition.Y)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 月を進める場合チェック判定
        /// </summary>
        private bool IsMoveNextMonth()
        {
            bool result = false;

            // The month at the top edge is compared with the month found at the bottom edge,
            // probed at the viewer's ActualHeight.
            Point lastMousePosition = new Point(0.0, 0.0);

            // 上端位置の月ビューを取得
            CalendarGroupMonthView lastMonthView = this.FindMonthView(lastMousePosition);
            if (lastMonthView == null)
            {
                return result;
            }

            CalendarGroupMonthViewModel lastMonthViewModel = lastMonthView.DataContext as CalendarGroupMonthViewModel;
            if (lastMonthViewModel == null)
            {
                return result;
            }

            // 下端の位置
            Point nextMousePosition = new Point(0.0, this.ActualHeight);

            // 下端位置の月ビューを取得
            CalendarGroupMonthView nextMonthView = this.FindMonthView(nextMousePosition);
            if (nextMonthView == null)
            {
                return result;
            }

            CalendarGroupMonthViewModel nextMonthViewModel = nextMonthView.DataContext as CalendarGroupMonthViewModel;
            if (nextMonthViewModel == null)
            {
                return result;
            }

            // 上端と下端で年月が異なれば移動できる
            // 同じ年月の場合はY軸最下部の位置に最後の行が含まれているか確認
            if (DateTime.Compare(lastMonthViewModel.Month, nextMonthViewModel.Month) != 0)
            {
                // A different month at the bottom edge means the current month has already
                // scrolled past, so PageDown advances a month.
                result = true;
            }
            else
            {
                var calendarGrouplViewModel = this.DataContext as CalendarGroupViewModel;
                if (calendarGrouplViewModel == null)
                {
                    return result;
                }

                if (DateTime.Compare(nextMonthViewModel.Month, calendarGrouplViewModel.EndDate) != 0)
                {
                    Point thisMousePosition = this.TranslatePoint(nextMousePosition, nextMonthView);
                    // This is where the last row of the bottom month ends: rows times cell size,
                    // plus both headers and the top margin. Example: 6 rows of 50 with headers of
                    // 30 and 20 and a margin of 10 gives 360, so a bottom edge at Y 360 or lower
                    // allows the move. The EndDate month is excluded from this check, so it never
                    // advances.
                    double mousePositionY = (nextMonthViewModel.MaxRow * nextMonthViewModel.DayCellWidth) + nextMonthViewModel.HeaderHeight + nextMonthViewModel.HeaderWeekHeight + nextMonthViewModel.ThumbnailListBoxMargin.Top;

                    if (mousePositionY <= thisMousePosition.Y)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 指定の日付月の末尾に移動する
        /// </summary>
        private void JumpEndOfMonth(DateTime date)
        {
            // When the month's last day has no realized container, nothing scrolls.
            ListBoxItem targetItem = FindListBoxItem(DateUtil.GetMonthEndDay(date));
            if (targetItem == null)
            {
                return;
            }

            CommonListBoxGroupViewPanel panel = ListBoxGroupViewerItemsPanel as CommonListBoxGroupViewPanel;
            Rect ba = new Rect(0, 0, targetItem.ActualWidth, targetItem.ActualHeight);
            // The rectangle covers the whole container, so the panel scrolls until the last day is
            // fully visible.
            panel.MakeVisible(targetItem, ba);
        }

        /// <summary>
        /// キーボードフォーカスをこのコントロールにあてる
        /// </summary>
        private void SetKeyboardFocus()
        {
            // Gives keyboard focus to the viewer itself. It is run by SetKeyboardFocusCommand,
            // which exists only while the control is loaded.
            Keyboard.Focus(this);
        }
        #endregion
    }
}
