/*
 * Edits the holidays for a calendar print run, where each holiday is either a day number or an nth
 * weekday and applies either every month or to one year-month inside the print period. Initialize
 * reads HolidayListAllData, so that list must be assigned first. Initialize fills the period
 * combos, then moves each every-month entry and each dated entry inside the period out of the full
 * list into the displayed list, keeping a copy of the moved entries. Add, delete and list
 * selection work only on the displayed list, which UpdateHolidayListDataOrder keeps sorted. OK
 * appends the displayed list back into the full list, which is edited in place. Cancel appends the
 * saved copies instead, so the full list ends up with either the user's changes or its original
 * entries.
 */
namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Selnevel.VeinApp.FuncUnit.CommonEdit;
    using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;

    /// <summary>
    /// カレンダー祝日、その他の設定ダイアログ
    /// </summary>
    public partial class CalendarHolidaySettingDialog : Window
    {
        /// <summary>
        /// ja
        /// </summary>
        private const string JaCultureName = "ja-JP";

        /// <summary>
        /// 祝日設定パターン=毎月-日指定
        /// </summary>
        private const int HolidayPatternEveryMonthDay = 1;

        /// <summary>
        /// 祝日設定パターン=毎月-曜日指定
         /// </summary>
        private const int HolidayPatternEveryMonthWeek = 2;

        /// <summary>
        /// 祝日設定パターン=YYYY年MM月-日指定
        /// </summary>
        private const int HolidayPatternYearMonthDay = 3;

        /// <summary>
        /// 祝日設定パターン=YYYY年MM月-曜日指定
        /// </summary>
        private const int HolidayPatternYearMonthWeek = 4;

        /// <summary>
        /// 設定ダイアログの高さ
        /// </summary>
        private double settingDlgWindowHeight;

        /// <summary>
        /// 作成期間[年・月・月数]
        /// </summary>
        private string[] createDate;

        /// <summary>
        /// 祝日リスト（表示）
        /// </summary>
        private ObservableCollection<ListViewData> HolidayListDataProperty;

        /// <summary>
        /// 祝日リスト（全件）
        /// </summary>
        private ObservableCollection<ListViewData> HolidayListAllDataProperty;

        /// <summary>
        /// 作成期間内として祝日リスト（全件）から取り出した項目
        /// </summary>
        private ObservableCollection<ListViewData> holidayListSubData;

        /// <summary>
        /// カルチャー
        /// </summary>
        private CultureInfo culture;

        /// <summary>
        /// 年月コンボボックス項目の年と月
        /// </summary>
        private IList<Dictionary<string, string>> cmbDateSettingListData;

        /// <summary>
        /// Initializes a new instance of the CalendarHolidaySettingDialog class. 
        /// </summary>
        public CalendarHolidaySettingDialog()
        {
            // SetHolidayListData replaces HolidayListData with a new collection, and the list view
            // is bound to that later collection, not to this one.
            this.HolidayListDataProperty = new ObservableCollection<ListViewData>();
            this.HolidayListAllDataProperty = new ObservableCollection<ListViewData>();
            // Collects the entries SetHolidayListData moves out of the full list, so
            // ButtonCancel_Click can put them back.
            this.holidayListSubData = new ObservableCollection<ListViewData>();
            this.InitializeComponent();

            // ドラッグ移動
            this.MouseLeftButtonDown += (s, e) => this.DragMove();
        }

        /// <summary>
        /// Gets or sets aLL Calendar Data
        /// </summary>
        public ObservableCollection<ListViewData> HolidayListAllData
        {
            get
            {
                // Returns the same collection object the caller assigned, so the Remove and Add
                // calls in this dialog change the caller's list directly.
                return this.HolidayListAllDataProperty;
            }

            set
            {
                // Must be assigned before Initialize, because SetHolidayListData reads it there.
                this.HolidayListAllDataProperty = value;
            }
        }

        /// <summary>
        /// Gets or sets displayed Calendar Data
        /// </summary>
        public ObservableCollection<ListViewData> HolidayListData
        {
            get
            {
                return this.HolidayListDataProperty;
            }

            set
            {
                // Replacing this collection after Initialize leaves the list view's DataContext on
                // the old one, since the DataContext is set only once, in Initialize.
                this.HolidayListDataProperty = value;
            }
        }

        /// <summary>
        /// ダイアログ初期化
        /// </summary>
        /// <param name="settingDlgHeight">設定ダイアログの高さ</param>
        /// <param name="createDate">印刷の開始時間[年・月・数]</param>
        internal void Initialize(double settingDlgHeight, string[] createDate)
        {
            // Holds year, month and month count as strings; every reader converts them with
            // Convert.ToInt32, so each must be numeric text.
            this.settingDlgWindowHeight = settingDlgHeight;
            this.createDate = createDate;
            // Rebuilt on each call; SetDefaultData adds one year/month pair per dated combo item
            // in the same order, so a combo index also indexes this list.
            this.cmbDateSettingListData = new List<Dictionary<string, string>>();

            // カルチャー
            if (Thread.CurrentThread.CurrentUICulture.Name == JaCultureName)
            {
                this.culture = new CultureInfo(JaCultureName);
            }
            else
            {
                this.culture = Thread.CurrentThread.CurrentUICulture;
            }

            // 初期値を設定
            this.SetDefaultData();

            // 作成期間内の祝日データを祝日リスト（表示）に追加する
            this.SetHolidayListData();

            // Set only after SetHolidayListData, because that method swaps HolidayListData for a
            // new collection; set earlier, the view would point at the discarded empty one.
            this.lsvHolidayList.DataContext = this.HolidayListData;

            // 削除ボタンを無効化
            this.btnDelete.IsEnabled = false;
        }

        /// <summary>
        /// 作成期間内の祝日データを祝日リスト（表示）に追加する
        /// </summary>
        private void SetHolidayListData()
        {
            // Entries are gathered here and removed after the loop, because removing from
            // HolidayListAllData while a foreach enumerates it would make the enumerator throw.
            ObservableCollection<ListViewData> delitems = new ObservableCollection<ListViewData>();

            // 作成年月を取得
            DateTime baseDate =
                new DateTime(Convert.ToInt32(this.createDate[0]), Convert.ToInt32(this.createDate[1]), 1);
            // Lower bound inclusive, upper bound exclusive: start month 11 with count 3 covers the
            // 1st of month 11 up to, but not including, the 1st of month 2 in the next year.
            int scaleCount = Convert.ToInt32(this.createDate[2]);

            // 下限
            DateTime createFromDate = baseDate;

            // 上限（未満）
            DateTime createToDate = createFromDate.AddMonths(scaleCount);

            // 祝日リスト（表示）新規作成
            this.HolidayListData = new ObservableCollection<ListViewData>();
 
            // 毎月-日指定または毎月-曜日指定なら、追加範囲比較を行わない
            // その以外は作成期間内の祝日かを確認する
            bool added = false;
            // Every-month entries have no date to test and move unconditionally; dated entries
            // move only when ListDateTime lies in the range. Weekday entries for one month carry
            // the 1st of that month, so they are tested by month.
            foreach (ListViewData holidayAllListData in this.HolidayListAllData)
            {
                if (holidayAllListData.IsEveryMonth)
                {
                    // UpdateHolidayListDataOrder returns true once it has placed the entry, so
                    // each placed entry is also queued for removal from the full list.
                    added = this.UpdateHolidayListDataOrder(holidayAllListData);
                    if (added)
                    {
                        delitems.Add(holidayAllListData);
                    }
                }
                else
                {
                    DateTime holidayDate = Convert.ToDateTime(holidayAllListData.ListDateTime);

                    // 入力した期間内のなら
                    if (createFromDate <= holidayDate && holidayDate < createToDate)
                    {
                        added = this.UpdateHolidayListDataOrder(holidayAllListData);
                        if (added)
                        {
                            delitems.Add(holidayAllListData);
                        }
                    }
                }
            }

            // 作成期間の祝日追加項目を作成期間外の祝日リスト項目から削除する
            foreach (ListViewData delitem in delitems)
            {
                // Moved entries leave the full list now and are kept in holidayListSubData, so
                // Cancel can restore them and OK does not add them a second time.
                this.HolidayListAllData.Remove(delitem);
                this.holidayListSubData.Add(delitem);
            }
        }

        /// <summary>
        /// 日付順、祝日リスト（表示）の項目追加
        /// </summary>
        /// <param name="data">祝日リスト項目</param>
        /// <returns>処理結果</returns>
        private bool UpdateHolidayListDataOrder(ListViewData data)
        {
            // Inserts data before the first displayed entry it sorts ahead of, scanning from the
            // top. Order: every-month day entries by day, then every-month weekday entries by nth
            // setting and weekday, then single-month entries by year and month. An entry comparing
            // equal goes after the existing ones, so earlier additions stay first and duplicates
            // are not rejected.
            bool ret = false;

            // An empty list takes the entry directly; the loop below needs at least one element to
            // compare against and to reach its final append step.
            if (this.HolidayListData != null && this.HolidayListData.Count == 0)
            {
                this.HolidayListData.Add(data);
                ret = true;
                return ret;
            }

            // ret ends the scan after the first insertion. Without the break, the loop would keep
            // comparing against later entries and could insert the same entry again further down.
            for (int i = 0; i < this.HolidayListData.Count; i++)
            {
                // 追加済みなら終了
                if (ret)
                {
                    break;
                }

                // 祝日設定パターンを番号化
                int input = this.NumberHolidayListDataPattern(data);

                // リスト（表示）値を番号化
                int comp = this.NumberHolidayListDataPattern(this.HolidayListData[i]);

                // 祝日設定パターンを比較
                // 入力値、リスト（表示）値
                if (input < comp)
                {
                    // 毎月-日指定、毎月-曜日指定、YYYY年MM月-日指定、YYYY年MM月-曜日指定　の
                    // 組合せ除外：YYYY年MM月-日指定、YYYY年MM月-曜日指定
                    if (!(input == 3 && comp == 4))
                    {
                        // Reached when data's pattern number is lower. The one exception is a
                        // single-month day entry (3) against a single-month weekday entry (4),
                        // which is decided by year and month further down.
                        this.HolidayListData.Insert(i, data);
                        ret = true;
                    }
                }

                // 日数を比較（毎月-日指定）
                if (input == 1 && comp == 1)
                {
                    // Compares day combo indexes, e.g. index 4 (the 5th) goes ahead of index 9; an
                    // equal day does not insert, so the new entry lands after the existing one.
                    if (data.ListDayIndex < this.HolidayListData[i].ListDayIndex)
                    {
                        this.HolidayListData.Insert(i, data);
                        ret = true;
                    }
                }

                // 曜日設定を比較
                if (input == 2 && comp == 2)
                {
                    // 件曜日を比較
                    if (data.ListWeekSetting == this.HolidayListData[i].ListWeekSetting)
                    {
                        // With the same nth setting, weekdays compare in Sunday-to-Saturday order,
                        // e.g. Monday (1) goes before Friday (5). With different settings, the
                        // lower nth setting goes first.
                        int inputWeekNumber = this.NumberHolidayListWeekName(data.ListWeekName);
                        int compWeekNumber = this.NumberHolidayListWeekName(this.HolidayListData[i].ListWeekName);
                        if (inputWeekNumber < compWeekNumber)
                        {
                            this.HolidayListData.Insert(i, data);
                            ret = true;
                        }
                    }
                    else if (data.ListWeekSetting < this.HolidayListData[i].ListWeekSetting)
                    {
                        this.HolidayListData.Insert(i, data);
                        ret = true;
                    }
                }

                // Single-month day entries compare by full date; an equal date does not insert, so
                // the earlier registration stays ahead.
                if (input == 3 && comp == 3)
                {
                    // 比較し、前の登録のを優先景示最後
                    if (DateTime.Compare(data.ListDateTime, this.HolidayListData[i].ListDateTime) < 0)
                    {
                        this.HolidayListData.Insert(i, data);
                        ret = true;
                    }
                }

                if (input == 3 && comp == 4)
                {
                    // A day entry goes ahead of a weekday entry for an earlier or the same
                    // year-month, so within one month the day entries come before the weekday
                    // entries.
                    if (data.ListDateTime.Year < this.HolidayListData[i].ListDateTime.Year ||
                        (data.ListDateTime.Year == this.HolidayListData[i].ListDateTime.Year &&
                         data.ListDateTime.Month <= this.HolidayListData[i].ListDateTime.Month))
                    {
                        this.HolidayListData.Insert(i, data);
                        ret = true;
                    }
                }

                if (input == 4 && comp == 3)
                {
                    // A weekday entry passes a day entry only for a strictly earlier year-month,
                    // mirroring the check above: a weekday entry for month 3 goes ahead of a day
                    // entry for month 4, but not of one for month 3.
                    if (data.ListDateTime.Year < this.HolidayListData[i].ListDateTime.Year ||
                        (data.ListDateTime.Year == this.HolidayListData[i].ListDateTime.Year &&
                         data.ListDateTime.Month < this.HolidayListData[i].ListDateTime.Month))
                    {
                        this.HolidayListData.Insert(i, data);
                        ret = true;
                    }
                }

                // YYYY年MM月-曜日指定を比較し
                if ((input == 4) && (comp == 4))
                {
                    // 比較し、前の登録のを優先表示先頭
                    if (DateTime.Compare(data.ListDateTime, this.HolidayListData[i].ListDateTime) < 0)
                    {
                        // An earlier month goes first. Since weekday entries store the 1st of
                        // their month, a tie means the same month, and the nth setting and weekday
                        // then decide as for every-month weekday entries.
                        this.HolidayListData.Insert(i, data);
                        ret = true;
                    }
                    else if (DateTime.Compare(data.ListDateTime, this.HolidayListData[i].ListDateTime) == 0)
                    {
                        // 件曜日を比較
                        if (data.ListWeekSetting == this.HolidayListData[i].ListWeekSetting)
                        {
                            int inputWeekNumber = this.NumberHolidayListWeekName(data.ListWeekName);
                            int compWeekNumber = this.NumberHolidayListWeekName(this.HolidayListData[i].ListWeekName);
                            if (inputWeekNumber < compWeekNumber)
                            {
                                this.HolidayListData.Insert(i, data);
                                ret = true;
                            }
                        }
                        else if (data.ListWeekSetting < this.HolidayListData[i].ListWeekSetting)
                        {
                            this.HolidayListData.Insert(i, data);
                            ret = true;
                        }
                    }
                }

                // 未追加項目を追加
                if (i == this.HolidayListData.Count - 1)
                {
                    // Reaching the last index without inserting means data sorts after every
                    // entry, so it is appended. After an insertion this test cannot hit, because
                    // Count has grown by one and i is at most the old Count minus one.
                    this.HolidayListData.Add(data);
                    ret = true;
                }
            }

            // Every path that reaches here has placed data, either by insertion or by the final
            // append, so the value is true.
            return ret;
        }

        /// <summary>
        /// 祝日設定パターンを番号化する
        /// </summary>
        /// <param name="data">祝日リスト量子化項目</param>
        /// <returns>規定値、番号</returns>
        private int NumberHolidayListDataPattern(ListViewData data)
        {
            // 規定値（該当パターンなし）
            int holidayPattern = 0;

            // The four checks run in order. Day entries have an empty ListWeekName, weekday
            // entries a non-empty one, and IsEveryMonth splits the two pairs, so at most one of
            // the four can match. An every-month weekday entry with ListDayIndex -1 and
            // ListWeekSetting 2 gives 2. The same entry with ListWeekSetting 0 matches nothing and
            // gives 0.
            if (data.IsEveryMonth)
            {
                if (data.ListDayIndex >= 0)
                {
                    if (string.IsNullOrEmpty(data.ListWeekName))
                    {
                        // 毎月-日指定
                        holidayPattern = HolidayPatternEveryMonthDay;
                    }
                }
            }

            if (data.IsEveryMonth)
            {
                if (data.ListWeekSetting > 0)
                {
                    if (!string.IsNullOrEmpty(data.ListWeekName))
                    {
                        // 毎月-曜日指定
                        holidayPattern = HolidayPatternEveryMonthWeek;
                    }
                }
            }

            if (!data.IsEveryMonth)
            {
                if (data.ListDayIndex >= 0)
                {
                    if (string.IsNullOrEmpty(data.ListWeekName))
                    {
                        // YYYY年MM月-日指定
                        holidayPattern = HolidayPatternYearMonthDay;
                    }
                }
            }

            if (!data.IsEveryMonth)
            {
                if (data.ListWeekSetting > 0)
                {
                    if (!string.IsNullOrEmpty(data.ListWeekName))
                    {
                        // YYYY年MM月-曜日指定
                        holidayPattern = HolidayPatternYearMonthWeek;
                    }
                }
            }

            return holidayPattern;
        }

        /// <summary>
        /// 祝日リスト（表示）の曜日に指定した手入:Sunday,Monday,Tuesday,Wednesday,Thursday,Friday,Saturday
        /// </summary>
        /// <param name="weekName">曜日:Sunday,Monday,Tuesday,Wednesday,Thursday,Friday,Saturday</param>
        /// <returns>指標</returns>
        private int NumberHolidayListWeekName(string weekName)
        {
            // Maps DayOfWeek enum names to the enum's own order, Sunday 0 through Saturday 6,
            // which is also the item order of the weekday combo. Any other name gives 0, so it
            // sorts with Sunday.
            int ret = 0;
            if (weekName.CompareTo(DayOfWeek.Sunday.ToString()) == 0)
            {
                ret = 0;
            }
            else if (weekName.CompareTo(DayOfWeek.Monday.ToString()) == 0)
            {
                ret = 1;
            }
            else if (weekName.CompareTo(DayOfWeek.Tuesday.ToString()) == 0)
            {
                ret = 2;
            }
            else if (weekName.CompareTo(DayOfWeek.Wednesday.ToString()) == 0)
            {
                ret = 3;
            }
            else if (weekName.CompareTo(DayOfWeek.Thursday.ToString()) == 0)
            {
                ret = 4;
            }
            else if (weekName.CompareTo(DayOfWeek.Friday.ToString()) == 0)
            {
                ret = 5;
            }
            else if (weekName.CompareTo(DayOfWeek.Saturday.ToString()) == 0)
            {
                ret = 6;
            }

            return ret;
        }

        /// <summary>
        /// 初期値を設定する
        /// </summary>
        private void SetDefaultData()
        {
            // 作成期間の終了年
            string supportFromDateYear = string.Empty;

            // 作成期間の終了月
            string supportFromDateMonth = string.Empty;

            // 作成期間の開始年
            string createFromDateYear = string.Empty;

            // 作成期間の開始月
            string createFromDateMonth = string.Empty;

            // 祝日設定デフォルトを設定
            this.rdoDateSpecification.IsChecked = true;

            // 作成開始日
            DateTime creataFromDate =
                new DateTime(Convert.ToInt32(this.createDate[0]), Convert.ToInt32(this.createDate[1]), 1);

            createFromDateYear = this.createDate[0];
            createFromDateMonth = this.createDate[1];

            // 印刷期間
            int scaleMonth = Convert.ToInt32(this.createDate[2]) - 1;

            // 印刷の最終月（計算）
            DateTime creataToDate = creataFromDate.AddMonths(scaleMonth);

            // デフォルト印刷の終了年と月
            supportFromDateYear = creataToDate.Year.ToString();
            supportFromDateMonth = creataToDate.Month.ToString();

            // The last printed month is the start plus count minus one. Start month 11 with count
            // 3 ends at month 1 of the next year, so the period format is used. Count 1 ends at
            // the start month, which picks the single year-month format.
            if (createFromDateYear.Equals(supportFromDateYear) &&
                createFromDateMonth.Equals(supportFromDateMonth))
            {
                this.tbxTitleDateSetting.Text =
                    Properties.Resources.HolidaySettingTitleDateSetting +
                    string.Format(Properties.Resources.HolidaySettingYearMonth, createFromDateYear, createFromDateMonth);
            }
            else
            {
                this.tbxTitleDateSetting.Text =
                    Properties.Resources.HolidaySettingTitleDateSetting +
                    string.Format(Properties.Resources.HolidaySettingYearsPeriod, createFromDateYear, createFromDateMonth, supportFromDateYear, supportFromDateMonth);
            }

            // ComboBoxへの年の月を追加
            int addFromYear = Convert.ToInt32(this.createDate[0]);
            int addFromMonth = Convert.ToInt32(this.createDate[1]);

            // Reset to the full month count here, since for the title it held count minus one.
            scaleMonth = Convert.ToInt32(this.createDate[2]);

            // Adds one combo item per printed month. Months past 12 wrap into the next year: start
            // month 11 with count 3 adds 11 and 12, then 13, which becomes month 1 of year plus
            // one.
            for (int month = addFromMonth; month < addFromMonth + scaleMonth; month++)
            {
                int setYear = month;
                int createYear = addFromYear;

                // 年跨る処理
                if (12 < month)
                {
                    setYear = month - 12;
                    createYear = addFromYear + 1;
                }

                this.cmbDateSetting.Items.Add(
                    string.Format(Properties.Resources.HolidaySettingYearMonth, createYear, setYear));

                // 追加した項目の年と月を保持
                Dictionary<string, string> co = new Dictionary<string, string>();

                co.Add("year", createYear.ToString());
                co.Add("month", setYear.ToString());

                // The pair sits at the same index as its combo item, which lets btnAdd_Click
                // recover the numeric year and month from SelectedIndex.
                this.cmbDateSettingListData.Add(co);
            }

            // The every-month item is added after the dated ones and has no pair in
            // cmbDateSettingListData; lsvHolidayList_SelectionChanged selects it as Items.Count -
            // 1.
            this.cmbDateSetting.Items.Add(Properties.Resources.HolidaySettingEveryMonth);
            this.cmbDateSetting.SelectedIndex = 0;

            this.rdoDateSpecification.IsChecked = true;
            this.cmbWeekSpecification.IsEnabled = false;
            this.cmbDayOfTheWeekSpecification.IsEnabled = false;

            // The day combo is filled by cmbDateSetting_SelectionChanged, not in this method.
            this.cmbDateSpecification.SelectedIndex = 0;

            // Week combo index 0 to 4 stands for first to fifth, i.e. ListWeekSetting minus one.
            // The weekday combo below runs Sunday to Saturday at index 0 to 6.
            this.cmbWeekSpecification.Items.Add(Properties.Resources.HolidaySettingFirst);
            this.cmbWeekSpecification.Items.Add(Properties.Resources.HolidaySettingSecond);
            this.cmbWeekSpecification.Items.Add(Properties.Resources.HolidaySettingThird);
            this.cmbWeekSpecification.Items.Add(Properties.Resources.HolidaySettingFourth);
            this.cmbWeekSpecification.Items.Add(Properties.Resources.HolidaySettingFifth);
            this.cmbDayOfTheWeekSpecification.Items.Add(Properties.Resources.HolidaySettingSunday);
            this.cmbDayOfTheWeekSpecification.Items.Add(Properties.Resources.HolidaySettingMonday);
            this.cmbDayOfTheWeekSpecification.Items.Add(Properties.Resources.HolidaySettingTuesday);
            this.cmbDayOfTheWeekSpecification.Items.Add(Properties.Resources.HolidaySettingWednesday);
            this.cmbDayOfTheWeekSpecification.Items.Add(Properties.Resources.HolidaySettingThursday);
            this.cmbDayOfTheWeekSpecification.Items.Add(Properties.Resources.HolidaySettingFriday);
            this.cmbDayOfTheWeekSpecification.Items.Add(Properties.Resources.HolidaySettingSaturday);
            this.cmbWeekSpecification.SelectedIndex = 0;
            this.cmbDayOfTheWeekSpecification.SelectedIndex = 0;
        }

        /// <summary>
        /// ButtonOK click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // The merge below still runs within this handler after DialogResult is set.
            this.DialogResult = true;

            // The full list receives the displayed entries, including those added here, and
            // nothing from holidayListSubData, so in-period entries deleted here drop out.
            foreach (ListViewData data in this.HolidayListData)
            {
                this.HolidayListAllData.Add(data);
            }
        }

        /// <summary>
        /// ButtonCancel click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            // Only the entries moved out by SetHolidayListData come back; additions and deletions
            // made in the displayed list are discarded. The restored entries follow the
            // out-of-period ones, so the list order can differ from before the dialog opened.
            foreach (ListViewData data in this.holidayListSubData)
            {
                this.HolidayListAllData.Add(data);
            }
        }

        /// <summary>
        /// rdoWeekSpecification_Checked
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rdoWeekSpecification_Checked(object sender, RoutedEventArgs e)
        {
            // InitializeComponentが終わってない
            if (this.rdoDateSpecification != null)
            {
                // 曜日指定を有効にする
                this.rdoDateSpecification.IsChecked = false;
                // Only the day combo and the nth/weekday pair are toggled; cmbDateSetting stays
                // enabled in both modes.
                this.cmbDateSpecification.IsEnabled = false;
                this.cmbWeekSpecification.IsEnabled = true;
                this.cmbDayOfTheWeekSpecification.IsEnabled = true;
            }
        }

        /// <summary>
        /// rdoDateSpecification_Checked
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rdoDateSpecification_Checked(object sender, RoutedEventArgs e)
        {
            // InitializeComponentが終わってない
            if (this.rdoWeekSpecification != null)
            {
                // 日指定を有効にする
                this.rdoWeekSpecification.IsChecked = false;
                // Mirrors rdoWeekSpecification_Checked: each handler unchecks the other radio
                // button, so the two act as one group.
                this.cmbWeekSpecification.IsEnabled = false;
                this.cmbDayOfTheWeekSpecification.IsEnabled = false;
                this.cmbDateSpecification.IsEnabled = true;
            }
        }

        /// <summary>
        /// btnAdd click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // 祝日名称が入力されない処理なし
            if (string.IsNullOrEmpty(this.txtHolidayName.Text))
            {
                // Also returns for an empty name, which txtHolidayName_TextChanged disables the
                // Add button for.
                return;
            }

            // 日指定
            if (this.rdoDateSpecification.IsChecked == true)
            {
                // 日指定「毎月」
                if (this.cmbDateSetting.SelectedValue.ToString() == Properties.Resources.HolidaySettingEveryMonth)
                {
                    // ListDayIndex keeps the combo index, i.e. the day minus one. ListDateTime is
                    // left unset, since every-month entries are never tested against a date.
                    ListViewData data = new ListViewData();
                    data.ListYearMonth = Properties.Resources.HolidaySettingEveryMonth;
                    data.ListYearMonthIndex = this.cmbDateSetting.SelectedIndex;
                    data.ListDayIndex = this.cmbDateSpecification.SelectedIndex;
                    data.IsEveryMonth = true;

                    data.ListDate = string.Format(
                        Properties.Resources.HolidaySettingEveryMonthDay,
                        this.cmbDateSetting.Text,
                        this.cmbDateSpecification.SelectedValue);

                    data.ListHolidayName = this.txtHolidayName.Text;
                    // A ListWeekSetting of 0 and an empty ListWeekName make
                    // NumberHolidayListDataPattern classify this entry as pattern 1.
                    data.ListWeekSetting = 0;
                    data.ListWeekName = string.Empty;

                    this.UpdateHolidayListDataOrder(data);
                }
                else
                {
                    // itemsの年月指定
                    ListViewData data = new ListViewData();
                    data.ListYearMonth = this.cmbDateSetting.Text;
                    data.ListYearMonthIndex = this.cmbDateSetting.SelectedIndex;
                    data.ListDayIndex = this.cmbDateSpecification.SelectedIndex;
                    data.IsEveryMonth = false;

                    // Because cmbDateSettingListData shares indexes with the combo items,
                    // SelectedIndex gives the numeric year and month of the chosen item.
                    string createYear = this.cmbDateSettingListData[this.cmbDateSetting.SelectedIndex]["year"];
                    string createMonth = this.cmbDateSettingListData[this.cmbDateSetting.SelectedIndex]["month"];

                    string holidayDate = this.cmbDateSpecification.Text;
                    int day = 1;
                    // The day is read back from the item text, and the first run of digits wins:
                    // an item showing 15 with a day suffix yields 15. With no digits, day stays 1.
                    Regex regex = new Regex("[0-9]+");

                    foreach (Match item in regex.Matches(holidayDate))
                    {
                        Int32.TryParse(item.Value, out day);
                        break;
                    }

                    data.ListDate = string.Format(
                        Properties.Resources.HolidaySettingYearMonthDay,
                        createYear,
                        createMonth,
                        day);

                    data.ListHolidayName = this.txtHolidayName.Text;
                    data.ListWeekSetting = 0;
                    data.ListWeekName = string.Empty;
                    // The exact date is used by SetHolidayListData's period test and for sorting
                    // single-month day entries.
                    data.ListDateTime = new DateTime(
                        Convert.ToInt32(createYear),
                        Convert.ToInt32(createMonth),
                        Convert.ToInt32(day));

                    this.UpdateHolidayListDataOrder(data);
                }
            }
            else
            {
                ListViewData data = new ListViewData();
                data.ListYearMonth = this.cmbDateSetting.Text;
                data.ListYearMonthIndex = this.cmbDateSetting.SelectedIndex;
                data.ListDayIndex = this.cmbDateSpecification.SelectedIndex;

                // Convert 件日設定
                if (this.cmbWeekSpecification.Text == Properties.Resources.HolidaySettingFirst)
                {
                    // Maps the nth-week text back to 1 to 5 by comparing it with the same
                    // resources the combo was filled with; unmatched text gives 0.
                    data.ListWeekSetting = 1;
                }
                else if (this.cmbWeekSpecification.Text == Properties.Resources.HolidaySettingSecond)
                {
                    data.ListWeekSetting = 2;
                }
                else if (this.cmbWeekSpecification.Text == Properties.Resources.HolidaySettingThird)
                {
                    data.ListWeekSetting = 3;
                }
                else if (this.cmbWeekSpecification.Text == Properties.Resources.HolidaySettingFourth)
                {
                    data.ListWeekSetting = 4;
                }
                else if (this.cmbWeekSpecification.Text == Properties.Resources.HolidaySettingFifth)
                {
                    data.ListWeekSetting = 5;
                }
                else
                {
                    data.ListWeekSetting = 0;
                }

                // Convert 曜日設定
                if (this.cmbDayOfTheWeekSpecification.Text == Properties.Resources.HolidaySettingSunday)
                {
                    // Weekdays are stored as DayOfWeek enum names rather than display text, so
                    // sorting and reselection do not depend on the resource language.
                    data.ListWeekName = DayOfWeek.Sunday.ToString();
                }
                else if (this.cmbDayOfTheWeekSpecification.Text == Properties.Resources.HolidaySettingMonday)
                {
                    data.ListWeekName = DayOfWeek.Monday.ToString();
                }
                else if (this.cmbDayOfTheWeekSpecification.Text == Properties.Resources.HolidaySettingTuesday)
                {
                    data.ListWeekName = DayOfWeek.Tuesday.ToString();
                }
                else if (this.cmbDayOfTheWeekSpecification.Text == Properties.Resources.HolidaySettingWednesday)
                {
                    data.ListWeekName = DayOfWeek.Wednesday.ToString();
                }
                else if (this.cmbDayOfTheWeekSpecification.Text == Properties.Resources.HolidaySettingThursday)
                {
                    data.ListWeekName = DayOfWeek.Thursday.ToString();
                }
                else if (this.cmbDayOfTheWeekSpecification.Text == Properties.Resources.HolidaySettingFriday)
                {
                    data.ListWeekName = DayOfWeek.Friday.ToString();
                }
                else if (this.cmbDayOfTheWeekSpecification.Text == Properties.Resources.HolidaySettingSaturday)
                {
                    data.ListWeekName = DayOfWeek.Saturday.ToString();
                }

                // This text is kept only for single-month entries; the every-month branch below
                // overwrites it with the every-month format.
                data.ListDate = string.Format(
                    Properties.Resources.HolidaySettingYearMonthWeek,
                    this.cmbDateSetting.Text,
                    this.cmbWeekSpecification.Text,
                    this.cmbDayOfTheWeekSpecification.Text);

                data.ListHolidayName = this.txtHolidayName.Text;

                // リスト保存日を計算する
                if (this.cmbDateSetting.SelectedValue.ToString() == Properties.Resources.HolidaySettingEveryMonth)
                {
                    data.IsEveryMonth = true;

                    data.ListDate = string.Format(
                        Properties.Resources.HolidaySettingEveryMonthWeek,
                        this.cmbDateSetting.Text,
                        this.cmbWeekSpecification.Text,
                        this.cmbDayOfTheWeekSpecification.Text);
                }
                else
                {
                    data.IsEveryMonth = false;

                    // リスト表示をするが選択肢に存在する登録年月
                    string comboYear = this.cmbDateSettingListData[this.cmbDateSetting.SelectedIndex]["year"];
                    string comboMonth = this.cmbDateSettingListData[this.cmbDateSetting.SelectedIndex]["month"];

                    // 比較で使用するため量子化する
                    data.ListDateTime = new DateTime(Convert.ToInt32(comboYear), Convert.ToInt32(comboMonth), 1);
                }

                // -1 overrides the day index set above and marks a weekday entry;
                // lsvHolidayList_SelectionChanged tests ListDayIndex < 0 to restore weekday mode.
                data.ListDayIndex = -1;
                this.UpdateHolidayListDataOrder(data);
            }
        }

        /// <summary>
        /// delete button click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.lsvHolidayList.SelectedItem == null)
            {
                return;
            }

            // The entry is removed only if the user answers Yes to the confirmation message.
            if (MessageUtility.ShowMessage(
                this,
                CommonEditResult.CreateChangeMonthErroMsg) == MessageBoxResult.Yes)
            {
                // The list view's SelectedIndex is used as the index into HolidayListData, so the
                // view must show that collection in the same order.
                this.HolidayListData.RemoveAt(this.lsvHolidayList.SelectedIndex);
            }

            // List View includes no element
            if ((this.lsvHolidayList.Items.Count == 0) ||
                (this.lsvHolidayList.SelectedIndex == -1))
            {
                // Disabled when the list is empty or nothing is selected afterwards;
                // lsvHolidayList_SelectionChanged enables it again on the next selection.
                this.btnDelete.IsEnabled = false;
            }
        }

        /// <summary>
        /// lsvHolidayList_SelectionChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void lsvHolidayList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 未選択なら処理なし
            if (this.lsvHolidayList.SelectedItem == null)
            {
                return;
            }

            this.btnDelete.IsEnabled = true;
            // Reads the entry by the view's index, on the same index rule as btnDelete_Click.
            ListViewData listViewData = this.HolidayListData[this.lsvHolidayList.SelectedIndex];

            // 祝日設定は曜日指定
            if (listViewData.ListDayIndex < 0)
            {
                // 曜日指定を選択状態にする
                this.rdoWeekSpecification.IsChecked = true;
                this.rdoDateSpecification.IsChecked = false;
                // Every-month entries select the last combo item, the every-month one. Others look
                // up their year-month by text, and a -1 from GetSelectedIndexOfCmbDateSetting
                // leaves the combo with no selection.
                this.cmbDateSetting.SelectedIndex = listViewData.IsEveryMonth ?
                    this.cmbDateSetting.Items.Count - 1 :
                    this.GetSelectedIndexOfCmbDateSetting(listViewData.ListDateTime);
                // ListWeekSetting 1 to 5 maps to index 0 to 4; a setting of 0 would give -1, which
                // is replaced by the first item.
                this.cmbWeekSpecification.SelectedIndex = listViewData.ListWeekSetting - 1;
                if (this.cmbWeekSpecification.SelectedIndex < 0)
                {
                    this.cmbWeekSpecification.SelectedIndex = 0;
                }

                // cmbDayOfTheWeekSpecification
                if (listViewData.ListWeekName == DayOfWeek.Sunday.ToString())
                {
                    this.cmbDayOfTheWeekSpecification.SelectedIndex = 0;
                }
                else if (listViewData.ListWeekName == DayOfWeek.Monday.ToString())
                {
                    this.cmbDayOfTheWeekSpecification.SelectedIndex = 1;
                }
                else if (listViewData.ListWeekName == DayOfWeek.Tuesday.ToString())
                {
                    this.cmbDayOfTheWeekSpecification.SelectedIndex = 2;
                }
                else if (listViewData.ListWeekName == DayOfWeek.Wednesday.ToString())
                {
                    this.cmbDayOfTheWeekSpecification.SelectedIndex = 3;
                }
                else if (listViewData.ListWeekName == DayOfWeek.Thursday.ToString())
                {
                    this.cmbDayOfTheWeekSpecification.SelectedIndex = 4;
                }
                else if (listViewData.ListWeekName == DayOfWeek.Friday.ToString())
                {
                    this.cmbDayOfTheWeekSpecification.SelectedIndex = 5;
                }
                else if (listViewData.ListWeekName == DayOfWeek.Saturday.ToString())
                {
                    this.cmbDayOfTheWeekSpecification.SelectedIndex = 6;
                }
                else
                {
                    // Unknown names fall back to Sunday, as in NumberHolidayListWeekName.
                    this.cmbDayOfTheWeekSpecification.SelectedIndex = 0;
                }
            }
            else
            {
                // 日指定を選択状態にする
                this.rdoWeekSpecification.IsChecked = false;
                this.rdoDateSpecification.IsChecked = true;
                this.cmbDateSetting.SelectedIndex = listViewData.IsEveryMonth ?
                    this.cmbDateSetting.Items.Count - 1 :
                    this.GetSelectedIndexOfCmbDateSetting(listViewData.ListDateTime);
                // Set after the year-month, because cmbDateSetting_SelectionChanged, when it runs
                // for a year-month change, rebuilds the day list and selects its first item.
                this.cmbDateSpecification.SelectedIndex = listViewData.ListDayIndex;
            }

            // holiday name
            this.txtHolidayName.Text = listViewData.ListHolidayName;
        }

        /// <summary>
        /// 与えた日付(指定した年・月)と一致する年月コンボボックスの項目番号を取得
        /// </summary>
        /// <param name="listDateTime">指定した年・月</param>
        /// <returns>一致した項目番号、一致なしは-1</returns>
        private int GetSelectedIndexOfCmbDateSetting(DateTime listDateTime)
        {
            // Each item's text is parsed with the invariant culture. Items that are not strings or
            // do not parse are skipped, and the first item whose year and month match wins. The
            // day of listDateTime plays no part.
            int comboBoxMatchIndex = -1;
            for (int i = 0; i < this.cmbDateSetting.Items.Count; i++)
            {
                string comboText = this.cmbDateSetting.Items[i] as string;
                DateTime comboDate;
                if (!DateTime.TryParse(comboText, CultureInfo.InvariantCulture, DateTimeStyles.None, out comboDate))
                {
                    continue;
                }

                if (comboDate.Year == listDateTime.Year && comboDate.Month == listDateTime.Month)
                {
                    comboBoxMatchIndex = i;
                    break;
                }
            }

            return comboBoxMatchIndex;
        }

        /// <summary>
        /// ダイアログ全体のキー押下処理
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">key事件引数</param>
        private void CalendarHolidaySetting_KeyDown(object sender, KeyEventArgs e)
        {
            // ESC(警告も消せるボタンの)キーを消す処理
            if (e.Key == Key.Escape)
            {
                // Marks Escape as handled; other keys pass through unchanged.
                e.Handled = true;
            }
        }

        /// <summary>
        /// cmbDateSetting_SelectionChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void cmbDateSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection, for instance after GetSelectedIndexOfCmbDateSetting returned -1,
            // the day list is left as it is.
            if (this.cmbDateSetting.SelectedItem == null)
            {
                return;
            }

            int year = 0;
            int month = 0;
            int holidayDays = 0;

            if (Properties.Resources.HolidaySettingEveryMonth != this.cmbDateSetting.SelectedItem.ToString())
            {
                // 選択した年月の日数を取得
                DateTime date = Convert.ToDateTime(this.createDate[0] + "/" + this.createDate[1], CultureInfo.InvariantCulture);
                // The selected month is the start month plus SelectedIndex, matching the item
                // order from SetDefaultData. Start month 11 with index 2 gives month 1 of the next
                // year and 31 days; a February gives 28 or 29.
                DateTime resurts = date.AddMonths(this.cmbDateSetting.SelectedIndex);
                year = resurts.Date.Year;
                month = resurts.Date.Month;

                holidayDays = DateTime.DaysInMonth(year, month);
            }
            else
            {
                // Every-month entries may name any day from 1 to 31, regardless of month length.
                holidayDays = 31;
            }

            // 日付
            this.cmbDateSpecification.Items.Clear();
            // Clearing and refilling resets the chosen day to the 1st on every year-month change.
            for (int j = 1; j < (holidayDays + 1); j++)
            {
                string item = string.Empty;
                item = string.Format(Properties.Resources.HolidaySettingDay, j.ToString());
                this.cmbDateSpecification.Items.Add(item);
            }

            this.cmbDateSpecification.SelectedIndex = 0;
        }

        /// <summary>
        /// txtHolidayName_TextChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">TextChangedEventArgs</param>
        private void txtHolidayName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Add is enabled only while the holiday name is non-empty.
            if (string.IsNullOrEmpty(this.txtHolidayName.Text))
            {
                this.btnAdd.IsEnabled = false;
            }
            else
            {
                this.btnAdd.IsEnabled = true;
            }
        }
    }
}
