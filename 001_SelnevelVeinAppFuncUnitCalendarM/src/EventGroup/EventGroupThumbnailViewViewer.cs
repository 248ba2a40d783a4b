/*
 * A thumbnail list control that turns mouse and keyboard input into commands held in dependency
 * properties. A left-button press records the position and the element under it. A later move past
 * the system drag distance over that same selected element runs a drag, which raises the preview,
 * dragging and after-drag commands. A short release on the single selected item's edit box instead
 * arms a timer; one double-click interval later, its tick raises the rename command. Selection
 * changes and double clicks share the canBeEditing flag and the timer, which keeps a selecting
 * click or a double click from also starting a rename.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Win32;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using System.Windows.Threading;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.InternalClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup
{
    /// <summary>
    /// サムネイルのViewer
    /// </summary>
    internal class EventGroupThumbnailViewViewer : CommonThumbnailListViewViewer
    {

        /// <summary>
        /// プレイスドラッグコマンド
        /// </summary>
        public static readonly DependencyProperty PreviewDragCommandProperty = DependencyProperty.Register("PreviewDragCommand", typeof(ICommand), typeof(EventGroupThumbnailViewViewer), new PropertyMetadata(null));
        /// <summary>
        /// Raised with the drag parameter object just before a drag begins; if its can-execute
        /// check fails, no drag starts.
        /// </summary>
        public ICommand PreviewDragCommand
        {
            get { return (ICommand)GetValue(EventGroupThumbnailViewViewer.PreviewDragCommandProperty); }
            set { SetValue(EventGroupThumbnailViewViewer.PreviewDragCommandProperty, value); }
        }

        /// <summary>
        /// ドラッグ中コマンド
        /// </summary>
        public static readonly DependencyProperty DraggingCommandProperty = DependencyProperty.Register("DraggingCommand", typeof(ICommand), typeof(EventGroupThumbnailViewViewer), new PropertyMetadata(null));
        /// <summary>
        /// Raised from QueryContinueDrag while the drag continues, with a parameter that holds the
        /// selection and cursor position but no primary item.
        /// </summary>
        public ICommand DraggingCommand
        {
            get { return (ICommand)GetValue(EventGroupThumbnailViewViewer.DraggingCommandProperty); }
            set { SetValue(EventGroupThumbnailViewViewer.DraggingCommandProperty, value); }
        }

        /// <summary>
        /// ドラッグ後コマンド
        /// </summary>
        public static readonly DependencyProperty AfterDragCommandProperty = DependencyProperty.Register("AfterDragCommand", typeof(ICommand), typeof(EventGroupThumbnailViewViewer), new PropertyMetadata(null));
        /// <summary>
        /// Raised once the drag call returns; its parameter also carries the Move effect under the
        /// calendar drag-result format when the drop ended as a move.
        /// </summary>
        public ICommand AfterDragCommand
        {
            get { return (ICommand)GetValue(EventGroupThumbnailViewViewer.AfterDragCommandProperty); }
            set { SetValue(EventGroupThumbnailViewViewer.AfterDragCommandProperty, value); }
        }

        /// <summary>
        /// ダブルクリックコマンド
        /// </summary>
        public static readonly DependencyProperty MouseDoubleClickCommandProperty = DependencyProperty.Register("MouseDoubleClickCommand", typeof(ICommand), typeof(EventGroupThumbnailViewViewer), new PropertyMetadata(null));
        /// <summary>
        /// Raised by a left-button double click that is not on a scroll bar; while null, a double
        /// click only resets the click state.
        /// </summary>
        public ICommand MouseDoubleClickCommand
        {
            get { return (ICommand)GetValue(EventGroupThumbnailViewViewer.MouseDoubleClickCommandProperty); }
            set { SetValue(EventGroupThumbnailViewViewer.MouseDoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// 名称変更コマンド
        /// </summary>
        public static readonly DependencyProperty RenameCommandProperty = DependencyProperty.Register("RenameCommand", typeof(ICommand), typeof(EventGroupThumbnailViewViewer), new PropertyMetadata(null));
        /// <summary>
        /// Executed with the selected item when the click timer ticks, one double-click interval
        /// after a qualifying click on the item's edit box.
        /// </summary>
        public ICommand RenameCommand
        {
            get { return (ICommand)GetValue(EventGroupThumbnailViewViewer.RenameCommandProperty); }
            set { SetValue(EventGroupThumbnailViewViewer.RenameCommandProperty, value); }
        }

        /// <summary>
        /// 名称変更終了コマンド
        /// </summary>
        public static readonly DependencyProperty RenameEndCommandProperty = DependencyProperty.Register("RenameEndCommand", typeof(ICommand), typeof(EventGroupThumbnailViewViewer), new PropertyMetadata(null));
        public ICommand RenameEndCommand
        {
            get { return (ICommand)GetValue(EventGroupThumbnailViewViewer.RenameEndCommandProperty); }
            set { SetValue(EventGroupThumbnailViewViewer.RenameEndCommandProperty, value); }
        }

        /// <summary>
        /// ビューポートのスクロールポジション更新 
        /// </summary>
        public static readonly DependencyProperty UpdateScrollPositionCommandProperty = DependencyProperty.Register("UpdateScrollPositionCommand", typeof(ICommand), typeof(EventGroupThumbnailViewViewer));
        /// <summary>
        /// This and ScrollToTargetCommand are assigned by the control itself in OnApplyTemplate
        /// rather than left to be supplied from outside.
        /// </summary>
        public ICommand UpdateScrollPositionCommand
        {
            get { return (ICommand)GetValue(EventGroupThumbnailViewViewer.UpdateScrollPositionCommandProperty); }
            set { SetValue(EventGroupThumbnailViewViewer.UpdateScrollPositionCommandProperty, value); }
        }
        /// <summary>
        /// 表示位置更新コマンド実行可能かを判別
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanExecuteUpdateScrollPositionCommand(object param)
        {
            // Both scroll commands use CommonPanel from the base class, so they report not
            // executable until it exists; their Execute methods would otherwise dereference null.
            return this.CommonPanel != null ? true : false;
        }
        /// <summary>
        /// ビューポートのスクロールポジション更新
        /// </summary>
	    /// <param name="IsBringIntoFocusItem"></param>
        private void ExecuteUpdateScrollPositionCommand(bool IsBringIntoFocusItem)
        {
            // UpdateLayout forces any pending measure and arrange first, so the scroll position is
            // computed from the current item layout, for example right after a resize.
            this.CommonPanel.UpdateLayout();
            UpdateScrollPosition(IsBringIntoFocusItem);
        }

        /// <summary>
        /// 指定項目スクロールコマンド
        /// </summary>
        public static readonly DependencyProperty ScrollToTargetCommandProperty = DependencyProperty.Register("ScrollToTargetCommand", typeof(ICommand), typeof(EventGroupThumbnailViewViewer));
        public ICommand ScrollToTargetCommand
        {
            get { return (ICommand)GetValue(EventGroupThumbnailViewViewer.ScrollToTargetCommandProperty); }
            set { SetValue(EventGroupThumbnailViewViewer.ScrollToTargetCommandProperty, value); }
        }
        /// <summary>
        /// 指定項目スクロールコマンド実行可能かを判別
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanExecuteScrollToTargetCommand(object param)
        {
            return this.CommonPanel != null ? true : false;
        }
        /// <summary>
        /// 指定項目スクロールコマンド実行
        /// </summary>
        /// <param name="target"></param>
        private void ExecuteScrollToTargetCommand(object target)
        {
            // Layout is forced before scrolling so the target is located against the current
            // arrangement rather than a stale one.
            this.CommonPanel.UpdateLayout();
            ScrollToTarget(target);
        }

        /// <summary>
        /// ApplyThemeイベントの処理。
        /// </summary>
        public override void OnApplyTemplate()
        {
            try
            {
                // スクロールポジション更新
                UpdateScrollPositionCommand = new DelegateCommand<bool>(ExecuteUpdateScrollPositionCommand, CanExecuteUpdateScrollPositionCommand);

                // 指定項目スクロール
                ScrollToTargetCommand = new DelegateCommand<object>(ExecuteScrollToTargetCommand, CanExecuteScrollToTargetCommand);

                base.OnApplyTemplate();
            }
            catch (Exception)
            {
                // The catch only rethrows, so any failure propagates unchanged; the same pattern
                // recurs in the handlers below.
                throw;
            }
        }

        /// <summary>
        /// EventGroupThumbnailViewViewer の新しいインスタンスを初期化します。
        /// </summary>
        public EventGroupThumbnailViewViewer()
            : base()
        {
            try
            {
                // Selection changes clear canBeEditing, which makes the next mouse-up consume the
                // click instead of arming a rename.
                this.SelectionChanged += new SelectionChangedEventHandler(TempThumbView_SelectionChanged);

                //マウスハンドラ
                this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(TempThumbView_PreviewMouseLeftButtonDown);
                this.PreviewMouseMove += new MouseEventHandler(TempThumbView_PreviewMouseMove);
                this.QueryContinueDrag += new QueryContinueDragEventHandler(TempThumbView_QueryContinueDrag);
                // Mouse-up decides whether a click arms a rename; it relies on the position that
                // the mouse-down handler recorded.
                this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ThumbViewPreviewMouseUp);
                this.MouseDoubleClick += new MouseButtonEventHandler(ThumbView_MouseDoubleClick);

                this.SizeChanged += new SizeChangedEventHandler(ThumbnailViewViewer_SizeChanged);

                // Loaded hooks the sibling popup's mouse-down; Unloaded removes everything
                // attached here, including the Loaded and Unloaded handlers themselves.
                this.Loaded += new RoutedEventHandler(TempThumbView_Loaded);
                this.Unloaded += new RoutedEventHandler(TempThumbView_Unloaded);

                // Starts true so the first click on an already selected item can arm a rename.
                canBeEditing = true;

                // The timer must exist before any mouse-up, because Start and Stop do nothing
                // while it is null.
                SetupTimer();

                ResisterKeyBindings();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// ビューサイズ変更イベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void ThumbnailViewViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // A resize before CommonPanel exists is skipped; afterwards it refreshes the
                // scroll position with false as the flag.
                if (CanExecuteUpdateScrollPositionCommand(null) != false)
                {
                    //更新
                    ExecuteUpdateScrollPositionCommand(false);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region キーバインド
        /// <summary>
        /// キーバインドを登録する
        /// </summary>
        private void ResisterKeyBindings()
        {
            // 全体選択
            KeyBinding selectAllKeyBinding = new KeyBinding()
            {
                Command = CommandManager.RelayCommand,
                CommandParameter = MyGestures.SelectAll,
                Key = Key.A,
                Modifiers = ModifierKeys.Control
            };
            // Every binding sends the same relay command, and only the MyGestures value tells the
            // actions apart: Ctrl+A, Ctrl+P, Delete, Enter and F2.
            this.InputBindings.Add(selectAllKeyBinding);

            // 印刷
            KeyBinding printKeyBinding = new KeyBinding()
            {
                Command = CommandManager.RelayCommand,
                CommandParameter = MyGestures.Print,
                Key = Key.P,
                Modifiers = ModifierKeys.Control
            };
            this.InputBindings.Add(printKeyBinding);
            // 削除
            KeyBinding deleteKeyBinding = new KeyBinding()
            {
                Command = CommandManager.RelayCommand,
                CommandParameter = MyGestures.Delete,
                Key = Key.Delete,
                Modifiers = ModifierKeys.None
            };
            this.InputBindings.Add(deleteKeyBinding);

            // 開く
            KeyBinding openKeyBinding = new KeyBinding()
            {
                Command = CommandManager.RelayCommand,
                CommandParameter = MyGestures.Open,
                Key = Key.Return,
                Modifiers = ModifierKeys.None
            };
            this.InputBindings.Add(openKeyBinding);

            // 名称変更
            KeyBinding renameKeyBinding = new KeyBinding()
            {
                Command = CommandManager.RelayCommand,
                CommandParameter = MyGestures.Rename,
                Key = Key.F2,
                Modifiers = ModifierKeys.None
            };
            this.InputBindings.Add(renameKeyBinding);
        }
        /// <summary>
        /// キーバインドを解除する
        /// </summary>
        private void UnResisterKeyBindings()
        {
            if (this.InputBindings != null)
            {
                // Clear removes every input binding on the control, not only the five added at
                // construction.
                this.InputBindings.Clear();
            }
        }
        #endregion

        #region マウスハンドラ

        //待避
        private Point? lastMouseLeftButtonDownPosition;
        /// <summary>
        /// While canBeEditing is false, the next left-button release only resets it to true; a
        /// selection change or a double click sets it false. The recorded press position above is
        /// null when no press is pending.
        /// </summary>
        private bool canBeEditing;
        /// <summary>
        /// A one-shot rename delay, started by a qualifying click and stopped by its own tick, a
        /// double click, a selection change or the next mouse-up.
        /// </summary>
        private DispatcherTimer clickTimer;
        /// <summary>
        /// The element hit at mouse-down; a drag starts only if the cursor is still over this same
        /// element once the threshold is crossed.
        /// </summary>
        private FrameworkElement primaryDraggedItem;
        /// <summary>
        /// The popup found in the parent's ActionButtonControl on Loaded, kept so Unloaded can
        /// remove the mouse-down handler added to it.
        /// </summary>
        private Popup popup;

        /// <summary>
        /// ThumbViewPreviewMouseUpイベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        void ThumbViewPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //1回クリックの停止
                if (clickTimer != null)
                {
                    if (clickTimer.IsEnabled)
                    {
                        // A second release while the timer still runs came within the double-click
                        // time, so the pending rename is cancelled before anything else.
                        StopClickTimer();
                    }
                }

                // 変更禁止判定
                if (false == canBeEditing)
                {
                    // This release belonged to a selecting click or a double click, so it is
                    // consumed; the next click on the same selection may rename.
                    canBeEditing = true;
                    return;
                }

                // 以降はリネームクリックのみ

                // レイアウト位置取得チェック
                if (false == lastMouseLeftButtonDownPosition.HasValue)
                {
                    // No press is recorded, for example because a finished or abandoned drag
                    // cleared it, so this release is not treated as a rename click.
                    return;
                }

                //移動量がしきい値を超えた場合もはじく
                Point nowPos = e.GetPosition(this);
                double XDistane = Math.Abs(nowPos.X - lastMouseLeftButtonDownPosition.Value.X);
                double YDistane = Math.Abs(nowPos.Y - lastMouseLeftButtonDownPosition.Value.Y);

                // This passes only when both axes moved less than the system drag distance. A
                // diagonal move of 3 by 10 pixels does not count as a click when the threshold is 4.
                if ((XDistane < SystemParameters.MinimumHorizontalDragDistance)
                        && (YDistane < SystemParameters.MinimumVerticalDragDistance))
                {

                }
                else
                {
                    return;
                }


                FrameworkElement framework
                    = ControlUtilities.GetFrameworkElementFromPoint(this, e.GetPosition(this));
                // A rename is armed only when the release lands inside a VAEventGroupEditBox;
                // anywhere else in the item it is ignored.
                VAEventGroupEditBox vaGroupEditBox = ElementTreeUtilities.FindAncestor<VAEventGroupEditBox>(framework);

                if (vaGroupEditBox == null)
                {
                    return;
                }

                // リネーム可能判定
                if (this.SelectedItems.Count != 1)
                {
                    // Zero or several selected items cannot be renamed.
                    return;
                }

                // リネーム開始
                StartClickTimer();

                // Marking the release handled keeps it from going further, and the rename waits
                // for the timer tick so a double click can still cancel it. For example, with a
                // 500 ms double-click time, a second click 300 ms later stops the timer and no
                // rename runs.
                e.Handled = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// TempThumbView_SelectionChangedイベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void TempThumbView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                //変更禁止
                canBeEditing = false;

                //1回クリックの停止
                if (clickTimer != null)
                {
                    if (clickTimer.IsEnabled)
                    {
                        // A changed selection also cancels a rename armed for the previous item.
                        StopClickTimer();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 
        /// TempThumbView_Loadedイベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void TempThumbView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The action-button control is looked up by name from the direct visual parent, so
                // the popup hook is set only when that parent is a FrameworkElement that resolves
                // the name.
                FrameworkElement ScrollParent = this.VisualParent as FrameworkElement;

                if (ScrollParent == null)
                {
                    return;
                }

                ContentControl ActionButtonControl = ScrollParent.FindName("ActionButtonControl") as ContentControl;

                // 処理を中断します。
                if (ActionButtonControl == null)
                {
                    return;
                }

                popup = ElementTreeUtilities.FindVisualChild<Popup>(ActionButtonControl);

                // 処理を中断します。
                if (popup == null)
                {
                    return;
                }

                // The popup shares the mouse-down handler, so a press on it also records a
                // position and element and moves focus to this control.
                popup.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(TempThumbView_PreviewMouseLeftButtonDown);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 
        /// TempThumbView_Unloadedイベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void TempThumbView_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stop is called before UnSetupTimer because UnSetupTimer drops the reference,
                // after which a running timer could no longer be stopped here.
                UnResisterKeyBindings();

                StopClickTimer();
                UnSetupTimer();

                if (popup != null)
                {
                    popup.PreviewMouseLeftButtonDown -= TempThumbView_PreviewMouseLeftButtonDown;
                }


                // Every handler attached in the constructor is removed here, including Loaded and
                // Unloaded, so a later reload does not repeat the Loaded popup lookup.
                this.SelectionChanged -= new SelectionChangedEventHandler(TempThumbView_SelectionChanged);

                //マウスハンドラ
                this.PreviewMouseLeftButtonDown -= TempThumbView_PreviewMouseLeftButtonDown;
                this.PreviewMouseMove -= TempThumbView_PreviewMouseMove;
                this.QueryContinueDrag -= TempThumbView_QueryContinueDrag;
                this.PreviewMouseLeftButtonUp -= ThumbViewPreviewMouseUp;
                this.MouseDoubleClick -= ThumbView_MouseDoubleClick;

                this.SizeChanged -= ThumbnailViewViewer_SizeChanged;

                this.Loaded -= TempThumbView_Loaded;
                this.Unloaded -= TempThumbView_Unloaded;

                // FrameworkElement のデータ コンテキストを取得または設定します。
                if (this.DataContext != null)
                {
                    // Clearing DataContext detaches the control from its data object when it
                    // leaves the tree.
                    this.DataContext = null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// TempThumbView_PreviewMouseLeftButtonDownイベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        void TempThumbView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    // A null argument raises ArgumentNullException here, whereas QueryContinueDrag
                    // returns quietly on null.
                    throw new ArgumentNullException("e");
                }

                // マウスハンドラーの待避イベントハンドラーでは、メニューからイベントが発行された場合は、何もしない
                if (e.Source is Menu)
                {
                    // A press that comes from a Menu leaves the recorded position and element
                    // untouched.
                    return;
                }

                Point pos = e.GetPosition(this);

                lastMouseLeftButtonDownPosition = pos;
                // The move handler compares against both values, and the mouse-up handler measures
                // click movement from the position.
                primaryDraggedItem = ControlUtilities.GetFrameworkElementFromPoint(this, pos);

                // Focus moves here so that the key bindings registered on this control receive the
                // following keystrokes.
                this.Focus();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// TempThumbView_PreviewMouseMoveイベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        void TempThumbView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Every exit from this handler, early or not, ends with a requery of command
            // availability in the finally block.
            try
            {
                try
                {
                    // Only moves with the left button held can start a drag.
                    if (e.LeftButton != MouseButtonState.Pressed)
                    {
                        return;
                    }

                    if (!lastMouseLeftButtonDownPosition.HasValue || primaryDraggedItem == null)
                    {
                        return;
                    }

                    // 選択リストがNullの場合は
                    if (this.SelectedItems == null)
                    {
                        return;
                    }

                    //移動量がしきい値を超えていない場合はじく
                    Point nowPos = e.GetPosition(this);
                    double XDistane = Math.Abs(nowPos.X - lastMouseLeftButtonDownPosition.Value.X);
                    double YDistane = Math.Abs(nowPos.Y - lastMouseLeftButtonDownPosition.Value.Y);

                    // This is the opposite of the mouse-up click test: reaching the system
                    // distance on either axis starts the drag. For example, a move of 0 by 5
                    // pixels does so with a threshold of 4.
                    if ((XDistane >= SystemParameters.MinimumHorizontalDragDistance)
                        || (YDistane >= SystemParameters.MinimumVerticalDragDistance))
                    {

                    }
                    else
                    {
                        return;
                    }

                    FrameworkElement draggedItem
                                = ControlUtilities.GetFrameworkElementFromPoint(this, nowPos);
                    // Leaving the pressed element, or reaching a point with no data-bound element,
                    // abandons the press, and a new mouse-down is needed before a drag.
                    if (draggedItem == null || draggedItem.DataContext == null
                        || draggedItem != primaryDraggedItem)
                    {
                        // 項目の外でドラッグ Abort 。

                        lastMouseLeftButtonDownPosition = null;
                        primaryDraggedItem = null;

                        return;
                    }

                    // ドラッグ開始地点が編集中の場合はドラッグ開始しない
                    ThumbnailViewItemViewModel selectedItem = this.SelectedItem as ThumbnailViewItemViewModel;
                    if (selectedItem != null)
                    {
                        // While the selected item is in edit mode the press is abandoned, so
                        // moving the mouse there never starts a drag.
                        if (selectedItem.IsEditing)
                        {
                            lastMouseLeftButtonDownPosition = null;
                            primaryDraggedItem = null;

                            return;
                        }
                    }

                    //ドラッグ対象の項目が選択されていない場合は
                    //ドラッグ処理を行わない。
                    bool isAry = false;
                    // The element under the cursor must share its DataContext with the container
                    // of some selected item; a selected item whose container is not a
                    // FrameworkElement cannot match.
                    foreach (object item in this.SelectedItems)
                    {
                        FrameworkElement itemFE
                            = ControlUtilities.ContainersFromItem(this, item) as FrameworkElement;
                        if (itemFE != null)
                        {
                            if (itemFE.DataContext != null)
                            {
                                if (itemFE.DataContext == draggedItem.DataContext)
                                {
                                    isAry = true;
                                }
                            }
                        }
                    }
                    if (isAry == false)
                    {
                        // Unlike the earlier aborts, this return keeps the recorded press, so
                        // later moves try again.
                        return;
                    }

                    // ドラッグ ＆ ドロップのパラメータ
                    IDataObject param
                        = CreateDragDropParameter(
                                this.SelectedItems
                                , draggedItem.DataContext
                                , CursorInfoHelper.GetCursorPosition());


                    // A false can-execute result stops before the drag starts and also keeps the
                    // recorded press.
                    if (false == this.PreviewDragCommand.RaiseCanExecuteCommand(param))
                    {
                        return;
                    }

                    this.PreviewDragCommand.RaiseExecuteCommand(param);

                    // ドラッグ ＆ ドロップの対象のファイルの一覧
                    List<String> dragPathArray = EventGroupUtil.GetSelectedEventFilePathList(this.SelectedItems, true);
                    // The paths of the selected events travel under the common drag-source key;
                    // this dictionary, not param, is what the global-menu drag carries.
                    Dictionary<String, Object> dataContext = new Dictionary<String, Object>();
                    dataContext.Add(CommonDefine.DragSourceDataParamPathList, dragPathArray);

                    IDataObject gmParam = DragDropEx.CreateGlobalMenuParameter("EventGroup", "EventGroup", DragDropEffects.Copy, DragDropEffects.Copy | DragDropEffects.Move, dataContext);

                    // Only a Move result is written into param, so after a Copy or None the
                    // drag-result format is absent.
                    DragDropEffects effect = DragDropEx.DoDragDropGlobalMenu(CalendarAddOnMain.IBaseUnitController, this, gmParam);

                    if (effect == DragDropEffects.Move)
                    {
                        param.SetData(CalendarConstants.DataFormatDragDropResult, effect);
                    }


                    // AfterDragCommand receives the same param object that PreviewDragCommand saw,
                    // now possibly with the drag result added.
                    if (false == this.AfterDragCommand.RaiseCanExecuteCommand(param))
                    {
                        return;
                    }

                    this.AfterDragCommand.RaiseExecuteCommand(param);

                    // ドラッグ Abort の初期化。
                    lastMouseLeftButtonDownPosition = null;
                    // A completed drag clears the press, so another drag needs a new mouse-down.
                    primaryDraggedItem = null;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            finally
            {
                // コマンドの実行可否を再評価する
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// TempThumbView_QueryContinueDragイベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        void TempThumbView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                FrameworkElement targetItem = e.Source as FrameworkElement;

                if (targetItem == null)
                {
                    return;
                }

                // The parameter is built on every query, before the action is known, and carries
                // no primary item.
                IDataObject dataObject = CreateDragDropParameter(
                                        this.SelectedItems,
                                        null,
                                        CursorInfoHelper.GetCursorPosition());

                // Escape cancels and releasing the left button drops; otherwise the action set by
                // the caller stays, and only Continue raises DraggingCommand.
                if (e.EscapePressed)
                {
                    e.Action = DragAction.Cancel;
                }
                else if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) == 0)
                {
                    e.Action = DragAction.Drop;
                }

                switch (e.Action)
                {
                    case DragAction.Continue:

                        // DraggingCommand is raised each time this query arrives with the Continue
                        // action.
                        if (false == this.DraggingCommand.RaiseCanExecuteCommand(dataObject))
                        {
                            return;
                        }

                        this.DraggingCommand.RaiseExecuteCommand(dataObject);
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// ドラッグ&ドロップ用のパラメータを作成します
        /// </summary>
        /// <param name="selectedItems">選択項目</param>
        /// <param name="primaryItemDataContext">DataContext</param>
        /// <param name="mouseScreenPosition">マウスの位置</param>
        /// <returns>ドラッグ&ドロップ用のパラメータ</returns>
        private static System.Windows.IDataObject CreateDragDropParameter(System.Collections.IList selectedItems, Object primaryItemDataContext, Point? mouseScreenPosition)
        {
            // Keys are added only for non-null inputs, so a receiver must check for DataContext,
            // PrimaryImage and MouseScreenPosition before reading them.
            DataObject param = new DataObject();

            // ドラッグ元のリストが存在する場合のみ採用する
            if (selectedItems != null)
            {
                List<EventGroupThumbnailItemViewModel> list =
                    new List<EventGroupThumbnailItemViewModel>();
                // Only EventGroupThumbnailItemViewModel items are kept, in selection order. For
                // example, three selected items with one of another type give a list of two, and
                // an empty selection still stores an empty list.
                foreach (object item in selectedItems)
                {
                    EventGroupThumbnailItemViewModel model =
                        item as EventGroupThumbnailItemViewModel;
                    if (model != null)
                    {
                        //上書きではなく追加。
                        list.Add(model);
                    }
                }

                // ドラッグ元DataContext
                param.SetData("DataContext", list);
            }
            // ドラッグ対象DataContext
            if (primaryItemDataContext != null)
            {
                param.SetData("PrimaryImage", primaryItemDataContext);
            }

            // マウスポジション
            if (mouseScreenPosition != null)
            {
                // A nullable Point holding a value is boxed as a plain Point, so readers get a
                // Point back.
                param.SetData("MouseScreenPosition", mouseScreenPosition);
            }

            return param;
        }

        /// <summary>
        /// マウスダブルクリックイベントハンドラ
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベントパラメータ</param>
        private void ThumbView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((e == null) || (e.LeftButton != MouseButtonState.Pressed))
                {
                    return;
                }

                // A double click cancels any rename armed by the first click and makes the next
                // mouse-up only reset the flag.
                StopClickTimer();

                canBeEditing = false;
                lastMouseLeftButtonDownPosition = null;
                primaryDraggedItem = null;

                // スクロールバー上でクリックした場合はダブルクリックを発行しない
                ScrollBar scrollBar = ElementTreeUtilities.GetElementFromPosition<ScrollBar>(this, e.GetPosition(this));
                // A double click on a scroll bar only resets the click state above.
                if (scrollBar != null)
                {
                    return;
                }
                //ダブルクリックするものがない場合は何もしない
                if (this.MouseDoubleClickCommand == null)
                {
                    return;
                }
                // ダブルクリックのコマンド実行可能判定
                if (this.MouseDoubleClickCommand.CanExecute(this.SelectedItems) != false)
                {
                    // ダブルクリックのコマンド実行
                    this.MouseDoubleClickCommand.Execute(null);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// 
        /// CallbackOnMouseUpイベントハンドラ。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        public void CallbackOnMouseUp(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, so each armed click raises the rename at
            // most once.
            try
            {
                //TIMER停止
                StopClickTimer();

                //リネームがない場合は、何もしない
                if (this.RenameCommand == null)
                {
                    return;
                }
                //リネーム処理  
                this.RenameCommand.Execute(this.SelectedItem);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// TIMERの作成。
        /// </summary>
        private void SetupTimer()
        {
            //1回クリック用Clock
            clickTimer = new DispatcherTimer();
            //ダブルクリック時間
            uint doubleClickTime = NativeMethods.GetDoubleClickTime();

            // The delay equals the system double-click time, so the rename waits exactly as long
            // as a double click could still arrive.
            clickTimer.Interval = TimeSpan.FromMilliseconds(doubleClickTime);//System使用

            //Timerイベント受け取り用(Tickの追加)
            clickTimer.Tick += CallbackOnMouseUp;
        }

        /// <summary>
        /// Timerの解放。
        /// </summary>
        private void UnSetupTimer()
        {
            if (this.clickTimer != null)
            {
                this.clickTimer.Tick -= CallbackOnMouseUp;
                // With the field null, later Start and Stop calls do nothing.
                this.clickTimer = null;
            }
        }

        /// <summary>
        /// タイマーの開始。
        /// </summary>
        private void StartClickTimer()
        {
            //TIMER開始
            if (clickTimer != null)
            {
                clickTimer.Start();
            }
        }

        /// <summary>
        /// タイマーの停止。
        /// </summary>
        private void StopClickTimer()
        {
            //TIMER停止
            if (clickTimer != null)
            {
                if (clickTimer.IsEnabled)
                {
                    clickTimer.Stop();
                }
            }
        }

        /// <summary>
        /// すべてのアイテムを選択します
        /// </summary>
        protected override void SelectAllItem()
        {
            // Do nothing.
        }
    }
}
