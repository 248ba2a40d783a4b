/*
 * Controller of the month view, the default screen of the calendar. It turns the shared calendar
 * model into one CalendarGroupMonthViewModel per month, owns the event labels (event bars) of the
 * months, keeps the month shown and the jump control in step, and serves the gestures of the month
 * view: open a day in the expanded view, register or edit an event from the selected days,
 * show/hide the event bars, print, rename, delete, rating and select all.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// カレンダーグループ(月)表示のコントローラーです。
    /// </summary>
    internal class CalendarGroupViewModel : CalendarViewModelBase
    {
        #region フィールド

        /// <summary>イベントラベル(イベント帯)の管理</summary>
        private EventLabelController eventLabelController;

        /// <summary>表示中の月</summary>
        private DateTime dispDate;

        /// <summary>イベント名の変更完了コマンド</summary>
        private ICommand renameCompleteCommand;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CalendarGroupViewModel()
        {
            // The list is created before the PropertyChanged handler is attached and before any
            // model arrives, because InitializeMonthViewModelList, ClearMonthViewModelList and the
            // selection queries all enumerate it without a null check.
            this.MonthViewModeList = new ObservableCollection<CalendarGroupMonthViewModel>();
            // This first controller only covers the time before a model is set, so that
            // ExecuteShowEvent and UpdateEventBar have an object to call.
            // InitializeMonthViewModelList replaces it with a fresh one each time the model
            // changes, passing the same cached rename command.
            this.eventLabelController = new EventLabelController(this.RenameCompleteCommand);

            // The model is set after construction (object initializer), so the month list is
            // built from this handler.
            this.PropertyChanged += this.OnCalendarGroupViewModelPropertyChanged;
            this.CreateContextMenuItems();
        }

        #endregion

        #region プロパティ

        /// <summary>表示する月のリスト</summary>
        public ObservableCollection<CalendarGroupMonthViewModel> MonthViewModeList { get; private set; }

        /// <summary>表示範囲の開始日</summary>
        public DateTime StartDate
        {
            // With no model this returns default(DateTime) instead of throwing, so a binding that
            // reads it before the model is set still gets a value.
            get { return this.Model == null ? default(DateTime) : this.Model.StartDate; }
        }

        /// <summary>表示範囲の最終月（月初日）。ビューアは月の先頭日と比べる</summary>
        public DateTime EndDate
        {
            // The end is cut back to the first of its month so that JumpView can compare month
            // starts directly. For example, a model EndDate of 2020-03-17 gives 2020-03-01, and a
            // jump to 2020-03-20 (month 2020-03-01) is then not greater than EndDate and is kept.
            get { return this.Model == null ? default(DateTime) : DateUtil.GetMonthStartDay(this.Model.EndDate); }
        }

        /// <summary>初期表示日</summary>
        public DateTime DefaultDate
        {
            // Unlike StartDate and EndDate there is no null fallback here, so Model must already
            // be set when this is read or written, for example by CreateView.
            get { return this.Model.DefaultDate; }
            set { this.Model.DefaultDate = value; }
        }

        /// <summary>
        /// 表示中の月。モデルと、設定に保存する表示年月にも書き込みます。
        /// </summary>
        public DateTime DispDate
        {
            get
            {
                return this.dispDate;
            }
            set
            {
                // The field is written before anything else, so a handler of the "DispDate"
                // notification at the end reads the new value.
                this.dispDate = value;

                // The month is pushed into the model only when it is a CalendarModel; with any
                // other model type only the local field and the shared data model change.
                CalendarModel calendarModel = this.Model as CalendarModel;
                if (calendarModel != null)
                {
                    calendarModel.DispDate = value;
                }

                // CurrentDataModel is checked for null before it is written, so this setter can
                // run before the shared data model exists.
                if (CalendarAddOnMain.CurrentDataModel != null)
                {
                    CalendarAddOnMain.CurrentDataModel.CurrentViewYearMonth = value;
                }

                this.OnPropertyChanged("DispDate");
            }
        }

        /// <summary>
        /// 表示後にフォーカスする日 (拡大表示から戻った時)
        /// </summary>
        public DateTime? DefaultFocusDay { get; set; }

        /// <summary>
        /// 日付スピンボックスの年 (ビューからの設定用)
        /// </summary>
        public int JumpYearForView
        {
            // This calls base.JumpYear directly, which skips the override below, so a year typed
            // in the spin box is not sent back to the spin box through SetSpinJumpYearCommand.
            set { base.JumpYear = value; }
        }

        /// <summary>
        /// 日付スピンボックスの月 (ビューからの設定用)
        /// </summary>
        public int JumpMonthForView
        {
            // This calls base.JumpMonth directly for the same reason, so the month is not echoed
            // back through SetSpinJumpMonthCommand.
            set { base.JumpMonth = value; }
        }

        /// <summary>年スピンボックスを更新するコマンド (ビューから設定)</summary>
        public ICommand SetSpinJumpYearCommand { get; set; }

        /// <summary>月スピンボックスを更新するコマンド (ビューから設定)</summary>
        public ICommand SetSpinJumpMonthCommand { get; set; }

        /// <summary>表示中の月をすべて選択するコマンド (ビューアーから設定)</summary>
        public ICommand SelectAllItemsCommand { get; set; }

        /// <summary>ビューアーの内部状態を初期化するコマンド (ビューアーから設定)</summary>
        public ICommand ResetInternalValueCommand { get; set; }

        /// <summary>
        /// イベント名の変更完了コマンド。パラメータはイベントラベルと新しい名前の組です。
        /// </summary>
        internal ICommand RenameCompleteCommand
        {
            get
            {
                // The command is created once and cached. The constructor and every
                // EventLabelController made later therefore share one instance, and all rename
                // completions end in ExecuteRenameComplete.
                if (this.renameCompleteCommand == null)
                {
                    this.renameCompleteCommand = new DelegateCommand<object>(this.ExecuteRenameComplete);
                }

                return this.renameCompleteCommand;
            }
        }

        #endregion

        #region 表示

        /// <summary>
        /// ビューを作成します。
        /// </summary>
        public override void CreateView(Window owner, CalendarController controller)
        {
            base.CreateView(owner, controller);
            // The field is set directly, not through DispDate, so this first value reaches neither
            // the model nor CurrentDataModel and raises no notification. It needs Model to be set,
            // because DefaultDate reads it.
            this.dispDate = DateUtil.GetMonthStartDay(this.DefaultDate);
        }

        /// <summary>
        /// 表示のたびに、イベント帯を最後に選ばれた表示状態にします (他のビューで選ばれた場合も)。
        /// 拡大表示から戻る時は、フォーカスする日の月をビューの読み込み時の表示月にします。
        /// </summary>
        public override void SetDefaultDisp()
        {
            // The target of an earlier visit is dropped, so the new viewer does not replay it and
            // clear DefaultFocusDay on a month that is not shown.
            this.JumpTarget = null;
            // When the view is shown again with a day to focus, that day is handed on as
            // DispDateForReconstruct. Otherwise the earlier value of that property is left as it
            // was.
            if (this.DefaultFocusDay != null)
            {
                this.DispDateForReconstruct = this.DefaultFocusDay;
            }

            // The visibility is read from the shared data model on each display, so the current
            // event-bar controller matches the state chosen last.
            this.ExecuteShowEvent(CalendarAddOnMain.CurrentDataModel.CurrentEventBarVisibility);
        }

        /// <summary>
        /// 前回の表示状態を復元します (イベント帯の表示状態)。
        /// </summary>
        internal override void RestoreDisp()
        {
            // The saved setting is copied into the shared data model first. SetDefaultDisp and
            // InitializeMonthViewModelList read the shared value later, so they use the restored
            // state.
            EventBarVisibility visibility = CalendarAddOnMain.Settings.CalendarSettings.EventBarVisibility;
            CalendarAddOnMain.CurrentDataModel.CurrentEventBarVisibility = visibility;
            this.ExecuteShowEvent(visibility);
        }

        /// <summary>
        /// 指定した日付の月へ表示を移動します。
        /// </summary>
        internal override void JumpView(DateTime date)
        {
            this.JumpView(date, false);
        }

        /// <summary>
        /// 指定した日付の月へ表示を移動します。範囲外の日付は範囲の端の月になります。
        /// </summary>
        /// <param name="date">移動先の日付</param>
        /// <param name="isFromJumpControl">true: 日付スピンボックスからの移動 (スピンボックスへは戻さない)</param>
        internal void JumpView(DateTime date, bool isFromJumpControl)
        {
            // With no model, or while the mouse is held down in the viewer, the jump is dropped,
            // not deferred: DispDate, the spin boxes and JumpTarget stay unchanged.
            if (this.Model == null || this.IsViewerMouseDown)
            {
                return;
            }

            // The date is cut to its month start and clamped to the range. StartDate is cut as
            // well because it may fall mid-month. Example: StartDate 2019-04-10 and EndDate
            // 2020-03-01; a date of 2019-01-15 gives 2019-01-01, which is below 2019-04-01, so
            // 2019-04-01 is used; a date of 2021-07-02 gives 2020-03-01.
            DateTime month = DateUtil.GetMonthStartDay(date);
            if (month < DateUtil.GetMonthStartDay(this.StartDate))
            {
                month = DateUtil.GetMonthStartDay(this.StartDate);
            }
            else if (month > this.EndDate)
            {
                month = this.EndDate;
            }

            // When no month view model has this month, for example because the list is still
            // empty, target is null and JumpTarget ends up null.
            CalendarGroupMonthViewModel target = this.MonthViewModeList.FirstOrDefault(item => item.Month == month);
            // The month goes through the property, so the model, the shared data model and the
            // "DispDate" notification all follow.
            this.DispDate = month;

            // A jump that came from the spin box writes the base properties only, so the value is
            // not pushed back into the spin box. Any other jump goes through the overrides, which
            // update the spin boxes.
            if (isFromJumpControl)
            {
                base.JumpYear = month.Year;
                base.JumpMonth = month.Month;
            }
            else
            {
                this.JumpYear = month.Year;
                this.JumpMonth = month.Month;
            }

            // Set again even when it is the same month, so the viewer scrolls back to it.
            if (this.JumpTarget == target)
            {
                this.JumpTarget = null;
            }

            this.JumpTarget = target;
        }

        /// <summary>
        /// 現在表示している月を取得します。
        /// </summary>
        internal override DateTime? GetCurrentDate()
        {
            // DispDate is a non-nullable DateTime, so the result always has a value. Before
            // CreateView it is default(DateTime).
            return this.DispDate;
        }

        /// <summary>
        /// モデル再構築後に表示月を範囲内に戻します。
        /// </summary>
        internal override void ReviseJumpTargetValue()
        {
            // After a rebuild, the current month is clamped to the new range again, and JumpTarget
            // is pointed at the month view model of the new list.
            this.JumpView(this.DispDate, false);
        }

        /// <summary>
        /// ビューアーの内部状態を初期化します。
        /// </summary>
        internal void ResetListBoxGroupViewerInternalValue()
        {
            // The command is supplied by the viewer, so nothing happens until the viewer has set
            // it or while it reports that it cannot run.
            if (this.ResetInternalValueCommand != null && this.ResetInternalValueCommand.CanExecute(null))
            {
                this.ResetInternalValueCommand.Execute(null);
            }
        }

        /// <summary>
        /// 日付スピンボックスの年を設定します (スピンボックスにも反映)。
        /// </summary>
        protected override int JumpYear
        {
            get
            {
                return base.JumpYear;
            }
            set
            {
                // The base value is stored first and then read back through the getter, so the
                // spin box receives exactly what the base stored.
                base.JumpYear = value;
                if (this.SetSpinJumpYearCommand != null && this.SetSpinJumpYearCommand.CanExecute(this.JumpYear))
                {
                    // A command that is missing or cannot run leaves the spin box as it is, while
                    // base.JumpYear still changes.
                    this.SetSpinJumpYearCommand.Execute(this.JumpYear);
                }
            }
        }

        /// <summary>
        /// 日付スピンボックスの月を設定します (スピンボックスにも反映)。
        /// </summary>
        protected override int JumpMonth
        {
            get
            {
                return base.JumpMonth;
            }
            set
            {
                // The base value is stored first and then read back through the getter, so the
                // spin box receives exactly what the base stored.
                base.JumpMonth = value;
                if (this.SetSpinJumpMonthCommand != null && this.SetSpinJumpMonthCommand.CanExecute(this.JumpMonth))
                {
                    this.SetSpinJumpMonthCommand.Execute(this.JumpMonth);
                }
            }
        }

        /// <summary>
        /// ビューから指定された日付へ移動します (ジャンプコントロールの初期化)。
        /// </summary>
        protected override void ExecuteJumpViewCommand(object param)
        {
            // Any parameter that is not a DateTime is ignored. A DateTime is unboxed and passed on
            // as a spin-box jump, so the spin boxes are not written back.
            if (param is DateTime)
            {
                this.JumpView((DateTime)param, true);
            }
        }

        #endregion

        #region 表示切替 (日の拡大表示)

        /// <summary>
        /// 選択中の日を拡大表示できるかどうか。
        /// </summary>
        internal override bool CanDispChange()
        {
            // This needs both a controller and at least one selected day that GetSelectedDays
            // keeps. The same conditions are checked again in DispChange.
            return this.CalendarController != null && this.GetTargetDay() != null;
        }

        /// <summary>
        /// 選択中の日を拡大表示 (日ごとの一覧) に切り替えます。
        /// </summary>
        internal override bool DispChange()
        {
            // The target day is looked up again rather than cached, because the selection can
            // change between the CanDispChange check and this call.
            CalendarGroupDayViewModel day = this.GetTargetDay();
            if (this.CalendarController == null || day == null)
            {
                return false;
            }

            // The day is stored in the shared data model before the view is switched, and it is
            // the only value handed to the expanded view here.
            CalendarAddOnMain.CurrentDataModel.CalendarDispDate = day.Day;
            this.CalendarController.ChangeCalendarView(ViewType.CalendarExpandView, string.Empty);
            return true;
        }

        #endregion

        #region 選択

        /// <summary>
        /// 選択されている日数を取得します。
        /// </summary>
        /// <param name="hasImageOnly">true: 画像のある日だけを数える</param>
        internal int GetSelectedDaysCount(bool hasImageOnly)
        {
            // Example: selected days with 3, 0 and 2 images count as 2 when hasImageOnly is true
            // and as 3 when it is false.
            return this.GetSelectedDays().Count(day => !hasImageOnly || day.ImageNumber > 0);
        }

        /// <summary>
        /// 情報エリアに、フォーカスされた日 (無ければ最初の選択日) の代表画像の情報を表示します。
        /// </summary>
        internal void UpdateInformationData()
        {
            CalendarGroupDayViewModel day = this.GetTargetDay();
            // No target day, or a target day without images, clears the information area by
            // passing null.
            if (day == null || day.ImageNumber <= 0)
            {
                DisplayFileInfoHelper.SetInformationData(null);
                return;
            }

            // The first image of the day stands for the day. ImageNumber > 0 is taken to mean that
            // DayImageDataList has at least one entry.
            DisplayFileInfoHelper.SetInformationData(day.Model.DayImageDataList[0].FullPath);
        }

        /// <summary>
        /// 情報エリアを更新します。
        /// </summary>
        internal override void UpdateInformationView()
        {
            this.UpdateInformationData();
        }

        /// <summary>
        /// 選択されている日 (ダミーを除く) を日付順に取得します。
        /// </summary>
        private List<CalendarGroupDayViewModel> GetSelectedDays()
        {
            // Day cells of all months are merged, so a selection that spans several months becomes
            // one list sorted by date. Cells flagged IsDummyData are filtered out.
            return this.MonthViewModeList
                .SelectMany(month => month.ThumbnailViewItemViewModels.OfType<CalendarGroupDayViewModel>())
                .Where(day => day.IsSelected && !day.IsDummyData)
                .OrderBy(day => day.Day)
                .ToList();
        }

        /// <summary>
        /// 操作対象の日 (フォーカスされた選択日、無ければ最初の選択日) を取得します。
        /// </summary>
        private CalendarGroupDayViewModel GetTargetDay()
        {
            List<CalendarGroupDayViewModel> days = this.GetSelectedDays();
            // A focused selected day wins; otherwise the earliest selected day is used. With
            // nothing selected the result is null.
            return days.FirstOrDefault(day => day.IsFocused) ?? days.FirstOrDefault();
        }

        /// <summary>
        /// 選択されているイベントラベルを取得します。
        /// </summary>
        private EventLabelViewModel GetSelectedEventLabel()
        {
            // Months are searched in list order and the first selected label is returned, so when
            // several labels are selected only one of them is acted on.
            return this.MonthViewModeList
                .SelectMany(month => month.ThumbnailViewItemViewModels.OfType<EventLabelViewModel>())
                .FirstOrDefault(label => label.IsSelected);
        }

        /// <summary>
        /// 選択されている日の画像パスを日付順に取得します。
        /// </summary>
        private List<string> GetSelectedImagePaths()
        {
            // The paths of all images of the selected days are joined in day order. A day without
            // images adds nothing, and no selection gives an empty list.
            return this.GetSelectedDays()
                .SelectMany(day => day.Model.DayImageDataList)
                .Select(image => image.FilePath)
                .ToList();
        }

        #endregion

        #region イベント帯

        /// <summary>
        /// 指定したイベントのイベント帯を作り直します。新しいイベントは作成し、削除されたイベントは取り除きます。
        /// </summary>
        /// <param name="eventMasterId">EventMasterのID</param>
        internal void UpdateEventBar(int eventMasterId)
        {
            // The order matters: existing labels of the event are updated or removed first,
            // missing ones are then created, and the display order is recalculated last so it also
            // covers the labels just created.
            this.eventLabelController.UpdateEventLabels(eventMasterId);
            this.eventLabelController.CreateEventLabels(eventMasterId);
            this.eventLabelController.UpdateDisplayOrder();
        }

        /// <summary>
        /// イベント帯のドラッグで変わった日付をデータベースに保存します。
        /// </summary>
        internal void DoDropEventLabel()
        {
            // Only a label that is still flagged as dragging is saved; if there is none, nothing
            // is written.
            EventLabelViewModel label = this.MonthViewModeList
                .SelectMany(month => month.ThumbnailViewItemViewModels.OfType<EventLabelViewModel>())
                .FirstOrDefault(item => item.IsDragging);
            if (label == null)
            {
                return;
            }

            int eventId = label.EventID;
            EventMasterData data = this.eventLabelController.GetEventMasterData(eventId);
            // The controller's copy of the event, which holds the dragged dates, is written to the
            // database. The bars are rebuilt and the event tree refreshed only when the write
            // succeeds.
            if (data != null && EventDBHelper.UpdateEventMaster(data))
            {
                this.UpdateEventBar(eventId);
                TreeNodeManager.UpdateEventTree();
            }
        }

        /// <summary>
        /// イベント帯は月表示で表示・非表示を切り替えられます。
        /// </summary>
        public override bool CanExecuteShowEvent()
        {
            // Event bars can always be toggled in the month view, whatever is selected.
            return true;
        }

        /// <summary>
        /// イベント帯の表示・非表示を切り替えます。
        /// </summary>
        public override void ExecuteShowEvent(EventBarVisibility visible)
        {
            // Every value other than Visible, not only an explicit hidden value, maps to
            // Collapsed.
            this.eventLabelController.ChangeEventVisibility(visible == EventBarVisibility.Visible ? Visibility.Visible : Visibility.Collapsed);
        }

        #endregion

        #region イベントの登録・編集

        /// <summary>
        /// 選択中のイベント帯があれば編集、選択中の日があり、その全ての日にイベントを登録できれば登録できます。
        /// </summary>
        public override bool CanExecuteRegisterEvent()
        {
            // A selected event label takes priority over selected days and means "edit". No day
            // checks are made in that case.
            if (this.GetSelectedEventLabel() != null)
            {
                return true;
            }

            List<CalendarGroupDayViewModel> days = this.GetSelectedDays();
            // No selected days gives false. Otherwise every selected day must pass CanRegistEvent,
            // and a single day that fails blocks the whole registration.
            return days.Count > 0 && days.All(day => EventDBHelper.CanRegistEvent(day.Day));
        }

        /// <summary>
        /// 選択中のイベント帯のイベントを編集し、無ければ選択中の日からイベントを登録します。
        /// 連続した日は一つの期間になります。
        /// </summary>
        public override void ExecuteRegisterEvent()
        {
            // The check is repeated here, so a call that arrives while registration is not allowed
            // does nothing.
            if (!this.CanExecuteRegisterEvent())
            {
                return;
            }

            EventLabelViewModel label = this.GetSelectedEventLabel();
            if (label != null)
            {
                this.EditEvent(label.EventID);
                return;
            }

            // Each date either extends the period just before it or starts a new one. Example:
            // dates on the 1st, 2nd, 3rd and 5th give two periods, 1st–3rd and 5th–5th. Because a
            // date is only compared with the previous period, this relies on the dates arriving in
            // ascending order.
            List<CalendarGroupDayViewModel> days = this.GetSelectedDays();
            var eventMasterData = new EventMasterData();
            DateTime[] dates = DaySortUtil.GetSelectedDaysDateTime(days.ToArray<object>());
            EventData period = null;
            foreach (DateTime date in dates)
            {
                if (period != null && DateUtil.IncrementDays(period.EndDate) == date)
                {
                    period.EndDate = date;
                    continue;
                }

                period = new EventData(date, date);
                eventMasterData.Events.Add(period);
            }

            // The images of every selected day are passed to the dialog together with the proposed
            // periods.
            ImageData[] images = days.SelectMany(day => day.Model.DayImageDataList).ToArray();
            EventMasterData edited = CalendarAddOnHelper.RequestShowEventDialog(eventMasterData, images, Resources.EventEditViewTitle);
            // A null result from the dialog ends the registration before anything is written to
            // the database.
            if (edited == null)
            {
                return;
            }

            // When creation fails, nothing else changes. On success the new id is used to add the
            // tree node and build the event's bars.
            EventMasterData created = EventDBHelper.CreateEventMaster(edited);
            if (created == null)
            {
                return;
            }

            TreeNodeManager.CreateEventTree(created);
            this.UpdateEventBar(created.Id);
        }

        /// <summary>
        /// 既存のイベントを編集ダイアログで編集します。
        /// </summary>
        private void EditEvent(int eventMasterId)
        {
            // The event is read fresh from the database. An id that is no longer found ends the
            // edit without opening the dialog.
            EventMasterData data = EventDBHelper.GetEventMaster(eventMasterId);
            if (data == null)
            {
                return;
            }

            EventMasterData edited = CalendarAddOnHelper.RequestShowEventDialog(data, data.Images.ToArray(), Resources.EventEditViewEditTitle);
            // The bars and the event tree are refreshed only when the dialog returns data and the
            // database update succeeds.
            if (edited != null && EventDBHelper.UpdateEventMaster(edited))
            {
                this.UpdateEventBar(eventMasterId);
                TreeNodeManager.UpdateEventTree();
            }
        }

        #endregion

        #region 名前の変更・削除 (イベント帯)

        /// <summary>
        /// 選択中のイベント帯の名前を変更できるかどうか。
        /// </summary>
        public override bool CanExecuteRename()
        {
            EventLabelViewModel label = this.GetSelectedEventLabel();
            // A label that is already being edited cannot be renamed again, so ExecuteRename does
            // not restart an edit in progress.
            return label != null && !label.IsEditing;
        }

        /// <summary>
        /// 選択中のイベント帯を名前の編集状態にします。
        /// </summary>
        public override void ExecuteRename()
        {
            if (this.CanExecuteRename())
            {
                // Only the edit state is set here. The entered name arrives later through
                // RenameCompleteCommand and is handled in ExecuteRenameComplete.
                this.GetSelectedEventLabel().IsEditing = true;
            }
        }

        /// <summary>
        /// イベント帯の名前の編集が終わった時に、イベント名を保存します。
        /// </summary>
        /// <param name="param">イベントラベルと入力された名前の組</param>
        private void ExecuteRenameComplete(object param)
        {
            // Anything other than a Tuple of an EventLabelViewModel and a string is ignored, and
            // the label is left in its current state.
            var arguments = param as Tuple<object, string>;
            EventLabelViewModel label = arguments == null ? null : arguments.Item1 as EventLabelViewModel;
            if (label == null)
            {
                return;
            }

            // The edit state ends before the name is checked, so an empty or invalid name also
            // leaves edit mode and the old name stays.
            label.IsEditing = false;
            string newName = arguments.Item2;
            if (string.IsNullOrEmpty(newName) || !VAResultCode.IsSuccess(CommonBusinessProcess.ValidateAddOnCommonName(newName)))
            {
                return;
            }

            // The name is trimmed before it is compared, so input that differs from the current
            // name only in what trimming removes causes no rename. The comparison also avoids a
            // database call when the name is unchanged. CalendarController must be set at this
            // point.
            newName = CommonBusinessProcess.TrimAddOnCommonName(newName);
            if (newName != label.EventName && this.CalendarController.RenameEvent(label.EventID, newName))
            {
                TreeNodeManager.UpdateEventTree();
            }
        }

        /// <summary>
        /// 選択中のイベント帯のイベントを削除できるかどうか。
        /// </summary>
        public override bool CanExecuteDelete()
        {
            EventLabelViewModel label = this.GetSelectedEventLabel();
            // Deletion needs a selected label that is not being edited and that the controller
            // allows to be deleted.
            return label != null && !label.IsEditing && this.CalendarController.CanDeleteEventMaster(label.EventID);
        }

        /// <summary>
        /// 確認の上、選択中のイベント帯のイベントを削除します。
        /// </summary>
        public override bool ExecuteDelete()
        {
            if (!this.CanExecuteDelete())
            {
                return false;
            }

            // Only an explicit Yes continues. A false or null result cancels and returns false.
            bool? result = CalendarAddOnHelper.ShowMessageBox(Resources.OperationOfDelete, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
            if (result != true)
            {
                return false;
            }

            // The selected label is looked up again after the dialog closes. The return value is
            // the controller's result.
            return this.CalendarController.DeleteEventMaster(this.GetSelectedEventLabel().EventID);
        }

        #endregion

        #region 開く・印刷・評価・すべて選択

        /// <summary>
        /// 開く: 選択中の日を拡大表示します。
        /// </summary>
        public override bool CanExecuteOpen()
        {
            // Opening is the same as switching the selected day to the expanded view, under the
            // same conditions.
            return this.CanDispChange();
        }

        /// <summary>
        /// 開く: 選択中の日を拡大表示します。
        /// </summary>
        public override void ExecuteOpen()
        {
            // The bool returned by DispChange is not passed on, because this method returns void.
            this.DispChange();
        }

        /// <summary>
        /// 選択中の日に画像があれば印刷できます。
        /// </summary>
        public override bool CanExecutePrint()
        {
            // At least one selected day must have ImageNumber > 0.
            return this.GetSelectedDaysCount(true) > 0;
        }

        /// <summary>
        /// 選択中の日の画像を印刷します。フォーカスされた日の最初の画像を起点にします。
        /// </summary>
        public override void ExecutePrint()
        {
            // focusedIndex is the position of the target day's first image in the combined list.
            // Example: with paths [a, b, c, d] and c as that first image, it is 2. It stays -1
            // when the target day has no images, and IndexOf also gives -1 when the path is not
            // found.
            List<string> paths = this.GetSelectedImagePaths();
            CalendarGroupDayViewModel day = this.GetTargetDay();
            int focusedIndex = -1;
            if (day != null && day.ImageNumber > 0)
            {
                focusedIndex = paths.IndexOf(day.Model.DayImageDataList[0].FilePath);
            }

            CalendarAddOnHelper.ExecutePrint(paths, focusedIndex);
        }

        /// <summary>
        /// 選択中の日に画像があれば評価を変更できます。選択画像の平均評価をメニューのチェックに使います。
        /// </summary>
        public override bool CanExecuteChangeRating()
        {
            // No image paths means false. Otherwise, as a side effect, the average rating of the
            // selected images is stored in the shared data model before true is returned.
            List<string> paths = this.GetSelectedImagePaths();
            if (paths.Count <= 0)
            {
                return false;
            }

            CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = CalendarDBHelper.GetFileAverageRate(paths);
            return true;
        }

        /// <summary>
        /// 選択中の日の画像の評価を変更します。
        /// </summary>
        public override void ExecuteChangeRating(int rate)
        {
            List<string> paths = this.GetSelectedImagePaths();
            // The database is changed first. The in-memory ratings, the shared rate and the
            // information area are updated only when that change succeeds.
            if (paths.Count > 0 && CalendarDBHelper.ChangeRating(paths, rate))
            {
                // The images are the shared model's, whose rating the expanded view reads.
                foreach (ImageData image in this.GetSelectedDays().SelectMany(day => day.Model.DayImageDataList))
                {
                    image.Rating = rate;
                }

                CalendarAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;
                this.UpdateInformationData();
            }
        }

        /// <summary>
        /// すべて選択は、ビューアーが選択コマンドを設定していれば実行できます。
        /// </summary>
        public override bool CanExecuteSelectAll()
        {
            // Select all is available only after the viewer has supplied its command.
            return this.SelectAllItemsCommand != null;
        }

        /// <summary>
        /// 右クリックメニューのすべて選択も同じ条件で実行できます。
        /// </summary>
        public override bool CanExecuteContextMenuSelectAll()
        {
            // The context-menu entry uses the same condition as the Select All gesture.
            return this.CanExecuteSelectAll();
        }

        /// <summary>
        /// 表示中の月の日をすべて選択します。
        /// </summary>
        public override void ExecuteSelectAll()
        {
            // The command belongs to the viewer and is run only if it is set and reports that it
            // can run.
            if (this.SelectAllItemsCommand != null && this.SelectAllItemsCommand.CanExecute(null))
            {
                this.SelectAllItemsCommand.Execute(null);
            }
        }

        #endregion

        #region 初期化・終了

        /// <summary>
        /// 終了処理
        /// </summary>
        protected override void OnUninitialize()
        {
            base.OnUninitialize();
            // The handler is detached before the list is cleared, so a model change after this
            // point cannot rebuild the month list.
            this.PropertyChanged -= this.OnCalendarGroupViewModelPropertyChanged;
            // Each month is uninitialized here, which detaches it from its label manager's
            // CollectionChanged event.
            this.ClearMonthViewModelList();
        }

        /// <summary>
        /// モデルが設定されたら月のリストを作り直し、範囲が変わったことを年スピンボックスに知らせます。
        /// </summary>
        private void OnCalendarGroupViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // "CalendarModelBase" is the notification used for a model change. StartDate and
            // EndDate are raised afterwards because both are derived from the model.
            if (e.PropertyName == "CalendarModelBase")
            {
                this.InitializeMonthViewModelList();
                this.OnPropertyChanged("StartDate");
                this.OnPropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// モデルの日から月のリストを作り、その月のイベント帯を作ります。
        /// </summary>
        private void InitializeMonthViewModelList()
        {
            // The old months are released first, so they no longer follow the label managers of
            // the old controller.
            this.ClearMonthViewModelList();
            if (this.Model == null)
            {
                return;
            }

            // A new model starts with new labels, shown as the event bars are shown now.
            this.eventLabelController = new EventLabelController(this.RenameCompleteCommand);
            this.ExecuteShowEvent(CalendarAddOnMain.CurrentDataModel.CurrentEventBarVisibility);

            // The labels of every month are created before the display order is calculated and
            // before any month view model exists. Example: StartDate 2019-11-20 and EndDate
            // 2020-02-05 give four months, November to February.
            DateTime lastMonth = DateUtil.GetMonthStartDay(this.Model.EndDate);
            for (DateTime month = DateUtil.GetMonthStartDay(this.Model.StartDate); month <= lastMonth; month = month.AddMonths(1))
            {
                this.eventLabelController.CreateEventLabels(month);
            }

            this.eventLabelController.UpdateDisplayOrder();

            for (DateTime month = DateUtil.GetMonthStartDay(this.Model.StartDate); month <= lastMonth; month = month.AddMonths(1))
            {
                // The lambda captures current, a copy made for each pass, so the deferred query
                // keeps filtering for this month even if it is enumerated after the loop has moved
                // on.
                DateTime current = month;
                IEnumerable<CalendarDayModel> days = this.Model.DayModelList.Where(day => day.Day.Year == current.Year && day.Day.Month == current.Month);
                // Each month view model takes its labels from the manager when it is built and
                // follows later changes through CollectionChanged. The manager may be null, and
                // that month then simply shows no labels.
                this.MonthViewModeList.Add(new CalendarGroupMonthViewModel(month, days, this.eventLabelController.GetMonthEventManager(month)));
            }
        }

        /// <summary>
        /// 月のリストを解放します。
        /// </summary>
        private void ClearMonthViewModelList()
        {
            // Each month is uninitialized before the list is cleared, which detaches its
            // label-manager handler and releases its day cells.
            foreach (CalendarGroupMonthViewModel month in this.MonthViewModeList)
            {
                month.Uninitialize();
            }

            this.MonthViewModeList.Clear();
        }

        /// <summary>
        /// 右クリックメニューを作成します。
        /// </summary>
        private void CreateContextMenuItems()
        {
            // Each entry holds only a header and a gesture and runs through
            // CommandManager.RelayCommand, with the gesture as the command parameter.
            this.ContextMenuItemViewModels = new ObservableCollection<FileMenuItemViewModel>()
            {
                new FileMenuItemViewModel() { Header = Resources.ContextMenuOpen, MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = MyGestures.Open },
                new FileMenuItemViewModel() { Header = Resources.ContextMenuRegisterEvent, MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = MyGestures.RegisterEvent },
                new FileMenuItemViewModel() { Header = Resources.ContextMenuRename, MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = MyGestures.Rename },
                new FileMenuItemViewModel() { Header = Resources.ContextMenuDelete, MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = MyGestures.Delete },
                new FileMenuItemViewModel(true),
                new FileMenuItemViewModel() { Header = Resources.ContextMenuShowEventBar, MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = MyGestures.ShowEventBar },
                new FileMenuItemViewModel() { Header = Resources.ContextMenuHideEventBar, MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = MyGestures.HideEventBar },
                new FileMenuItemViewModel(true),
                new FileMenuItemViewModel() { Header = Resources.ContextMenuPrint, MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = MyGestures.Print },
                new FileMenuItemViewModel() { Header = Resources.ContextMenuSelectAll, MenuCommand = CommandManager.RelayCommand, MenuCommandParameter = MyGestures.ContextMenuSelectAll },
            };
        }

        #endregion
    }
}
