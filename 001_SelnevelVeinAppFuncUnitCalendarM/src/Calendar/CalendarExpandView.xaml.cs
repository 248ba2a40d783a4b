/*
 * Drives a year/month/day jump control for an expanded calendar view by keeping three integer
 * properties two-way bound to the spin boxes' DisplayValue and passing every change on to the
 * CalendarExpandViewController held in DataContext. Each change also works out again which plus
 * and minus buttons are enabled, using the spin box ranges and the controller's StartDate and
 * EndDate. When a spin box reports a DecisionValue change, the entered date is clamped into those
 * limits and passed to JumpDateCommand. Loaded sets up bindings, handlers and commands and
 * restores the shown date; Unloaded removes them and stores the displayed day in
 * DispDateForReconstruct, which the next Loaded reads back. Failures in the constructor, OnLoaded
 * and the spin box and thumbnail handlers are rethrown as VAOutOfMemoryException or
 * VAUnknownException unless they are already a VAException.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar
{
    /// <summary>
    /// Interaction logic for CalendarExpand.xaml.
    /// </summary>
    public partial class CalendarExpandView : UserControl
    {
        #region DependencyProperty

        /// <summary>
        /// JumpDateCommand Dependency Property.
        /// </summary>
        public static readonly DependencyProperty JumpDateCommandProperty =
            DependencyProperty.Register("JumpDateCommand",
                                        typeof(ICommand),
                                        typeof(CalendarExpandView),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets JumpDateCommand.
        /// </summary>
        public ICommand JumpDateCommand
        {
            // OnLoaded binds this property to the DataContext's JumpDateCommand and OnUnloaded
            // clears that binding; while it is null, OnSpinBoxPropertyChanged ignores
            // DecisionValue changes and InitializeDispState skips its jump.
            get { return (ICommand)GetValue(JumpDateCommandProperty); }
            set { SetValue(JumpDateCommandProperty, value); }
        }

        /// <summary>
        /// SpinJumpYear Dependency Property.
        /// </summary>
        public static readonly DependencyProperty SpinJumpYearProperty =
            DependencyProperty.Register("SpinJumpYear",
                                        typeof(int),
                                        typeof(CalendarExpandView),
                                        new PropertyMetadata(new PropertyChangedCallback(ChangeJumpYearValue)));

        /// <summary>
        /// Gets or sets SpinJumpYear.
        /// </summary>
        public int SpinJumpYear
        {
            // Two-way bound to YearSpinBox.DisplayValue, and each change runs ChangeJumpYearValue.
            // The default of 0 is what InitializeDispState and ExecuteSyncSpinBoxJumpDateCommand
            // treat as "not set".
            get { return (int)GetValue(SpinJumpYearProperty); }
            set { SetValue(SpinJumpYearProperty, value); }
        }

        /// <summary>
        /// SpinJumpMonth Dependency Property.
        /// </summary>
        public static readonly DependencyProperty SpinJumpMonthProperty =
            DependencyProperty.Register("SpinJumpMonth",
                                        typeof(int),
                                        typeof(CalendarExpandView),
                                        new PropertyMetadata(new PropertyChangedCallback(ChangeJumpMonthValue)));

        /// <summary>
        /// Gets or sets SpinJumpMonth.
        /// </summary>
        public int SpinJumpMonth
        {
            // Two-way bound to MonthSpinBox.DisplayValue, and each change runs
            // ChangeJumpMonthValue; 0 counts as "not set" here too.
            get { return (int)GetValue(SpinJumpMonthProperty); }
            set { SetValue(SpinJumpMonthProperty, value); }
        }

        /// <summary>
        /// SpinJumpDay Dependency Property.
        /// </summary>
        public static readonly DependencyProperty SpinJumpDayProperty =
            DependencyProperty.Register("SpinJumpDay",
                                        typeof(int),
                                        typeof(CalendarExpandView),
                                        new PropertyMetadata(new PropertyChangedCallback(ChangeJumpDayValue)));

        /// <summary>
        /// Gets or sets SpinJumpDay.
        /// </summary>
        public int SpinJumpDay
        {
            // Two-way bound to DaySpinBox.DisplayValue, and each change runs ChangeJumpDayValue; 0
            // counts as "not set" here too.
            get { return (int)GetValue(SpinJumpDayProperty); }
            set { SetValue(SpinJumpDayProperty, value); }
        }

        /// <summary>
        /// SetSpinJumpYearCommand Dependency Property.
        /// </summary>
        public static readonly DependencyProperty SetSpinJumpYearCommandProperty =
            DependencyProperty.Register("SetSpinJumpYearCommand",
                                        typeof(ICommand),
                                        typeof(CalendarExpandView));

        /// <summary>
        /// Gets or sets SetSpinJumpYearCommand.
        /// </summary>
        public ICommand SetSpinJumpYearCommand
        {
            // Given a new DelegateCommand on each Loaded and set to null on Unloaded, so it only
            // works while the control is loaded; it acts only on a boxed int parameter.
            get { return (ICommand)GetValue(SetSpinJumpYearCommandProperty); }
            set { SetValue(SetSpinJumpYearCommandProperty, value); }
        }

        /// <summary>
        /// SetSpinJumpMonthCommand Dependency Property.
        /// </summary>
        public static readonly DependencyProperty SetSpinJumpMonthCommandProperty =
            DependencyProperty.Register("SetSpinJumpMonthCommand",
                                        typeof(ICommand),
                                        typeof(CalendarExpandView));

        /// <summary>
        /// Gets or sets SetSpinJumpMonthCommand.
        /// </summary>
        public ICommand SetSpinJumpMonthCommand
        {
            get { return (ICommand)GetValue(SetSpinJumpMonthCommandProperty); }
            set { SetValue(SetSpinJumpMonthCommandProperty, value); }
        }

        /// <summary>
        /// SetSpinJumpDayCommand Dependency Property.
        /// </summary>
        public static readonly DependencyProperty SetSpinJumpDayCommandProperty =
            DependencyProperty.Register("SetSpinJumpDayCommand",
                                        typeof(ICommand),
                                        typeof(CalendarExpandView));

        /// <summary>
        /// Gets or sets SetSpinJumpDayCommand.
        /// </summary>
        public ICommand SetSpinJumpDayCommand
        {
            // Has the same lifetime as the year and month setter commands: created in OnLoaded,
            // nulled in OnUnloaded.
            get { return (ICommand)GetValue(SetSpinJumpDayCommandProperty); }
            set { SetValue(SetSpinJumpDayCommandProperty, value); }
        }

        /// <summary>
        /// SyncSpinBoxJumpDateCommand Dependency Property.
        /// </summary>
        public static readonly DependencyProperty SyncSpinBoxJumpDateCommandProperty =
            DependencyProperty.Register("SyncSpinBoxJumpDateCommand",
                                        typeof(ICommand),
                                        typeof(CalendarExpandView));

        /// <summary>
        /// Gets or sets SyncSpinBoxJumpDateCommand.
        /// </summary>
        public ICommand SyncSpinBoxJumpDateCommand
        {
            // Runs ExecuteSyncSpinBoxJumpDateCommand, which takes an optional DateTime parameter;
            // created in OnLoaded and nulled in OnUnloaded like the setter commands.
            get { return (ICommand)GetValue(SyncSpinBoxJumpDateCommandProperty); }
            set { SetValue(SyncSpinBoxJumpDateCommandProperty, value); }
        }

        /// <summary>
        /// UpdateDateFromViewCommand Dependency Property.
        /// </summary>
        public static readonly DependencyProperty UpdateDateFromViewCommandProperty =
            DependencyProperty.Register("UpdateDateFromViewCommand",
                                        typeof(ICommand),
                                        typeof(CalendarExpandView));

        /// <summary>
        /// Gets or sets UpdateDateFromViewCommand.
        /// </summary>
        public ICommand UpdateDateFromViewCommand
        {
            // Nothing in this class assigns this property; ExecuteSyncSpinBoxJumpDateCommand calls
            // it only when it is non-null and CanExecute accepts the date.
            get { return (ICommand)GetValue(UpdateDateFromViewCommandProperty); }
            set { SetValue(UpdateDateFromViewCommandProperty, value); }
        }

        #endregion

        #region Constructor and Finalizer

        /// <summary>
        /// Initializes a new instance of the CalendarExpandView class.
        /// </summary>
        public CalendarExpandView()
        {
            try {
                // Has to run first, because the YearSpinBox, MonthSpinBox and DaySpinBox fields
                // used as binding sources below are only set once the XAML is loaded.
                this.InitializeComponent();

                // Set bindings for DependencyProperty.
                this.SetSpinBoxBindings();

                // Regist event handler for events.
                this.Loaded += this.OnLoaded;
                // Loaded and Unloaded can each fire more than once in a control's life, so
                // OnLoaded sets up again exactly what OnUnloaded removes.
                this.Unloaded += this.OnUnloaded;
            }
            #region Exception handling

            catch (VAException) {
                // A VAException passes through unchanged; any other exception is wrapped with its
                // message, and the original is kept as the inner exception.
                throw;
            } catch (OutOfMemoryException ex) {
                throw new VAOutOfMemoryException(ex.Message, ex);
            } catch (Exception ex) {
                throw new VAUnknownException(ex.Message, ex);
            }

            #endregion
        }

        /// <summary>
        /// Binds the year, month and day properties to their spin boxes' values, both ways.
        /// </summary>
        private void SetSpinBoxBindings()
        {
            // The explicit Source ties the property to the spin box itself rather than to
            // DataContext. Because SetBinding replaces any earlier binding on the same property,
            // the second call from OnLoaded replaces the first.
            this.SetBinding(CalendarExpandView.SpinJumpYearProperty,
                new Binding("DisplayValue") { Source = this.YearSpinBox, Mode = BindingMode.TwoWay });
            this.SetBinding(CalendarExpandView.SpinJumpMonthProperty,
                new Binding("DisplayValue") { Source = this.MonthSpinBox, Mode = BindingMode.TwoWay });
            this.SetBinding(CalendarExpandView.SpinJumpDayProperty,
                new Binding("DisplayValue") { Source = this.DaySpinBox, Mode = BindingMode.TwoWay });
        }

        #endregion

        #region Event handler

        /// <summary>
        /// Called when this instance's visual tree is being constructed.
        /// </summary>
        /// <param name="sender">Control that sent this event.</param>
        /// <param name="e">Event argument.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try {
                // The binding has no Source, so it resolves against DataContext, and the command
                // follows whichever controller is the DataContext while the control is loaded.
                this.SetBinding(JumpDateCommandProperty,
                    new Binding("JumpDateCommand"));
                // Needed again because OnUnloaded clears the three spin bindings.
                this.SetSpinBoxBindings();
                // The handler reacts only to DecisionValue, DisplayValue, StartValue and EndValue;
                // each subscription here is matched by a removal in OnUnloaded.
                this.YearSpinBox.PropertyChanged += this.OnSpinBoxPropertyChanged;
                this.MonthSpinBox.PropertyChanged += this.OnSpinBoxPropertyChanged;
                this.DaySpinBox.PropertyChanged += this.OnSpinBoxPropertyChanged;

                // ボタンの Enabled 状態を初期化する.
                this.UpdateSpinEnabled(this.SpinJumpYear, this.SpinJumpMonth, this.SpinJumpDay);

                // New command instances are made on every load because OnUnloaded sets these
                // properties to null.
                this.SetSpinJumpYearCommand = new DelegateCommand<object>(this.SetSpinJumpYear);
                this.SetSpinJumpMonthCommand = new DelegateCommand<object>(this.SetSpinJumpMonth);
                this.SetSpinJumpDayCommand = new DelegateCommand<object>(this.SetSpinJumpDay);
                this.SyncSpinBoxJumpDateCommand = new DelegateCommand<object>(this.ExecuteSyncSpinBoxJumpDateCommand);
                // Runs after JumpDateCommand is bound so that the restored date can be jumped to;
                // it does nothing when all three spin values are already nonzero.
                this.InitializeDispState();

                // For a non-empty BootMode, OptionStartUp is queued on the dispatcher rather than
                // called here, so it runs after this Loaded handler has returned.
                if (!string.IsNullOrEmpty(CalendarAddOnMain.CurrentDataModel.BootMode)) {
                    Action action = new Action(delegate ()
                    {
                        // BootMode and DataContext are read again when the queued action runs, not
                        // when it is queued; if either no longer applies, OptionStartUp is
                        // skipped.
                        if (!string.IsNullOrEmpty(CalendarAddOnMain.CurrentDataModel.BootMode)) {
                            CalendarExpandViewController controller = this.DataContext as CalendarExpandViewController;
                            if (controller != null) {
                                controller.OptionStartUp();
                            }
                        }
                        // The flag is cleared whether or not OptionStartUp ran.
                        CalendarAddOnMain.CurrentDataModel.IsOptionStartUpAfterExpandViewLoaded = false;
                    });
                    // The action takes no arguments, so an empty argument array is passed.
                    Application.Current.Dispatcher.BeginInvoke(action, new object[0]);
                }
            }
            #region Exception handling

            catch (VAException) {
                throw;
            } catch (OutOfMemoryException ex) {
                throw new VAOutOfMemoryException(ex.Message, ex);
            } catch (Exception ex) {
                throw new VAUnknownException(ex.Message, ex);
            }

            #endregion
        }

        /// <summary>
        /// Called when this instance's visual tree is being destroyed.
        /// </summary>
        /// <param name="sender">Control that sent this event.</param>
        /// <param name="e">Event argument.</param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The displayed day is taken before anything is torn down; it stays null when there is
            // no controller or no CurrentDateViewModel, and the next InitializeDispState then
            // falls back to settings or StartDate.
            var controller = this.DataContext as CalendarExpandViewController;
            DateTime? dispDate = null;
            if (controller != null && controller.CurrentDateViewModel != null) {
                dispDate = controller.CurrentDateViewModel.Day;
            }

            // Clear action binding.
            this.SetSpinJumpYearCommand = null;
            this.SetSpinJumpMonthCommand = null;
            this.SetSpinJumpDayCommand = null;
            this.SyncSpinBoxJumpDateCommand = null;
            // Only the bindings present are cleared; the spin-box bindings are set again on the
            // next Loaded.
            var dpYear = SpinJumpYearProperty;
            // ClearBinding also clears the property's value, so it goes back to its default of 0,
            // and if it was nonzero the change callback runs once more.
            if (BindingOperations.IsDataBound(this, dpYear)) {
                BindingOperations.ClearBinding(this, dpYear);
            }

            var dpMonth = SpinJumpMonthProperty;
            if (BindingOperations.IsDataBound(this, dpMonth)) {
                BindingOperations.ClearBinding(this, dpMonth);
            }

            var dpDay = SpinJumpDayProperty;
            if (BindingOperations.IsDataBound(this, dpDay)) {
                BindingOperations.ClearBinding(this, dpDay);
            }

            // Removes the link to the controller's command; OnLoaded binds it again.
            var dpJd = JumpDateCommandProperty;
            if (BindingOperations.IsDataBound(this, dpJd)) {
                BindingOperations.ClearBinding(this, dpJd);
            }

            // Each spin box field is checked for null before its handler is removed.
            if (this.YearSpinBox != null) {
                this.YearSpinBox.PropertyChanged -= this.OnSpinBoxPropertyChanged;
            }
            if (this.MonthSpinBox != null) {
                this.MonthSpinBox.PropertyChanged -= this.OnSpinBoxPropertyChanged;
            }
            if (this.DaySpinBox != null) {
                this.DaySpinBox.PropertyChanged -= this.OnSpinBoxPropertyChanged;
            }

            if (controller != null) {
                // Stored on the controller rather than on this view, so InitializeDispState can
                // restore the same day on the next Loaded.
                controller.DispDateForReconstruct = dispDate;
            }
        }

        /// <summary>
        /// OnSpinBox's property has changed is processed.
        /// </summary>
        /// <param name="sender">Event issuing object.</param>
        /// <param name="e">Event parameters.</param>
        private void OnSpinBoxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try {
                #region Check parameter

                if (e == null) {
                    throw new ArgumentNullException("e");
                }

                #endregion

                // Only DecisionValue leads to clamping and a jump; the three value and range
                // properties only refresh the buttons, and all other names are ignored.
                switch (e.PropertyName) {
                    case "DecisionValue":
                        // With no jump command bound, the method returns before any clamping, so
                        // the entered values are left as they are.
                        if (this.JumpDateCommand == null) {
                            return;
                        }

                        // These properties mirror the spin boxes' DisplayValue through the two-way
                        // bindings, so they hold what the user entered.
                        int year = this.SpinJumpYear;
                        int month = this.SpinJumpMonth;
                        int day = this.SpinJumpDay;

                        // 入力した数値が範囲外だった場合の補正処理を行う.
                        if (year < this.YearSpinBox.MinValue) {
                            // Writing the corrected value back pushes it into the spin box through
                            // the binding and runs ChangeJumpYearValue. For example, with MaxValue
                            // 2099 an entry of 2150 becomes 2099.
                            year = (int)this.YearSpinBox.MinValue;
                            this.SpinJumpYear = year;
                        } else if (year > this.YearSpinBox.MaxValue) {
                            year = (int)this.YearSpinBox.MaxValue;
                            this.SpinJumpYear = year;
                        }
                        // Year and month are clamped before the day because DateTime.DaysInMonth
                        // throws ArgumentOutOfRangeException for a month outside 1 to 12 or a year
                        // outside 1 to 9999; that exception would be rethrown as
                        // VAUnknownException.
                        if (month < this.MonthSpinBox.MinValue) {
                            month = (int)this.MonthSpinBox.MinValue;
                            this.SpinJumpMonth = month;
                        } else if (month > this.MonthSpinBox.MaxValue) {
                            month = (int)this.MonthSpinBox.MaxValue;
                            this.SpinJumpMonth = month;
                        }
                        // The upper bound for the day comes from the real month length, not from
                        // DaySpinBox.MaxValue. For example, 2024/2/31 becomes 2024/2/29, and
                        // 2023/2/31 becomes 2023/2/28.
                        if (day < this.DaySpinBox.MinValue) {
                            day = (int)this.DaySpinBox.MinValue;
                            this.SpinJumpDay = day;
                        } else if (day > DateTime.DaysInMonth(year, month)) {
                            day = DateTime.DaysInMonth(year, month);
                            this.SpinJumpDay = day;
                        }

                        // 指定された日付が表示範囲内かチェックして処理を分ける.
                        DateTime temp = new DateTime(year, month, day);
                        // new DateTime() is DateTime.MinValue. Without a controller both limits
                        // stay at that value, so almost any entered date is pulled back to
                        // 0001/1/1 by the check below.
                        DateTime startDate = new DateTime();
                        DateTime endDate = new DateTime();
                        CalendarExpandViewController controller = this.DataContext as CalendarExpandViewController;
                        if (controller != null) {
                            startDate = controller.StartDate;
                            endDate = controller.EndDate;
                        }
                        // A date outside the controller's range is moved to the nearer limit. With
                        // a range of 2020/4/1 to 2021/3/31, an entry of 2019/12/5 becomes 2020/4/1
                        // and the three spin values are rewritten, each running its own change
                        // callback.
                        if (temp.CompareTo(startDate) < 0) {
                            // 表示範囲より前
                            temp = startDate;
                            this.SpinJumpYear = temp.Year;
                            this.SpinJumpMonth = temp.Month;
                            this.SpinJumpDay = temp.Day;
                        } else if (temp.CompareTo(endDate) > 0) {
                            // 表示範囲より後
                            temp = endDate;
                            this.SpinJumpYear = temp.Year;
                            this.SpinJumpMonth = temp.Month;
                            this.SpinJumpDay = temp.Day;
                        }

                        // Runs once more after all corrections, because the per-property callbacks
                        // above saw the values only partly updated.
                        this.UpdateSpinEnabled(this.SpinJumpYear, this.SpinJumpMonth, this.SpinJumpDay);
                        // The possibly corrected date is the one passed to the jump.
                        if (this.JumpDateCommand.CanExecute(temp)) {
                            this.JumpDateCommand.Execute(temp);
                        }
                        break;

                    // These changes alter only values or ranges, so only the button states are
                    // recalculated; no jump happens.
                    case "DisplayValue":
                    case "StartValue":
                    case "EndValue":
                        this.UpdateSpinEnabled(this.SpinJumpYear, this.SpinJumpMonth, this.SpinJumpDay);
                        break;

                    default:
                        return;
                }
            }
            #region Exception handling

            catch (VAException) {
                throw;
            } catch (OutOfMemoryException ex) {
                throw new VAOutOfMemoryException(ex.Message, ex);
            } catch (Exception ex) {
                throw new VAUnknownException(ex.Message, ex);
            }
            #endregion
        }

        /// <summary>
        /// Thumbnail's image size is changed is processed.
        /// </summary>
        /// <param name="sender">Event issuing object.</param>
        /// <param name="e">Event parameters.</param>
        private void OnThumbnailImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Copies an image's new rendered size to the CalendarExpandDayItemViewModel it is
            // bound to. An Image with any other DataContext is ignored, while a sender that is not
            // an Image throws, and that exception is rethrown as VAUnknownException.
            try {
                #region Check parameter

                if (e == null) {
                    throw new ArgumentNullException("e");
                }

                Image image = sender as Image;
                if (image == null) {
                    throw new ArgumentException("sender");
                }

                #endregion

                CalendarExpandDayItemViewModel viewModel = image.DataContext as CalendarExpandDayItemViewModel;
                if (viewModel == null) {
                    return;
                }

                // The size is copied into a new Size from the event's NewSize.
                viewModel.ThumbnailImageActualSize = new Size(e.NewSize.Width, e.NewSize.Height);
            }
            #region Exception handling

            catch (VAException) {
                throw;
            } catch (OutOfMemoryException ex) {
                throw new VAOutOfMemoryException(ex.Message, ex);
            } catch (Exception ex) {
                throw new VAUnknownException(ex.Message, ex);
            }
            #endregion
        }
        #endregion

        #region DependencyProperty ChangeCallback

        /// <summary>
        /// SpinJumpYear Dependency Property ChangeCallback.
        /// </summary>
        /// <param name="sender">Event object.</param>
        /// <param name="e">EventArgs.</param>
        private static void ChangeJumpYearValue(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            #region Check parameter

            if (sender == null) {
                throw new ArgumentNullException("sender");
            }

            #endregion

            // The callback is registered only on this class, so a sender of another type can only
            // come from a direct call.
            CalendarExpandView expandView = sender as CalendarExpandView;
            if (expandView == null) {
                throw new ArgumentException("sender");
            }

            // Without a controller in DataContext the callback stops before the button refresh as
            // well as before the controller update, so during that time the buttons are not
            // refreshed by property changes.
            CalendarExpandViewController controller = expandView.DataContext as CalendarExpandViewController;
            if (controller == null) {
                return;
            }

            // SpinBoxのボタンを動的に変更する.
            expandView.UpdateSpinEnabled(expandView.SpinJumpYear, expandView.SpinJumpMonth, expandView.SpinJumpDay);

            // The button states are updated first and the controller is updated afterwards; the
            // full year, month and day are read from the properties rather than from e.NewValue.
            controller.JumpYearForView = expandView.SpinJumpYear;
        }

        /// <summary>
        /// SpinJumpMonth Dependency Property ChangeCallback.
        /// </summary>
        /// <param name="sender">Event object.</param>
        /// <param name="e">EventArgs.</param>
        private static void ChangeJumpMonthValue(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            #region Check parameter

            if (sender == null) {
                throw new ArgumentNullException("sender");
            }

            #endregion

            CalendarExpandView expandView = sender as CalendarExpandView;
            if (expandView == null) {
                throw new ArgumentException("sender");
            }

            CalendarExpandViewController controller = expandView.DataContext as CalendarExpandViewController;
            if (controller == null) {
                return;
            }

            // SpinBoxのボタンを動的に変更する.
            expandView.UpdateSpinEnabled(expandView.SpinJumpYear, expandView.SpinJumpMonth, expandView.SpinJumpDay);

            // Same order as the year callback: the buttons first, then the month is passed on to
            // the controller.
            controller.JumpMonthForView = expandView.SpinJumpMonth;
        }

        /// <summary>
        /// SpinJumpDay Dependency Property ChangeCallback.
        /// </summary>
        /// <param name="sender">Event object.</param>
        /// <param name="e">EventArgs.</param>
        private static void ChangeJumpDayValue(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            #region Check parameter

            if (sender == null) {
                throw new ArgumentNullException("sender");
            }

            #endregion

            CalendarExpandView expandView = sender as CalendarExpandView;
            if (expandView == null) {
                throw new ArgumentException("sender");
            }

            CalendarExpandViewController controller = expandView.DataContext as CalendarExpandViewController;
            if (controller == null) {
                return;
            }

            // SpinBoxのボタンを動的に変更する.
            expandView.UpdateSpinEnabled(expandView.SpinJumpYear, expandView.SpinJumpMonth, expandView.SpinJumpDay);

            // Same order as the year callback: the buttons first, then the day is passed on to the
            // controller.
            controller.JumpDayForView = expandView.SpinJumpDay;
        }
        #endregion

        #region Private Method.

        /// <summary>
        /// Update Calendar Spin button enabled.
        /// </summary>
        /// <param name="year">Display year.</param>
        /// <param name="month">Display month.</param>
        /// <param name="day">Display day.</param>
        private void UpdateSpinEnabled(int year, int month, int day)
        {
            // まず、有効にする.
            this.YearSpinBox.IsMinusButtonEnabled = true;
            // Every button is enabled first and then selectively disabled, so each call works out
            // the state from scratch and no earlier call's result carries over.
            this.MonthSpinBox.IsMinusButtonEnabled = true;
            this.DaySpinBox.IsMinusButtonEnabled = true;
            this.YearSpinBox.IsPlusButtonEnabled = true;
            this.MonthSpinBox.IsPlusButtonEnabled = true;
            this.DaySpinBox.IsPlusButtonEnabled = true;

            // 年の処理.
            if (year <= this.YearSpinBox.MinValue) {
                // With else-if, at most one year button is disabled; if MinValue equals MaxValue,
                // only minus is turned off.
                this.YearSpinBox.IsMinusButtonEnabled = false;
            } else if (year >= this.YearSpinBox.MaxValue) {
                this.YearSpinBox.IsPlusButtonEnabled = false;
            }

            // 月の処理.
            CalendarExpandViewController controller = this.DataContext as CalendarExpandViewController;
            // In the controller's first year, the month minus button is disabled at or before the
            // start month. For StartDate 2020/4/1, year 2020 and month 4 turn minus off.
            if (controller != null) {
                if (year <= controller.StartDate.Year) {
                    if (month <= controller.StartDate.Month) {
                        this.MonthSpinBox.IsMinusButtonEnabled = false;
                    } else if (month >= this.MonthSpinBox.MaxValue) {
                        this.MonthSpinBox.IsPlusButtonEnabled = false;
                    }
                }
            }

            // This block runs after the start-year block and can only disable more buttons. For an
            // EndDate of 2021/3/31, year 2021 and month 3 turn month plus off, while a year before
            // 2021 uses only the spin box range.
            if (controller != null) {
                if (year >= controller.EndDate.Year) {
                    if (month <= this.MonthSpinBox.MinValue) {
                        this.MonthSpinBox.IsMinusButtonEnabled = false;
                    } else if (month >= controller.EndDate.Month) {
                        this.MonthSpinBox.IsPlusButtonEnabled = false;
                    }
                } else {
                    if (month <= this.MonthSpinBox.MinValue) {
                        this.MonthSpinBox.IsMinusButtonEnabled = false;
                    } else if (month >= this.MonthSpinBox.MaxValue) {
                        this.MonthSpinBox.IsPlusButtonEnabled = false;
                    }
                }
            } else {
                // Without a controller, the month buttons follow only the MonthSpinBox range.
                if (month <= this.MonthSpinBox.MinValue) {
                    this.MonthSpinBox.IsMinusButtonEnabled = false;
                } else if (month >= this.MonthSpinBox.MaxValue) {
                    this.MonthSpinBox.IsPlusButtonEnabled = false;
                }
            }
            
            // 日の処理.
            if (day <= this.DaySpinBox.MinValue) {
                // When the day is at its minimum, only minus is disabled and the plus check below
                // is skipped.
                this.DaySpinBox.IsMinusButtonEnabled = false;
            } else {
                if (year == 0) {
                    // A year or month of 0 is the unset default and is seen while the three
                    // properties are being assigned one by one; each is replaced with its spin box
                    // minimum so that DaysInMonth does not throw.
                    year = (int)this.YearSpinBox.MinValue;
                }
                if (month == 0) {
                    month = (int)this.MonthSpinBox.MinValue;
                }
                if (month > this.MonthSpinBox.MaxValue) {
                    month = (int)this.MonthSpinBox.MaxValue;
                }

                // The plus limit is the real month length, so 2023/2/28 disables plus while
                // 2024/2/28 does not. The check uses >=, so a day past the end, such as 31 in
                // April, also disables it.
                if (day >= DateTime.DaysInMonth(year, month)) {
                    this.DaySpinBox.IsPlusButtonEnabled = false;
                }
            }
        }

        /// <summary>
        /// Set jump year.
        /// </summary>
        /// <param name="param">Year value of type of int.</param>
        private void SetSpinJumpYear(object param)
        {
            // A parameter that is not a boxed int, such as a string, is ignored. The value is not
            // clamped here; clamping only happens when a spin box reports DecisionValue.
            if (param is int) {
                int value = (int)param;
                this.SpinJumpYear = value;
            }
        }

        /// <summary>
        /// Set jump month.
        /// </summary>
        /// <param name="param">Month value of type of int.</param>
        private void SetSpinJumpMonth(object param)
        {
            if (param is int) {
                int value = (int)param;
                this.SpinJumpMonth = value;
            }
        }

        /// <summary>
        /// Set jump day.
        /// </summary>
        /// <param name="param">Day value of type of int.</param>
        private void SetSpinJumpDay(object param)
        {
            if (param is int) {
                int value = (int)param;
                this.SpinJumpDay = value;
            }
        }

        /// <summary>
        /// Execute sync jumpdate for spin box.
        /// </summary>
        /// <param name="param">Date for sync jumpdate.</param>
        private void ExecuteSyncSpinBoxJumpDateCommand(object param)
        {
            // With all three spin values set, the date is built from them; otherwise a DateTime
            // parameter is used, and with neither the method returns without doing anything.
            DateTime jumpDate = DateTime.MinValue;

            // Use the parameter only when the spin values are not set.
            if (this.SpinJumpYear == 0 || this.SpinJumpMonth == 0 || this.SpinJumpDay == 0) {
                if (param != null && param is DateTime) {
                    jumpDate = (DateTime)param;
                } else {
                    return;
                }
            } else {
                // new DateTime throws ArgumentOutOfRangeException when the three values do not
                // form a real date, for example 2023, 2, 30.
                jumpDate = new DateTime(this.SpinJumpYear, this.SpinJumpMonth, this.SpinJumpDay);
            }

            // The update command is optional and is asked through CanExecute first.
            if (this.UpdateDateFromViewCommand != null) {
                if (this.UpdateDateFromViewCommand.CanExecute(jumpDate)) {
                    this.UpdateDateFromViewCommand.Execute(jumpDate);
                }
            }

            // The spin values are written back even when the update command is missing or
            // declines, so the spin boxes always show jumpDate. Each assignment runs its change
            // callback.
            this.SpinJumpYear = jumpDate.Year;
            this.SpinJumpMonth = jumpDate.Month;
            this.SpinJumpDay = jumpDate.Day;
        }

        /// <summary>
        /// Set the initial display state when updating SpinJump.
        /// </summary>
        private void InitializeDispState()
        {
            // SpinJumpXXXがブレていたら初期化する.
            if (this.SpinJumpYear == 0 || this.SpinJumpMonth == 0 || this.SpinJumpDay == 0) {
                // The date to restore is chosen in this order: the day saved by OnUnloaded, then
                // the ViewDate and JumpControlViewDate settings when CalendarDispDate is null,
                // then the controller's StartDate. Without a controller nothing is set.
                CalendarExpandViewController controller = this.DataContext as CalendarExpandViewController;
                if (controller != null) {
                    // 再構築前の値を取得しておく.
                    DateTime dateTime;
                    DateTime? dispTime = controller.DispDateForReconstruct;
                    if (dispTime != null) {
                        dateTime = dispTime.Value;
                        
                        // The jump runs before the spin values are written, so the callbacks pass
                        // the new values to a controller that is already showing the restored day.
                        if (this.JumpDateCommand != null) {
                            if (this.JumpDateCommand.CanExecute(dateTime)) {
                                this.JumpDateCommand.Execute(dateTime);
                            }
                        }
                        // The three assignments each run a change callback, so UpdateSpinEnabled
                        // first sees the new year together with the old month and day; only the
                        // last callback sees the full date.
                        this.SpinJumpYear = dateTime.Year;
                        this.SpinJumpMonth = dateTime.Month;
                        this.SpinJumpDay = dateTime.Day;

                        // 以後新規に開かれたウィンドウでは初期化する.
                        controller.DispDateForReconstruct = null;
                    } else {
                        // setDay is the date passed to JumpDateCommand and displayDay is what the
                        // spin boxes show; they come from separate settings, so they can differ,
                        // while in the StartDate case they are the same.
                        DateTime setDay;
                        DateTime displayDay;
                        // 設定が有効であれば設定値から算出する.
                        if (CalendarAddOnMain.Settings.CalendarSettings.ViewDate != null 
                            && CalendarAddOnMain.Settings.CalendarSettings.JumpControlViewDate != null 
                            && CalendarAddOnMain.CurrentDataModel.CalendarDispDate == null) {

                            // Value is read only after both nullable settings have been checked as
                            // non-null in the condition above.
                            setDay = CalendarAddOnMain.Settings.CalendarSettings.ViewDate.Value;
                            displayDay = CalendarAddOnMain.Settings.CalendarSettings.JumpControlViewDate.Value;
                        // 設定値が未設定 or 切替リストを選択した際画面回転している場合は
                        // Jumpコントロールの値(年/月/日)はサムネイル先頭日を指している.
                        } else {
                            setDay = controller.StartDate;
                            displayDay = controller.StartDate;
                        }

                        // As in the restore branch, the jump is skipped when no command is bound
                        // or CanExecute declines, but the spin values are still set below.
                        if (this.JumpDateCommand != null) {
                            if (this.JumpDateCommand.CanExecute(setDay)) {
                                this.JumpDateCommand.Execute(setDay);
                            }
                        }
                        // These writes go through the bindings into the spin boxes and, through
                        // the callbacks, into the controller's JumpYearForView, JumpMonthForView
                        // and JumpDayForView.
                        this.SpinJumpYear = displayDay.Year;
                        this.SpinJumpMonth = displayDay.Month;
                        this.SpinJumpDay = displayDay.Day;
                    }
                }
            }
        }

        #endregion
    }
}
