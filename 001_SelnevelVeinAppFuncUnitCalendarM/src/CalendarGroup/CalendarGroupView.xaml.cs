/*
 * Code-behind for a calendar group view that links a year spin box and a month spin box to the
 * SpinJumpYear and SpinJumpMonth dependency properties, keeps the spin buttons' enabled state
 * inside the allowed range, and runs date jumps through the CalendarGroupViewModel in DataContext.
 * Each change to either property, whether from a spin box through its two-way binding or from
 * code, recomputes the button states and copies the value to the view model. OnLoaded creates the
 * command delegates and picks a start date. OnUnloaded saves the scroll viewer's DispDate on the
 * view model, then tears down commands, bindings, handlers and DataContext, so the next load can
 * restore the same position.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Command;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// CalendarGroupView.xaml の相互作用ロジック
    /// </summary>
    public partial class CalendarGroupView : UserControl
    {
        #region Commands & Properties

        /// <summary>
        /// Registered under the name "SpinJumpYear", not the field name, so anything that binds by
        /// name must use "SpinJumpYear". ChangeJumpYearValue runs on every change, including each
        /// value pushed from YearSpinBox.
        /// </summary>
        public static readonly DependencyProperty JumpYearProperty =
            DependencyProperty.Register("SpinJumpYear", typeof(Int32), typeof(CalendarGroupView), new PropertyMetadata(ChangeJumpYearValue));

        public static readonly DependencyProperty JumpMonthProperty =
            DependencyProperty.Register("SpinJumpMonth", typeof(Int32), typeof(CalendarGroupView), new PropertyMetadata(ChangeJumpMonthValue));

        /// <summary>
        /// The resize and set-year/set-month command properties are filled by this class in
        /// OnLoaded and set back to null in OnUnloaded.
        /// </summary>
        public static readonly DependencyProperty UpdateWindowResizingCommandProperty =
            DependencyProperty.Register("UpdateWindowResizingCommand", typeof(ICommand), typeof(CalendarGroupView));

        public static readonly DependencyProperty SetSpinJumpYearCommandProperty =
            DependencyProperty.Register("SetSpinJumpYearCommand", typeof(ICommand), typeof(CalendarGroupView));

        public static readonly DependencyProperty SetSpinJumpMonthCommandProperty =
            DependencyProperty.Register("SetSpinJumpMonthCommand", typeof(ICommand), typeof(CalendarGroupView));

        /// <summary>
        /// UpdateDateFromViewCommand and JumpViewCommand are only read in this class and are never
        /// assigned here. Each call site checks for null, so the step is skipped when nothing has
        /// supplied them.
        /// </summary>
        public static readonly DependencyProperty UpdateDateFromViewCommandProperty =
            DependencyProperty.Register("UpdateDateFromViewCommand", typeof(ICommand), typeof(CalendarGroupView));

        public static readonly DependencyProperty SyncSpinBoxJumpDateCommandProperty =
            DependencyProperty.Register("SyncSpinBoxJumpDateCommand", typeof(ICommand), typeof(CalendarGroupView));

        public static readonly DependencyProperty JumpViewCommandProperty =
            DependencyProperty.Register("JumpViewCommand", typeof(ICommand), typeof(CalendarGroupView));

        /// <summary>
        /// 表示の基準となるパネル
        /// </summary>
        public ItemsControl MainPanel
        {
            get { return mainPanel; }
            set { mainPanel = value; }
        }

        /// <summary>
        /// Set to CalendarViewPanel in the constructor.
        /// </summary>
        private ItemsControl mainPanel;

        /// <summary>
        /// 基準月への移動に指定する年の、遷移先を示す属性
        /// </summary>
        public Int32 SpinJumpYear
        {
            get { return (Int32)GetValue(JumpYearProperty); }
            set { SetValue(JumpYearProperty, value); }
        }

        /// <summary>
        /// UpdateDateFromViewCommandプロパティ
        /// 画面スクロールとカレンダー管理の基準日同期コマンド
        /// </summary>
        public ICommand UpdateDateFromViewCommand
        {
            get { return (ICommand)GetValue(UpdateDateFromViewCommandProperty); }
            set { SetValue(UpdateDateFromViewCommandProperty, value); }
        }

        /// <summary>
        /// SyncSpinBoxJumpDateCommandプロパティ
        /// 画面スクロールとジャンプコントロールの基準日を同期させるコマンド
        /// </summary>
        public ICommand SyncSpinBoxJumpDateCommand
        {
            get { return (ICommand)GetValue(SyncSpinBoxJumpDateCommandProperty); }
            set { SetValue(SyncSpinBoxJumpDateCommandProperty, value); }
        }

        /// <summary>
        /// JumpViewCommandプロパティ
        /// 任意の日付に遷移するコマンド。画面スクロールとジャンプコントロールの基準日の初期化で使用
        /// </summary>
        public ICommand JumpViewCommand
        {
            get { return (ICommand)GetValue(JumpViewCommandProperty); }
            set { SetValue(JumpViewCommandProperty, value); }
        }

        /// <summary>
        /// 基準月への移動に指定する月の、遷移先を示す属性
        /// </summary>
        public Int32 SpinJumpMonth
        {
            get { return (Int32)GetValue(JumpMonthProperty); }
            set { SetValue(JumpMonthProperty, value); }
        }

        /// <summary>
        /// UpdateWindowResizingCommandプロパティ
        /// </summary>
        public ICommand UpdateWindowResizingCommand
        {
            get { return (ICommand)GetValue(UpdateWindowResizingCommandProperty); }
            set { SetValue(UpdateWindowResizingCommandProperty, value); }
        }

        /// <summary>
        /// SetSpinJumpYearCommandプロパティ
        /// </summary>
        public ICommand SetSpinJumpYearCommand
        {
            get { return (ICommand)GetValue(SetSpinJumpYearCommandProperty); }
            set { SetValue(SetSpinJumpYearCommandProperty, value); }
        }

        /// <summary>
        /// SetSpinJumpMonthCommandプロパティ
        /// </summary>
        public ICommand SetSpinJumpMonthCommand
        {
            get { return (ICommand)GetValue(SetSpinJumpMonthCommandProperty); }
            set { SetValue(SetSpinJumpMonthCommandProperty, value); }
        }

        #endregion

        #region Constructors
        public CalendarGroupView()
        {
            try
            {
                // Must run first, because YearSpinBox, MonthSpinBox and CalendarViewPanel are only
                // created by it.
                InitializeComponent();

                // MainPanelへのバインド
                MainPanel = CalendarViewPanel;

                // Two-way binding: the year box's DisplayValue flows into SpinJumpYear, which
                // fires ChangeJumpYearValue. Values assigned to SpinJumpYear in code flow back
                // into the box.
                this.SetBinding(CalendarGroupView.JumpYearProperty,
                    new Binding("DisplayValue") 
                    { 
                        Source = YearSpinBox,
                        Mode = BindingMode.TwoWay,
                    });

                this.SetBinding(CalendarGroupView.JumpMonthProperty,
                    new Binding("DisplayValue")
                    {
                        Source = MonthSpinBox,
                        Mode = BindingMode.TwoWay,
                    });


                // Both boxes share one handler, which tells them apart only by PropertyName.
                // OnUnloaded removes these subscriptions.
                YearSpinBox.PropertyChanged += SpinBoxDataChanged;
                MonthSpinBox.PropertyChanged += SpinBoxDataChanged;

                // OnUnloaded detaches both of these handlers as well as the spin box handlers.
                this.Loaded += OnLoaded;
                this.Unloaded += OnUnloaded;
            }
            catch (VAException)
            {
                // Application exceptions pass through unchanged. Out-of-memory and any other
                // exception are rewrapped, with the original kept as the inner exception. The same
                // pattern is repeated in OnLoaded, SpinBoxDataChanged and ListBoxDoubleClick.
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// OnLoaded(イベント)
        /// </summary>
        /// <param name="sender">UserControlを示すオブジェクト</param>
        /// <param name="e">RoutedEventArgs を格納するオブジェクト</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAOutOfMemoryException">
        /// OutOfMemoryExceptionが発生した場合
        /// </exception>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAUnknownException">
        /// 予期しないExceptionが発生した場合
        /// </exception>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //ジャンプした画面から、カレンダーへ戻ってきたとき、
                //ジャンプコントロールに正しい月数が表示されるよう、
                //年月のEnabledを更新する
                UpdateSpinEnabled(SpinJumpYear, SpinJumpMonth);

                // New command instances are created on each load. The resize command takes a bool
                // parameter; the set-year and set-month commands accept any object and ignore
                // non-Int32 values.
                UpdateWindowResizingCommand = new DelegateCommand<bool>(UpdateWindowResizing);
                SetSpinJumpYearCommand = new DelegateCommand<Object>(SetSpinJumpYear);
                SetSpinJumpMonthCommand = new DelegateCommand<Object>(SetSpinJumpMonth);

                // Sets the date when the scroll side reports one; see
                // ExecuteSyncSpinBoxJumpDateCommand for how a date already in the spin boxes takes
                // precedence.
                SyncSpinBoxJumpDateCommand = new DelegateCommand<Object>(ExecuteSyncSpinBoxJumpDateCommand);

                //ジャンプコントロールの基準日が初期化されてなかったら初期化する
                InitializeDispState();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Teardown order matters: the scroll date is read from the visual tree and stored on the
        /// view model before DataContext is cleared at the end.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            //スクロールビュワーから基準日を取得
            DateTime? dispDateForReconstruct = null;
            // If no CalendarGroupScrollViewer is found, null is stored below, and
            // InitializeDispState on the next load falls through to the other start-date sources.
            CalendarGroupScrollViewer scrollViewer = ElementTreeUtilities.FindVisualChild<CalendarGroupScrollViewer>(this);
            if (scrollViewer != null)
            {
                dispDateForReconstruct = scrollViewer.DispDate;
            }

            // Clearing the commands drops the delegates that point back into this view.
            UpdateWindowResizingCommand = null;
            SetSpinJumpYearCommand = null;
            SetSpinJumpMonthCommand = null;

            SyncSpinBoxJumpDateCommand = null;

            DependencyProperty jumpYearDependencyProperty = CalendarGroupView.JumpYearProperty;
            // Removing the two-way bindings stops spin box changes from reaching the dependency
            // properties and their callbacks after unload.
            if (BindingOperations.IsDataBound(this, jumpYearDependencyProperty))
                BindingOperations.ClearBinding(this, jumpYearDependencyProperty);

            DependencyProperty jumpMonthDependencyProperty = CalendarGroupView.JumpMonthProperty;
            if (BindingOperations.IsDataBound(this, jumpMonthDependencyProperty))
                BindingOperations.ClearBinding(this, jumpMonthDependencyProperty);

            if (YearSpinBox != null)
            {
                YearSpinBox.PropertyChanged -= SpinBoxDataChanged;
            }

            if (MonthSpinBox != null)
            {
                MonthSpinBox.PropertyChanged -= SpinBoxDataChanged;
            }

            CalendarGroupViewModel viewModel = this.DataContext as CalendarGroupViewModel;
            if (viewModel != null)
            {
                // Consumed once by InitializeDispState on the next load, which clears it after
                // jumping to that date.
                viewModel.DispDateForReconstruct = dispDateForReconstruct;
            }

            this.Loaded -= OnLoaded;
            this.Unloaded -= OnUnloaded;

            if (this.DataContext != null)
                this.DataContext = null;
        }

        /// <summary>
        /// Static property-changed callback; it does nothing for senders that are not a
        /// CalendarGroupView. It recomputes the button states from both current values, not only
        /// the new year.
        /// </summary>
        private static void ChangeJumpYearValue(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CalendarGroupView view = sender as CalendarGroupView;
            if (view == null)
                return;

            view.UpdateSpinEnabled(view.SpinJumpYear, view.SpinJumpMonth);

            CalendarGroupViewModel viewModel = view.DataContext as CalendarGroupViewModel;
            if (viewModel != null)
                viewModel.JumpYearForView = view.SpinJumpYear;
        }

        /// <summary>
        /// Counterpart of ChangeJumpYearValue for the month; it pushes the month to
        /// JumpMonthForView.
        /// </summary>
        private static void ChangeJumpMonthValue(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CalendarGroupView view = sender as CalendarGroupView;
            if (view == null)
                return;

            view.UpdateSpinEnabled(view.SpinJumpYear, view.SpinJumpMonth);

            CalendarGroupViewModel viewModel = view.DataContext as CalendarGroupViewModel;
            if (viewModel != null)
                viewModel.JumpMonthForView = view.SpinJumpMonth;
        }

        /// <summary>
        /// A "DecisionValue" change jumps the view to the 1st of the chosen month; the other listed
        /// names only refresh the button states. With SpinJumpYear or SpinJumpMonth still 0, or a
        /// month outside 1 to 12, the DateTime constructor throws, and that exception ends up
        /// wrapped as VAUnknownException.
        /// </summary>
        private void SpinBoxDataChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                    throw new ArgumentNullException("e");

                switch (e.PropertyName)
                {
                    case "DecisionValue":
                        {
                            CalendarGroupViewModel viewModel = this.DataContext as CalendarGroupViewModel;
                            if (viewModel != null)
                            {
                                viewModel.JumpView(new DateTime(SpinJumpYear, SpinJumpMonth, 1), true);
                            }
                            UpdateSpinEnabled(SpinJumpYear, SpinJumpMonth);
                            break;
                        }
                    case "DisplayValue":
                    case "StartValue":
                    case "EndValue":
                        UpdateSpinEnabled(SpinJumpYear, SpinJumpMonth);
                        break;
                    default:
                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Acts only when the left button is pressed and the click came from inside a ListBoxItem,
        /// so double-clicks on empty areas are ignored. The view model's DispChangeCommand runs
        /// only if CanExecute(null) allows it.
        /// </summary>
        private void ListBoxDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                    throw new ArgumentNullException("e");

                if (e.LeftButton != MouseButtonState.Pressed)
                    return;

                System.Windows.Controls.ListBoxItem listBoxItem =
                    ElementTreeUtilities.FindAncestor<System.Windows.Controls.ListBoxItem>((DependencyObject)e.OriginalSource);

                if (listBoxItem != null)
                {
                    CalendarGroupViewModel viewModel = this.DataContext as CalendarGroupViewModel;
                    if (viewModel != null && viewModel.DispChangeCommand.CanExecute(null))
                    {
                        viewModel.DispChangeCommand.Execute(null);
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// 年、月数、日数のEnabledを切り替えるメソッド
        /// </summary>
        /// <param name="year">見せたい年表示</param>
        /// <param name="month">見せたい月数表示</param>
        private void UpdateSpinEnabled(Int32 year, Int32 month)
        {
            // All four buttons are first re-enabled, then only the edge buttons are disabled, so a
            // state left over from an earlier range never sticks.
            YearSpinBox.IsMinusButtonEnabled = true;
            MonthSpinBox.IsMinusButtonEnabled = true;
            YearSpinBox.IsPlusButtonEnabled = true;
            MonthSpinBox.IsPlusButtonEnabled = true;

            // Year limits come from the spin box's own MinValue and MaxValue. Because of the else,
            // only one year button is disabled per call.
            if (year <= YearSpinBox.MinValue)
            {
                YearSpinBox.IsMinusButtonEnabled = false;
            }
            else if (year >= YearSpinBox.MaxValue)
            {
                YearSpinBox.IsPlusButtonEnabled = false;
            }


            CalendarGroupViewModel viewModel = this.DataContext as CalendarGroupViewModel;

            // Without a view model, the month buttons use only the spin box's own range.
            if (viewModel == null)
            {
                if (month <= MonthSpinBox.MinValue)
                {
                    MonthSpinBox.IsMinusButtonEnabled = false;
                    return;
                }
                else if (month >= MonthSpinBox.MaxValue)
                {
                    MonthSpinBox.IsPlusButtonEnabled = false;
                }
                return;
            }

            // Example with StartDate in month 4 of year S and EndDate in month 9 of year E: year S
            // with month 4 disables month-minus here. Year E with month 9, where 9 is above
            // MonthSpinBox.MinValue, disables month-plus in the next block.
            if (year <= viewModel.StartDate.Year) //対象年が、表示対象最小の年と同じだったら月数を判定
            {
                if (month <= viewModel.StartDate.Month)
                {
                    MonthSpinBox.IsMinusButtonEnabled = false;
                }
                else if (month >= MonthSpinBox.MaxValue)
                {
                    MonthSpinBox.IsPlusButtonEnabled = false;
                }
            }

            // At or past the end year the plus limit is EndDate.Month instead of the box maximum.
            // The early returns skip nothing further, because this is the last check.
            if (year >= viewModel.EndDate.Year) //対象年が、表示対象最大の年と同じだったら月数を判定
            {
                if (month <= MonthSpinBox.MinValue)
                {
                    MonthSpinBox.IsMinusButtonEnabled = false;
                    return;
                }
                else if (month >= viewModel.EndDate.Month)
                {
                    MonthSpinBox.IsPlusButtonEnabled = false;
                    return;
                }
            }
            else
            {
                if (month <= MonthSpinBox.MinValue)
                {
                    MonthSpinBox.IsMinusButtonEnabled = false;
                    return;
                }
                else if (month >= MonthSpinBox.MaxValue)
                {
                    MonthSpinBox.IsPlusButtonEnabled = false;
                }
            }
        }
        #endregion

        #region Methods (event delegation)

        /// <summary>
        /// ウィンドウリサイズ中かどうかを通知するイベントデリゲート
        /// </summary>
        /// <param name="isWindowResizing">ViewModelから渡されたウィンドウリサイズ状態</param>
        private void UpdateWindowResizing(bool isWindowResizing)
        {
            // Returns quietly when the panel or its items panel is missing or is not a
            // CalendarViewPanel.
            if (CalendarViewPanel == null)
                return;
            
            CalendarViewPanel viewPanel = CalendarViewPanel.ListBoxGroupViewerItemsPanel as CalendarViewPanel;
            if (viewPanel == null)
                return;

            if (isWindowResizing)
            {
                //リサイズ中
                CalendarViewPanel.Width = CalendarViewPanel.ActualWidth;
                // While resizing, the width is frozen at the current ActualWidth and the items
                // panel is told to stop measuring and arranging, so layout is not redone on every
                // resize step.
                viewPanel.IsStopMeasureAndArrange = true;
            }
            else
            {
                //リサイズ終了
                CalendarViewPanel.Width = double.NaN;
                // After resizing, width returns to automatic (NaN) and one measure pass is forced
                // so the panel lays out once for the final size.
                viewPanel.IsStopMeasureAndArrange = false;
                viewPanel.InvalidateMeasure();
            }

        }

        /// <summary>
        /// Only a boxed Int32 is accepted; null or any other type is ignored. Assigning the value
        /// triggers ChangeJumpYearValue and updates YearSpinBox through the binding.
        /// </summary>
        private void SetSpinJumpYear(Object param)
        {
            if (param is Int32)
            {
                Int32 year = (Int32)param;
                SpinJumpYear = year;
            }
        }

        private void SetSpinJumpMonth(Object param)
        {
            if (param is Int32)
            {
                Int32 month = (Int32)param;
                SpinJumpMonth = month;
            }
        }

        /// <summary>
        /// 画面スクロールとカレンダー管理の基準日を同期させる(SyncSpinBoxJumpDateCommand)
        /// </summary>
        /// <param name="param">引数。基準日として使用する日付</param>
        private void ExecuteSyncSpinBoxJumpDateCommand(Object param)
        {
            // A year or month of 0 means the spin boxes have not been initialized. In that case
            // the parameter must be a DateTime, otherwise nothing happens. Example: with spin
            // values 0 and a parameter of the 15th of August, JumpViewCommand and
            // UpdateDateFromViewCommand receive that date and the boxes become that year and 8.
            // With spin values already set, the parameter is ignored and the 1st of the spin month
            // is used.
            DateTime date = new DateTime();

            if (this.SpinJumpYear == 0 || this.SpinJumpMonth == 0)
            {
                if (param == null || !(param is DateTime))
                    return;

                date = (DateTime)param;

                //ジャンプコントロールの基準日の初期化
                if (this.JumpViewCommand != null && this.JumpViewCommand.CanExecute(date))
                {
                    this.JumpViewCommand.Execute(date);
                }
            }
            else
            {
                //ジャンプコントロールの基準日が有効な場合、ジャンプコントロールの日付を使用する
                date = new DateTime(this.SpinJumpYear, this.SpinJumpMonth, 1);
            }

            // Runs in both branches, after any jump, so the date management side always receives
            // the date that ends up in the spin boxes.
            if (this.UpdateDateFromViewCommand != null && this.UpdateDateFromViewCommand.CanExecute(date))
            {
                this.UpdateDateFromViewCommand.Execute(date);
            }

            //ジャンプコントロールの年月を更新する
            this.SpinJumpYear = date.Year;
            // The year is assigned before the month, so ChangeJumpYearValue fires once while the
            // month is still the old value.
            this.SpinJumpMonth = date.Month;
        }

        /// <summary>
        /// ジャンプコントロールの基準日を初期化する
        /// </summary>
        private void InitializeDispState()
        {
            //ジャンプコントロールの基準日が無効かどうか
            if (this.SpinJumpYear == 0 || this.SpinJumpMonth == 0)
            {
                // Runs only while the spin boxes are unset. With a year and month already present,
                // the current position is kept.
                CalendarGroupViewModel viewModel = this.DataContext as CalendarGroupViewModel;
                if (viewModel == null) 
                    return;

                //スクロールビュワー再構築情報があるかどうか
                if (viewModel.DispDateForReconstruct != null)
                {
                    //ジャンプコントロールの基準日をビュワー再構築情報の基準日に更新する
                    //カレンダー切り替えなど
                    DateTime date = viewModel.DispDateForReconstruct.Value;
                    if (this.JumpViewCommand != null && this.JumpViewCommand.CanExecute(date))
                    {
                        this.JumpViewCommand.Execute(date);
                    }
                    this.SpinJumpYear = date.Year;
                    this.SpinJumpMonth = date.Month;

                    // Cleared so the saved scroll date is used for only one load.
                    viewModel.DispDateForReconstruct = null;
                }
                else
                {
                    //カレンダー画面起動直後など
                    DateTime date = new DateTime();

                    // Order of sources: the saved reconstruct date, then
                    // CurrentDataModel.CalendarDispDate, then the settings' ViewYearMonth (used
                    // only when CalendarDispDate is null), and last the view model's DefaultDate.
                    if (CalendarAddOnMain.Settings.CalendarSettings.ViewYearMonth != null &&
                        CalendarAddOnMain.CurrentDataModel.CalendarDispDate == null)
                    {
                        date = CalendarAddOnMain.Settings.CalendarSettings.ViewYearMonth.Value;
                    }
                    else if (CalendarAddOnMain.CurrentDataModel.CalendarDispDate != null)
                    {
                        //以前表示した基準日を引き継ぐ
                        date = CalendarAddOnMain.CurrentDataModel.CalendarDispDate.Value;

                        //バインド有のため、基準年月日データを初期化しておく
                        CalendarAddOnMain.CurrentDataModel.CalendarDispDate = null;
                    }
                    else
                    {
                        date = viewModel.DefaultDate;
                    }

                    if (this.JumpViewCommand != null && this.JumpViewCommand.CanExecute(date))
                    {
                        this.JumpViewCommand.Execute(date);
                    }

                    // These assignments flow back into the spin boxes through the two-way bindings
                    // and copy the values to the view model through the change callbacks.
                    this.SpinJumpYear = date.Year;
                    this.SpinJumpMonth = date.Month;
                }
            }
        }
        #endregion
    }
}
