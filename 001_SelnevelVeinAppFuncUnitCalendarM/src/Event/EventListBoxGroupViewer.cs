/*
 * Handles the day-event screen's input for a grouped thumbnail viewer: mouse, keyboard and
 * double-click input become rubber-band selection, bound commands and scroll updates. Mouse
 * presses come from the viewer itself and from a popup found in the parent view's
 * ActionButtonControl. OnPreviewMouseDown decides whether a drag selection starts.
 * DoDraggingSelection then tracks the adorner and the scroll offset and hands the rectangle to the
 * EventThumbnailListBox, until FinishDraggingSelection (from mouse-up or a right press) ends it.
 * Key gestures run only when KeyCommand's CanExecute agrees. The focus, focus-restore and scroll
 * commands are created in OnLoaded and OnApplyTemplate and set to null in OnUnloaded, so they only
 * work while the control is loaded.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel;


namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event
{
    /// <summary>
    /// DayEventマネージャ専用のCommonListBoxGroupViewer
    /// </summary>
    public class EventListBoxGroupViewer : CommonListBoxGroupViewer
    {
        #region 添付プロパティ
        /// <summary> サムネイル項目のダブルクリック時に呼ばれるコマンドの添え付けプロパティ </summary>
        public static readonly DependencyProperty ItemDoubleClickCommandProperty = DependencyProperty.Register(
                        "ItemDoubleClickCommand", typeof(ICommand), typeof(EventListBoxGroupViewer));

        /// <summary> ダブルクリック(左上のアレ)時に呼ばれるコマンドの添え付けプロパティ </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register(
                        "DoubleClickCommand", typeof(ICommand), typeof(EventListBoxGroupViewer));

        /// <summary>PreviewKeyDownイベントで呼ばれるコマンドの添え付けプロパティ </summary>
        public static readonly DependencyProperty KeyCommandProperty = DependencyProperty.Register(
                        "KeyCommand", typeof(ICommand), typeof(EventListBoxGroupViewer));
        /// <summary> キーボードフォーカスを当てていく添え付けプロパティ </summary>
        public static readonly DependencyProperty SetKeyboardFocusCommandProperty = DependencyProperty.Register(
                        "SetKeyboardFocusCommand", typeof(ICommand), typeof(EventListBoxGroupViewer));
        /// <summary> スクロール・ポジションを更新する添え付けプロパティ </summary>
        public static readonly DependencyProperty UpdateScrollPositionCommandProperty = DependencyProperty.Register(
                        "UpdateScrollPositionCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));
        /// <summary> フォーカス復元プロパティ </summary>
        public static readonly DependencyProperty RestoreFocusedItemCommandProperty = DependencyProperty.Register(
                        "RestoreFocusedItemCommand", typeof(ICommand), typeof(EventListBoxGroupViewer));

        #endregion
        /// <summary>
        /// Popup located in OnLoaded. It is kept so that the PreviewMouseDown handler attached to
        /// it can be detached again in OnUnloaded.
        /// </summary>
        private Popup popup = null;
        #region プロパティ
        /// <summary>
        /// サムネイルをドラッグ選択する際に使用する選択情報
        /// </summary>
        public ListViewSelectionInfo ListViewSelectionInfo { get; set; }
        /// <summary> サムネイル項目のダブルクリック時に呼ばれるコマンド </summary>
        public ICommand ItemDoubleClickCommand
        {
            get { return (ICommand)GetValue(ItemDoubleClickCommandProperty); }
            set { SetValue(ItemDoubleClickCommandProperty, value); }
        }

        /// <summary> ダブルクリック(左上のアレ)時に呼ばれるコマンド </summary>
        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        /// <summary> PreviewKeyDownイベントで呼ばれるコマンド </summary>
        public ICommand KeyCommand
        {
            // Never executed here. Its CanExecute answer, queried through CanExecuteKeyInput with
            // the KeyEventArgs as parameter, decides whether Delete, Return, F2, Ctrl+P, Ctrl+A
            // and the navigation keys do anything.
            get { return (ICommand)GetValue(KeyCommandProperty); }
            set { SetValue(KeyCommandProperty, value); }
        }
        /// <summary> キーボードフォーカスを当てていくコマンド </summary>
        public ICommand SetKeyboardFocusCommand
        {
            get { return (ICommand)GetValue(SetKeyboardFocusCommandProperty); }
            set { SetValue(SetKeyboardFocusCommandProperty, value); }
        }
        /// <summary> スクロール・ポジションを更新するコマンド </summary>
        public ICommand UpdateScrollPositionCommand
        {
            get { return (ICommand)GetValue(UpdateScrollPositionCommandProperty); }
            set { SetValue(UpdateScrollPositionCommandProperty, value); }
        }
        /// <summary> フォーカス対象を復元するコマンド </summary>
        public ICommand RestoreFocusedItemCommand
        {
            get { return (ICommand)GetValue(RestoreFocusedItemCommandProperty); }
            set { SetValue(RestoreFocusedItemCommandProperty, value); }
        }
        #endregion

        #region パブリックメソッド
        #region EventListBoxGroupViewer
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventListBoxGroupViewer()
            : base()
        {
        }
        #endregion

        #region Anyuser
        /// <summary>
        /// Calls base first, then wires the popup and creates the two focus commands. A missing
        /// EventView ancestor, a missing ActionButtonControl or a missing Popup just leaves popup
        /// null, so presses inside the popup are not seen here. VAException passes through
        /// unchanged, OutOfMemoryException is wrapped as VAOutOfMemoryException and anything else
        /// as VAUnknownException; every handler below uses the same pattern.
        /// </summary>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                base.OnLoaded(sender, e);

                //ポップアップを探してハンドラを登録。
                EventView parentView =
                    ElementTreeUtilities.FindAncestor<EventView>(this);
                if (parentView != null)
                {
                    ContentControl actionControl =
                        parentView.FindName("ActionButtonControl")
                            as ContentControl;
                    if (actionControl != null)
                    {
                        popup = ElementTreeUtilities.FindVisualChild<Popup>(
                                actionControl);

                        if (popup != null)
                        {
                            // The viewer's own handler is reused, so inside it the sender is the
                            // Popup. This is how OnPreviewMouseDown knows to hit-test by position:
                            // a WPF popup's content lives in its own visual tree, so walking up
                            // from OriginalSource would not reach this viewer's items.
                            popup.PreviewMouseDown +=
                                                    OnPreviewMouseDown;
                        }
                    }
                }
                //登録済み写真復元用コマンドを割り当て。
                RestoreFocusedItemCommand = new DelegateCommand<object>(
                    RestoreFocusedItem);

                SetKeyboardFocusCommand = new DelegateCommand(
                    SetKeyboardFocus);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// Once this runs, the commands stay null until OnLoaded or OnApplyTemplate assign them
        /// again. DataContext is cleared last, after the base class has done its unload work.
        /// </summary>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SetKeyboardFocusCommand = null;
                RestoreFocusedItemCommand = null;
                // Within this class, this command is only created again in OnApplyTemplate, not in
                // OnLoaded.
                UpdateScrollPositionCommand = null;

                //ポップアップのハンドラを解除。
                if (popup != null)
                {
                    popup.PreviewMouseDown -= OnPreviewMouseDown;
                }
                base.OnUnloaded(sender, e);
                if (DataContext != null)
                {
                    DataContext = null;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }
        #endregion Anyuser

        /// <summary>
        /// テンプレートを適用するコールバック
        /// </summary>
        public override void OnApplyTemplate()
        {
            try
            {
                // Created before the base template work. Its CanExecute refuses while
                // ListBoxGroupViewerItemsPanel has no children, so the command can only run once
                // groups have been added.
                UpdateScrollPositionCommand = new DelegateCommand(
                    ExecuteUpdateScrollPositionCommand,
                    CanExecuteUpdateScrollPositionCommand);
                base.OnApplyTemplate();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e)
            {
                throw new VAUnknownException(e.Message, e);
            }
        }
        #endregion

        #region プロテクトメソッド
        #region Anyuser

        /// <summary>
        /// Filters in a fixed order: Menu sources, the second press of a double-click, TextBoxes
        /// outside any item, and scrollbars all return early. After that, a right press ends an
        /// active drag, a right press on empty space clears the selection, and everything else goes
        /// to the area-selection check.
        /// </summary>
        protected override void OnPreviewMouseDown(
                                    object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                //Menu未選択状態でフォーカスのあるMenuでマウス操作した場合は何もしない
                if (e.Source is Menu)
                {
                    return;
                }

                //ダブルクリックの2度目の操作は何もしない
                if (e.ClickCount > 1)
                {
                    return;
                }

                // The sender is a Popup only when the press arrives through the handler attached
                // in OnLoaded.
                bool isPopup = (sender is Popup);
                Point startP = e.GetPosition(this.ScrollContentPresenter);
                ListViewItem selectItem = null;
                DependencyObject depObjSource = null;
                if (isPopup)
                {
                    // For popup presses the element is found by position within this viewer.
                    // Otherwise it is found by walking up from the element that was actually
                    // clicked.
                    selectItem = GetElementFromPosition<ListViewItem>(startP);
                }
                else
                {
                    depObjSource = e.OriginalSource as DependencyObject;
                    selectItem = ElementTreeUtilities.FindAncestor
                                            <ListViewItem>(depObjSource);
                }

                //テキストボックス上の場合は何もしない
                if (selectItem == null)
                {
                    TextBox textbox = null;
                    if (isPopup)
                    {
                        textbox =
                            GetElementFromPosition<TextBox>(startP);
                    }
                    else
                    {
                        textbox =
                            ElementTreeUtilities.FindAncestor<TextBox>(
                                                        depObjSource);
                    }
                    if (textbox != null)
                    {
                        return;
                    }
                }

                //Scrollbar上の場合は何もしない
                ScrollBar scrollBar = null;
                if (isPopup)
                {
                    scrollBar = GetElementFromPosition<ScrollBar>(startP);
                }
                else
                {
                    scrollBar = ElementTreeUtilities.FindAncestor<ScrollBar>(
                                                            depObjSource);
                }
                bool isScrollbar = (scrollBar != null);
                if (isScrollbar)
                {
                    return;
                }

                // A right press while a rubber band is active ends the drag at once, through this
                // class's FinishDraggingSelection, and changes nothing else.
                if (IsBeginDraggingSelection
                    && e.RightButton == MouseButtonState.Pressed)
                {
                    FinishDraggingSelection();
                    return;
                }

                //何もないところを右クリックした場合
                if (selectItem == null
                    && e.RightButton == MouseButtonState.Pressed)
                {
                    ClearSelectionAll();
                }
                else
                {
                    //範囲選択の開始を試行
                    if (CanAreaSelect(e.GetPosition(this)))
                    {
                        ClearSelectionAll();
                        if (e.LeftButton ==
                                MouseButtonState.Pressed)
                        {
                            //ラバーバンドの開始点を変更しておく
                            Point position =
                                CommonListBoxGroupViewer.GetStartPosition(
                                ScrollContentPresenter);
                            // A stored start above the presenter is clamped before the target list
                            // is looked up. For example, Y = -12 becomes
                            // ListBoxGroupViewerItemsPanel.Margin.Top.
                            if (position.Y < 0)
                            {
                                position.Y =
                                    ListBoxGroupViewerItemsPanel.Margin.Top;
                            }

                            ListView target = GetPointToListBox(position);
                            if (target == null)
                            { //ターゲットのリストビューが無い
                                // The selection has already been cleared at this point, so a press
                                // with no list under it leaves nothing selected and no drag
                                // running.
                                return;
                            }
                            //Start位置を現在のマウス位置に再設定しておく
                            CommonListBoxGroupViewer.SetStartPosition(
                                ScrollContentPresenter,
                                Mouse.GetPosition(ScrollContentPresenter));

                            BeginDraggingSelection();
                            // The list found here must be a CommonThumbnailListBox. Otherwise the
                            // cast on the next statement throws, and the catch below rethrows it
                            // as VAUnknownException.
                            TargetListBox = (ListBox)target;

                            ListViewSelectionInfo =
                                new ListViewSelectionInfo(this,
                                (CommonThumbnailListBox)target);

                        }
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// PreviewMouseUpイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseUp(object sender,
                                                 MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }
                // Ends an active rubber band and marks the release handled, so routed handlers
                // further along do not treat it as an ordinary click.
                if (IsBeginDraggingSelection)
                {
                    FinishDraggingSelection();

                    e.Handled = true;
                }
                else
                {
                    if (e == null)
                    {
                        throw new ArgumentNullException("e");
                    }

                    bool isPopup = (sender is Popup);
                    // Unlike the press handler, popup hit-testing here uses coordinates relative
                    // to this viewer rather than the ScrollContentPresenter.
                    Point p = e.GetPosition(this);
                    ListViewItem item = null;
                    DependencyObject depObjSource = null;
                    if (isPopup)
                    {
                        item = GetElementFromPosition<ListViewItem>(p);
                    }
                    else
                    {
                        depObjSource = e.OriginalSource as DependencyObject;
                        item = ElementTreeUtilities.FindAncestor
                                                <ListViewItem>(depObjSource);
                    }

                    if (item != null)
                    {
                        item.BringIntoView();
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }


        /// <summary>
        /// PreviewMouseDoubleClick のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseDoubleClick(
                                        MouseButtonEventArgs e)
        {
            // Runs base first and ignores anything but the left button. The target is the
            // enclosing ListViewItem or a ScrollViewer. If the clicked element itself is an Image
            // or VAImage, ItemDoubleClickCommand runs; otherwise DoubleClickCommand gets the same
            // element. For example, double-clicking a thumbnail's picture runs
            // ItemDoubleClickCommand, while double-clicking its label or empty scroll space runs
            // DoubleClickCommand.
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                base.OnPreviewMouseDoubleClick(e);

                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    //後処理は、thisのPreviewMouseUpで行われるので、ここは何もしない
                    return;
                }

                UIElement doubleClickedElement =
                    this.GetDoubleClickedElement(e.OriginalSource);

                if (doubleClickedElement != null)
                {
                    if (this.CanExecuteItemDoubleClick(e.OriginalSource))
                    {
                        DelegateCommand.RaiseExecuteCommand(this.ItemDoubleClickCommand,
                                                            doubleClickedElement);
                    }
                    else
                    {
                        DelegateCommand.RaiseExecuteCommand(this.DoubleClickCommand,
                                                            doubleClickedElement);
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// Tests only the exact element that was clicked, not its ancestors, so a click on an
        /// item's border or text returns false.
        /// </summary>
        protected virtual bool CanExecuteItemDoubleClick(object source)
        {
            if (source is System.Windows.Controls.Image)
            {
                return true;
            }
            if (source is VAImage)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ダブルクリックされた要素を返す
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        protected virtual UIElement GetDoubleClickedElement(object source)
        {
            // The nearest ListViewItem wins. Failing that, the nearest UIElement only counts if it
            // is a ScrollViewer; any other result is null, and the double-click then raises no
            // command.
            DependencyObject obj = source as DependencyObject;
            ListViewItem listViewItem =
                ElementTreeUtilities.FindAncestor<ListViewItem>(obj);       //ListViewItemを返す

            if (listViewItem != null)
            {
                return listViewItem;
            }

            UIElement doubleClickedElement =
                ElementTreeUtilities.FindAncestor<UIElement>(obj);

            if (doubleClickedElement is ScrollViewer)
            {
                return doubleClickedElement;
            }

            return null;
        }

        /// <summary>
        /// Besides the base clearing, cancels the selection state held by the EventThumbnailListBox
        /// found below this viewer. Nothing extra happens if none is found.
        /// </summary>
        protected override void ClearSelectionAll()
        {
            base.ClearSelectionAll();
            EventThumbnailListBox listBox
                = ElementTreeUtilities.FindVisualChild
                                    <EventThumbnailListBox>(this);

            if (listBox != null)
            {
                listBox.CancelSelection();
            }
        }

        /// <summary>
        /// キーダウンイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(object sender,
                                                KeyEventArgs e)
        {
            // Calls base first, then swallows every key while a rubber band is active. Delete,
            // Return, F2 and the navigation keys are always marked handled, even when KeyCommand
            // refuses, so they never reach ancestors or default list handling. Ctrl+P and Ctrl+A
            // require Control as the only modifier, so Ctrl+Shift+A is left unhandled.
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                base.OnPreviewKeyDown(sender, e);

                if (this.IsBeginDraggingSelection)
                {
                    //上位へはいかないようにする
                    e.Handled = true;

                    return;
                }

                switch (e.Key)
                {
                    case Key.Delete:
                        if (this.CanExecuteKeyInput(e))
                        {
                            CommandManager.Execute(MyGestures.Delete);
                        }
                        e.Handled = true;
                        break;

                    case Key.Return:
                        if (this.CanExecuteKeyInput(e))
                        {
                            CommandManager.Execute(MyGestures.Open);
                        }
                        e.Handled = true;
                        break;

                    case Key.F2:
                        if (this.CanExecuteKeyInput(e))
                        {
                            CommandManager.Execute(MyGestures.Rename);
                        }
                        e.Handled = true;
                        break;

                    case Key.P:
                        if (e.KeyboardDevice.Modifiers ==
                            ModifierKeys.Control)
                        {
                            if (this.CanExecuteKeyInput(e))
                            {
                                CommandManager.Execute(MyGestures.Print);
                            }
                            e.Handled = true;
                        }
                        break;

                    case Key.A:
                        if (e.KeyboardDevice.Modifiers ==
                            ModifierKeys.Control)
                        {
                            if (this.CanExecuteKeyInput(e))
                            {
                                CommandManager.Execute(MyGestures.SelectAll);
                            }
                            e.Handled = true;
                        }
                        break;

                    // Navigation keys are forwarded to the EventThumbnailListBox, which moves
                    // focus between thumbnails there instead of scrolling the viewer.
                    case Key.End:
                    case Key.Home:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        if (this.CanExecuteKeyInput(e))
                        {
                            ProcPreviewKeyDown(e);
                        }
                        e.Handled = true;
                        break;

                    // Prior and Next are PageUp and PageDown. Unlike the other keys, they page
                    // regardless of KeyCommand's CanExecute.
                    case Key.Prior:
                        base.PageUp();
                        e.Handled = true;
                        break;

                    case Key.Next:
                        base.PageDown();
                        e.Handled = true;
                        break;

                    case Key.Space:
                        //スペースのScroll Down は禁止する
                        e.Handled = true;
                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        #region KeyDown関連
        /// <summary>
        /// KeyDown時のコマンドを通知できるかを返す。
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool CanExecuteKeyInput(KeyEventArgs e)
        {
            bool canExecuteKeyInput =
                DelegateCommand.RaiseCanExecuteCommand(this.KeyCommand, e);

            return canExecuteKeyInput;
        }
        #endregion
        #endregion

        #region 範囲選択

        /// <summary>
        /// Works in two phases. First it only waits for the pointer to move past the system drag
        /// threshold on either axis, then sets IsSelecting and captures the mouse without drawing.
        /// For example, with a threshold of 4, a 5-pixel horizontal move starts the selection. On
        /// later calls it redraws the band, auto-scrolls, and passes the rectangle to the target
        /// list.
        /// </summary>
        protected override void DoDraggingSelection(bool highlightOnly)
        {
            SelectionAdorner selectionAdorner =
                    CommonListBoxGroupViewer.GetSelectionAdorner(
                        this.ScrollContentPresenter);
            if (selectionAdorner == null)
            {
                return;
            }
            if (!IsBeginDraggingSelection)
            {
                return;
            }

            Point startP =
                    CommonListBoxGroupViewer.GetStartPosition(
                        this.ScrollContentPresenter);
            Point currentP =
                Mouse.GetPosition(this.ScrollContentPresenter);

            if (selectionAdorner.IsSelecting == false)
            {
                //ドラッグ中かどうか
                if (Math.Abs(startP.X - currentP.X) >
                    SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(startP.Y - currentP.Y) >
                    SystemParameters.MinimumVerticalDragDistance)
                {
                    //ドラッグした.
                    selectionAdorner.IsSelecting = true;
                    Mouse.Capture(this.ScrollContentPresenter);
                    return;
                }
            }
            else
            {
                // The adorner's start is shifted by how far the content has scrolled since the
                // drag began, so the band stays pinned to the content. For example, a start scroll
                // Y of 100 and a current scroll Y of 160 give a vector Y of -60, and the drawn
                // start moves 60 pixels up.
                Point startScrollBarP =
                        CommonListBoxGroupViewer.
                            GetStartScrollBarPosition(
                                this.ScrollContentPresenter);
                Point currentScrollBarP = GetScrollbarPosition();

                //最初のStartScrollBar位置からの差分を計算
                Vector vector = Point.Subtract(startScrollBarP,
                                               currentScrollBarP);

                selectionAdorner.StartPosition = Point.Add(startP, vector);
                selectionAdorner.EndPosition = currentP;

                //スクロール
                MoveScrollLine(currentP);

                CommonThumbnailListBox commonList =
                                this.TargetListBox as CommonThumbnailListBox;
                if (commonList == null)
                {
                    return;
                }

                //対象のListBoxに合うようにScrollBar上の座標からリスト上の座標に変換する
                Vector startOff = new Vector(0.0D, startScrollBarP.Y);
                Vector currentOff = new Vector(0.0D, currentScrollBarP.Y);
                startP = Point.Add(startP, startOff);
                currentP = Point.Add(currentP, currentOff);

                EventThumbnailListBox eventList
                                = commonList as EventThumbnailListBox;

                // highlightOnly comes from the caller. FinishDraggingSelection always passes false
                // for the final pass.
                if (eventList != null)
                {
                    //範囲選択で選択されている画像をハイライトする
                    eventList.UpdateDragSelection(this,
                                                   startP,
                                                   currentP,
                                                   currentScrollBarP,
                                                   highlightOnly);
                }
            }
        }

        /// <summary>
        /// ドラッグ選択終了を行う
        /// </summary>
        protected void FinishDraggingSelection()
        {
            // Only when a band was actually drawn does it run one last DoDraggingSelection(false)
            // to commit the selection. It then drops ListViewSelectionInfo, lets the base class
            // finish, and releases the mouse capture after that.
            SelectionAdorner selectionAdorner =
                CommonListBoxGroupViewer.GetSelectionAdorner(
                        this.ScrollContentPresenter);
            if (selectionAdorner == null)
            {
                return;
            }

            //マウスが押されたままか? (マウスが押されたままで他のCanvasへの移動に対応するため)
            bool isMouseCaptured = false;

            //ドラッグで範囲選択したかどうか
            if (selectionAdorner.IsSelecting)
            {
                DoDraggingSelection(false);

                isMouseCaptured = true;
            }

            //選択情報を削除する
            ListViewSelectionInfo = null;

            base.FinishDraggingSelection();

            // Capture is taken only when IsSelecting becomes true. A press that never moved past
            // the threshold therefore has no capture to release.
            if (isMouseCaptured)
            {
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// 現在位置に応じて、現在のListViewをスクロールする（ドラッグ中はGotMouseCaptureが発生しないので自力でスクロールする）
        /// </summary>
        /// <param name="currentPosition"></param>
        private void MoveScrollLine(Point currentPosition)
        {
            // Scrolls at most one line per axis per call, whenever the pointer lies beyond the
            // viewport. For example, Y = ViewportHeight + 1 triggers LineDown, and X = -3 triggers
            // LineLeft. The scroll speed therefore follows how often drag updates arrive. It does
            // nothing if the presenter's panel does not implement IScrollInfo.
            Panel panel =
                ElementTreeUtilities.FindVisualChild<Panel>(
                    this.ScrollContentPresenter);
            IScrollInfo ScrollInfo = panel as IScrollInfo;
            if (ScrollInfo == null)
            {
                return;
            }
            if (currentPosition.Y > ScrollInfo.ViewportHeight)
            {
                ScrollInfo.LineDown();
            }
            else if (currentPosition.Y < 0)
            {
                ScrollInfo.LineUp();
            }
            if (currentPosition.X > ScrollInfo.ViewportWidth)
            {
                ScrollInfo.LineRight();
            }
            else if (currentPosition.X < 0)
            {
                ScrollInfo.LineLeft();
            }
        }
        #endregion
        #endregion

        #region プライベートメソッド
        private void ProcPreviewKeyDown(KeyEventArgs e)
        {
            EventThumbnailListBox listBox
                = ElementTreeUtilities.FindVisualChild
                                    <EventThumbnailListBox>(this);
            if (listBox == null)
            {
                return;
            }
            // Passes the same KeyEventArgs on, so the list sees the original key and modifiers.
            listBox.RaisePreviewKeyDownEvent(e);
        }

        /// <summary>
        /// スクロール・ポジションを更新するコマンドが実行可能かを返す。
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanExecuteUpdateScrollPositionCommand(object param)
        {
            return (this.ListBoxGroupViewerItemsPanel.Children.Count > 0);
        }

        /// <summary>
        /// スクロール・ポジションを更新するコマンドを実行する
        /// </summary>
        private void ExecuteUpdateScrollPositionCommand()
        {
            // DataContext 変更前に実施.
            this.UpdateLayout();
            this.UpdateScrollPosition();
        }

        /// <summary>
        /// フォーカスのある画像ビュー項目を返します。
        /// </summary>
        /// <returns></returns>
        private ListBoxItemViewModel GetFocusedItem()
        {
            // Defaults to the first item of the first non-empty group. The inner break stops at
            // the first focused item within a group, but later groups are still scanned, so a
            // focused item in a later group replaces one found earlier.
            ListBoxItemViewModel focusedItem = null;

            foreach (FrameworkElement groupView in
                        this.ListBoxGroupViewerItemsPanel.Children)
            {
                ListView dayThumbnailList
                    = ElementTreeUtilities.FindVisualChild
                                        <ListView>(groupView);
                if (dayThumbnailList != null)
                {
                    //1つ目の項目をデフォルトにしておく。
                    if (dayThumbnailList.Items.Count > 0
                        && focusedItem == null)
                    {
                        focusedItem =
                            dayThumbnailList.Items[0]
                                            as ListBoxItemViewModel;
                    }

                    foreach (ListBoxItemViewModel item
                                in dayThumbnailList.Items)
                    {
                        if (item.IsFocused == true)
                        {
                            focusedItem = item;

                            break;
                        }
                    }
                }
            }

            return focusedItem;
        }
        /// <summary>
        /// フォーカスする画像ビュー項目の位置へスクロールを更新します。
        /// </summary>
        protected virtual void UpdateScrollPosition()
        {
            // Looks only at the CommonThumbnailListBox found below this viewer. It brings that
            // list's first focused item into view, or its first item when none is focused, and
            // then refreshes that list's layout.
            if (this.ListBoxGroupViewerItemsPanel.Children.Count <= 0)
            {
                return;
            }

            CommonThumbnailListBox dayThumbnailList
                    = ElementTreeUtilities.FindVisualChild
                                <CommonThumbnailListBox>(this);

            if (dayThumbnailList == null)
            {
                return;
            }
            if (dayThumbnailList.CommonPanel.Children.Count <= 0)
            {
                return;
            }
            ListBoxItemViewModel selectedItem
                = dayThumbnailList.Items[0] as ListBoxItemViewModel;

            foreach (ListBoxItemViewModel item in dayThumbnailList.Items)
            {
                if (item.IsFocused == true)
                {
                    selectedItem = item;

                    break;
                }
            }

            if (selectedItem == null)
            {
                return;
            }
            // ContainerFromItem only returns a container for an item that has already been
            // generated. This is why the scroll command runs UpdateLayout before calling this
            // method.
            ListViewItem childElement
                = dayThumbnailList.ItemContainerGenerator.ContainerFromItem(
                    selectedItem) as ListViewItem;
            childElement.BringIntoView();

            dayThumbnailList.UpdateLayout();
        }

        #region Command共通処理
        /// <summary>
        /// ビュー項目にフォーカスを移動する。
        /// </summary>
        private void SetKeyboardFocus()
        {
            Keyboard.Focus(this);
        }

        /// <summary>
        /// ビュー項目の登録済み写真のフォーカスを復元します。
        /// </summary>
        private void RestoreFocusedItem(object param)
        {
            // A null parameter clears lastSelectedItem and returns. Any other parameter that is
            // not an ImageDataViewModel throws ArgumentException. A valid item is marked focused
            // only if it is not already focused.
            if (param == null)
            {
                lastSelectedItem = null;

                return;
            }
            ImageDataViewModel item = param as ImageDataViewModel;
            if (item == null)
            {
                string message = "param";
                throw new ArgumentException(message);
            }

            if (item.IsFocused == false)
            {
                item.IsFocused = true;
            }
        }

        #endregion
        #endregion

    }
}
