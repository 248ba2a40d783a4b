/*
 * Abstract base for calendar view models. It holds the model, a DispChangeCommand bound to this
 * instance, and the UpdateDateFromViewCommand and JumpViewCommand pair created in OnInitialize.
 * Those commands route to virtual Execute methods that do nothing here, so subclasses supply the
 * behavior. The protected jump year, month and day properties clamp their input, write it to the
 * model, and copy the resulting date into
 * CalendarAddOnMain.CurrentDataModel.CurrentJumpControlViewDate when that date exists. Several
 * virtual predicates and actions return true or do nothing by default. DispDateForReconstruct is
 * the slot the view fills on unload and reads on the next load.
 */
using System;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Command;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common
{
    public abstract class CalendarViewModelBase : ViewControllerBase
    {
        /// <summary>
        /// Created in the constructor with this view model as its argument.
        /// </summary>
        private DispChangeCommand dispChangeCommand = null;

        /// <summary>
        /// Modelを示すオブジェクト
        /// </summary>
        private CalendarModelBase model = null;

        public CalendarViewModelBase()
        {
            this.dispChangeCommand = new DispChangeCommand(this);

            IsViewerMouseDown = false;
        }

        /// <summary>
        /// 表示切替コマンドを設定または取得します
        /// </summary>
        public ICommand DispChangeCommand
        {
            get { return this.dispChangeCommand; }
            // The value is cast with as, so assigning any ICommand that is not a DispChangeCommand
            // stores null.
            set { this.dispChangeCommand = value as DispChangeCommand; }
        }

        /// <summary>
        /// Modelを設定または取得します。
        /// </summary>
        public CalendarModelBase Model
        {
            get { return this.model; }
            set
            {
                this.model = value;
                this.OnPropertyChanged("CalendarModelBase");
            }
        }

        /// <summary>
        /// スクロールビューワーがマウス押下操作中かどうか取得または設定
        /// </summary>
        /// <value>
        /// true  : マウス押下中
        /// false : マウス押下中でない
        /// </value>
        public Boolean IsViewerMouseDown
        {
            get;
            set;
        }

        /// <summary>
        /// SyncSpinBoxJumpDateCommandプロパティ
        /// </summary>
        public ICommand SyncSpinBoxJumpDateCommand
        {
            get;
            set;
        }

        private ICommand updateDateFromViewCommand = null;
        /// <summary>
        /// UpdateDateFromViewCommandプロパティ
        /// </summary>
        public ICommand UpdateDateFromViewCommand
        {
            get { return updateDateFromViewCommand; }
            set
            {
                // Notifies only on a real change, so setting the same instance again raises
                // nothing.
                if (updateDateFromViewCommand != value)
                {
                    updateDateFromViewCommand = value;
                    OnPropertyChanged("UpdateDateFromViewCommand");
                 }
            }
        }

        private ICommand jumpViewCommand = null;
        /// <summary>
        /// JumpViewCommandプロパティ
        /// </summary>
        public ICommand JumpViewCommand
        {
            get { return jumpViewCommand; }
            set
            {
                if (jumpViewCommand != value)
                {
                    jumpViewCommand = value;
                    OnPropertyChanged("JumpViewCommand");
                }
            }
        }

        /// <summary>
        /// 現在指定している基準「年」を取得または設定します。
        /// </summary>
        protected virtual Int32 JumpYear
        {
            // Reads and writes go straight to the model, so Model must be set before any jump
            // property is used.
            get
            { return this.model.JumpYear; }
            set
            {
                // The year is clamped to at least 1 but has no upper limit. DateTime.DaysInMonth
                // throws for a year above 9999 or a stored month outside 1 to 12. Example: JumpDay
                // 31 with month 2 of a leap year gives 29 days, so 31 is out of range and the
                // shared date is left unchanged.
                this.model.JumpYear = CheckYearRange(value);

                if (this.model.JumpDay <= DateTime.DaysInMonth((Int32)this.model.JumpYear, (Int32)this.model.JumpMonth))
                {
                    CalendarAddOnMain.CurrentDataModel.CurrentJumpControlViewDate = new DateTime((Int32)this.model.JumpYear, (Int32)this.model.JumpMonth, (Int32)this.model.JumpDay);
                }
            }
        }

        /// <summary>
        /// 現在指定している基準「月」を取得または設定します。
        /// </summary>
        protected virtual Int32 JumpMonth
        {
            get
            { return this.model.JumpMonth; }
            set
            {
                // The month is clamped to 1 to 12 before the same day check as in JumpYear runs.
                this.model.JumpMonth = CheckMonthRange(value);

                if (this.model.JumpDay <= DateTime.DaysInMonth((Int32)this.model.JumpYear, (Int32)this.model.JumpMonth))
                {
                    CalendarAddOnMain.CurrentDataModel.CurrentJumpControlViewDate = new DateTime((Int32)this.model.JumpYear, (Int32)this.model.JumpMonth, (Int32)this.model.JumpDay);
                }
            }
        }

        /// <summary>
        /// 現在指定している基準「日」を取得または設定します。
        /// </summary>
        protected virtual Int32 JumpDay
        {
            get
            { return this.model.JumpDay; }
            set
            {
                // The day is only raised to at least 1. A day past the month's end is stored in
                // the model, but the shared date is not updated.
                this.model.JumpDay = CheckDayRange(value);

                if (this.model.JumpDay <= DateTime.DaysInMonth((Int32)this.model.JumpYear, (Int32)this.model.JumpMonth))
                {
                    CalendarAddOnMain.CurrentDataModel.CurrentJumpControlViewDate = new DateTime((Int32)this.model.JumpYear, (Int32)this.model.JumpMonth, (Int32)this.model.JumpDay);
                }
            }
        }

        /// <summary>
        /// 指定した日付へ表示を移動します。
        /// </summary>
        /// <param name="date">移動先の日付</param>
        internal virtual void JumpView(DateTime date)
        { }

        /// <summary>
        /// 現在表示している日付を取得します。
        /// </summary>
        /// <returns>現在表示している日付。未定義の場合はnull</returns>
        internal virtual DateTime? GetCurrentDate()
        {
            return null;
        }

        /// <summary>
        /// ビュー再構築が必要かを返します。
        /// </summary>
        protected virtual Boolean CanRebuildView()
        {
            // 再構築対象有無判定用の日付判定を、
            // 「設定」ではなくデータベースの最小年月より判定する
            DateTime recalSpanStartDate = new DateTime(System.DateTime.Today.Year, System.DateTime.Today.Month, 1); ;
            // The baseline is the 1st of the current month, or, when images exist, the 1st of the
            // month of the first list entry's TakenDateTime. Example: with the first image taken
            // on the 20th of March, the baseline is the 1st of March, and a StartDate in any
            // earlier month returns true.
            if (this.Model.ImageDataList.Count > 0)
            {
                recalSpanStartDate =
                    new DateTime(
                                this.Model.ImageDataList[0].TakenDateTime.Year,
                                this.Model.ImageDataList[0].TakenDateTime.Month,
                                1);
            }

            Boolean rebuild = false;
            if (this.Model.StartDate < recalSpanStartDate)
            {
                rebuild = true;
            }
            return rebuild;
        }

        /// <summary>
        /// ビュー再構築を実行します。
        /// </summary>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAOutOfMemoryException">
        /// OutOfMemoryExceptionが発生した場合
        /// </exception>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAUnknownException">
        /// 予期しないExceptionが発生した場合
        /// </exception>
        [Obsolete("動的更新対応により、DB更新イベント駆動で再描画するため、このメソッドは廃止します。", true)]
        protected virtual void ExecuteRebuildView()
        {
            // DBに登録されている最小日付からビューを再構築する
            this.CalendarController.RebuildView(true);
        }

        /// <summary>
        /// Clamps to 1 to 12. For example, 0 becomes 1, 13 becomes 12, and 7 stays 7.
        /// </summary>
        protected static int CheckMonthRange(int month)
        {
            if (month < 1)
            {
                return 1;
            }
            else if (12 < month)
            {
                return 12;
            }
            return month;
        }

        /// <summary>
        /// Only the lower bound is enforced. For example, 0 or any negative year becomes 1.
        /// </summary>
        protected static int CheckYearRange(int year)
        {
            if (year < 1)
            {
                return 1;
            }
            return year;
        }

        /// <summary>
        /// Only the lower bound is enforced, so 35 stays 35. The JumpDay setter's DaysInMonth check
        /// then stops that value from reaching the shared date.
        /// </summary>
        protected static int CheckDayRange(int day)
        {
            if (day < 1)
            {
                return 1;
            }
            return day;
        }

        #region Methods(override)

        /// <summary>
        /// 初期化時の処理を行います。
        /// </summary>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAOutOfMemoryException">
        /// OutOfMemoryExceptionが発生した場合
        /// </exception>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAUnknownException">
        /// 予期しないExceptionが発生した場合
        /// </exception>
        protected override void OnInitialize()
        {
            // The base initialization runs first. The commands created here are the ones the view
            // executes, and they reach the two virtual Execute methods at the end of the class.
            base.OnInitialize();
            UpdateDateFromViewCommand = new DelegateCommand<Object>(ExecuteUpdateDateFromViewCommand);
            JumpViewCommand = new DelegateCommand<Object>(ExecuteJumpViewCommand);
        }

        /// <summary>
        /// 初期化解除時の処理を行います。
        /// </summary>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAOutOfMemoryException">
        /// OutOfMemoryExceptionが発生した場合
        /// </exception>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAUnknownException">
        /// 予期しないExceptionが発生した場合
        /// </exception>
        protected override void OnUninitialize()
        {
            base.OnUninitialize();
            // Only UpdateDateFromViewCommand is cleared here; JumpViewCommand keeps its delegate.
            UpdateDateFromViewCommand = null;
        }
        #endregion
        /// <summary>
        /// 表示切替可能かどうかを判定します。
        /// </summary>
        /// <returns></returns>
        internal virtual Boolean CanDispChange()
        {
            // The default allows a display change; subclasses override it to restrict.
            return true;
        }

        /// <summary>
        /// 表示切替 (日→月→年→日)
        /// </summary>
        /// <returns>
        /// true  : 表示切替可能(表示切替実行後)
        /// false : 表示切替不可
        /// </returns>
        internal virtual Boolean DispChange()
        {
            // The default reports success without changing anything.
            return true;
        }

        /// <summary>
        /// 詳細予約一覧画面遷移可能かどうか判定します。
        /// </summary>
        /// <returns>
        /// true ：  遷移可能
        /// false：遷移不可
        /// </returns>
        internal virtual bool CanDispDetail()
        {
            return true;
        }

        /// <summary>
        /// 詳細予約一覧画面に遷移します。
        /// </summary>
        /// <returns>
        /// true ：  遷移可能
        /// false：遷移不可
        /// </returns>
        internal virtual bool DispDetail()
        {
            return true;
        }

        #region IViewControllVariables メンバ
        protected ICommand setKeyboardFocusCommand = null;

        /// <summary>
        /// [IViewControllVariables] フォーカスセットメソッド用コマンド
        /// </summary>
        public ICommand SetKeyboardFocusCommand
        {
            get { return this.setKeyboardFocusCommand; }
            set
            {
                this.setKeyboardFocusCommand = value;
                this.OnPropertyChanged("SetKeyboardFocusCommand");
            }
        }
        #endregion

        #region IViewControllMethods メンバ

        /// <summary>
        /// Does nothing while no focus command has been assigned; otherwise it executes with a null
        /// parameter.
        /// </summary>
        internal override void SetKeyboardFocus()
        {
            if (this.SetKeyboardFocusCommand != null)
                this.SetKeyboardFocusCommand.Execute(null);
        }
        #endregion

        /// <summary>
        /// Empty default that runs when UpdateDateFromViewCommand is executed unless a subclass
        /// overrides it.
        /// </summary>
        protected virtual void ExecuteUpdateDateFromViewCommand(Object param)
        { }

        /// <summary>
        /// Empty default that runs when JumpViewCommand is executed unless a subclass overrides it.
        /// </summary>
        protected virtual void ExecuteJumpViewCommand(Object param)
        { }

        #region Properties

        /// <summary>
        /// 表示切替で再表示した日付を取得または設定
        /// </summary>
        internal DateTime? DispDateForReconstruct { get; set; }
        #endregion
    }
}
