/*
 * Lets the user choose the year, month and length of a calendar print, along with its fonts,
 * colors, week start and year/month display forms, and packs those choices into a
 * CalendarPrintSettingData. Initialize must run before the dialog is shown. It reads the project
 * theme to decide how many months one template page covers, fills every combo box through
 * SetDefaultData, and then, when saved data is passed in, pushes it back into the controls with
 * ReturnSettings. Whenever CreateYear, CreateMonth or CreatePeriod changes, the static
 * ChangeCreateDate callback rebuilds the year and month display-form choices for the new date. OK
 * copies the controls back into ManagedData and closes the dialog; the holiday button opens a
 * nested dialog that shares HolidayListData, and the tree handlers make the settings sections open
 * one at a time.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.ObjectModel;

using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
    /// <summary>
    /// CalendarPrintSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CalendarPrintSettingDialog
    {
        #region Constants

        /// <summary>
        /// Theme sub-category keys that GetCalendarMakePage turns into months per template page;
        /// any other key, or none, counts as 12.
        /// </summary>
        private const string subCategoryCal1mStr = "Cal_1M";
        private const string subCategoryCal2mStr = "Cal_2M";
        private const string subCategoryCal6mStr = "Cal_6M";
        private const string subCategoryCal12mStr = "Cal_12M";

        #endregion

        #region Dependency Properties

        /// <summary>
        /// CreateYear DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CreateYearProperty =
            DependencyProperty.Register("CreateYear", typeof(object), typeof(CalendarPrintSettingDialog), new PropertyMetadata(new PropertyChangedCallback(ChangeCreateDate)));

        /// <summary>
        /// CreateMonth DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CreateMonthProperty =
            DependencyProperty.Register("CreateMonth", typeof(object), typeof(CalendarPrintSettingDialog), new PropertyMetadata(new PropertyChangedCallback(ChangeCreateDate)));

        /// <summary>
        /// CreatePeriod DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CreatePeriodProperty =
            DependencyProperty.Register("CreatePeriod", typeof(object), typeof(CalendarPrintSettingDialog), new PropertyMetadata(new PropertyChangedCallback(ChangeCreateDate)));

        #endregion

        #region Properties

        /// <summary>
        /// CreateYear
        /// </summary>
        public object CreateYear
        {
            // The value is stored as object, but CompileSettings and CreateDisplayForm unbox it as
            // int, so it must hold an int for those casts; CreateDisplayForm returns early while
            // it is null.
            get { return GetValue(CreateYearProperty); }
            set { SetValue(CreateYearProperty, value); }
        }

        /// <summary>
        /// CreateMonth
        /// </summary>
        public object CreateMonth
        {
            // Same contract as CreateYear: an int month for the casts in CompileSettings and
            // CreateDisplayForm.
            get { return GetValue(CreateMonthProperty); }
            set { SetValue(CreateMonthProperty, value); }
        }

        /// <summary>
        /// CreatePeriod
        /// </summary>
        public object CreatePeriod
        {
            // Read only as text when the holiday dialog opens, while CompileSettings takes the
            // period from cmbCreatePeriod instead; changing it still fires ChangeCreateDate, which
            // rebuilds the display forms although the period does not enter them.
            get { return GetValue(CreatePeriodProperty); }
            set { SetValue(CreatePeriodProperty, value); }
        }

        /// <summary>
        /// ManagedData
        /// </summary>
        public CalendarPrintSettingData ManagedData { get; set; }

        /// <summary>
        /// HolidayListData
        /// </summary>
        public ObservableCollection<ListViewData> HolidayListData { get; set; }

        /// <summary>
        /// HolidaySettingDialogResult
        /// </summary>
        public bool? HolidaySettingDialogResult { get; private set; }

        /// <summary>
        /// TemplateCreateMonth
        /// </summary>
        public int TemplateCreateMonth { get; private set; }

        #endregion

        #region Local Valiables
        /// <summary>
        /// Set by Initialize; this class reads only its ProjectSavePath, to locate the theme.
        /// </summary>
        private DataManager dataManager;

        #endregion

        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CalendarPrintSettingDialog()
        {
            // Creates the XAML controls; the combo boxes and tree items used by every other method
            // exist only after this call.
            InitializeComponent();

            // Drag move.
            this.MouseLeftButtonDown += (s, e) => this.DragMove();
        }

        #endregion

        #region Public Method
        /// <summary>
        /// Initialize Method
        /// </summary>
        /// <param name="dataManager"></param>
        /// <param name="data"></param>
        internal void Initialize(DataManager dataManager, CalendarPrintSettingData data)
        {
            this.dataManager = dataManager;
            // Must be set before SetDefaultData, because CreatePeriodComb builds the period list
            // from it.
            TemplateCreateMonth = GetCalendarMakePage(this.dataManager.ProjectSavePath);

            // 西暦月フォームの表示制御は言語が日本語の場合のみ表示させる
            if (Thread.CurrentThread.CurrentUICulture.Name != "ja-JP")
            {
                // SetDefaultData still fills the hidden combo and ReturnSettings restores it only
                // under ja-JP, so for other cultures CompileSettings stores index 0, the first
                // entry.
                cmbDisplayForm.Visibility = Visibility.Collapsed;
                tbxTitleDisplayForm.Visibility = Visibility.Collapsed;
            }
            else
            {
                cmbDisplayForm.Visibility = Visibility.Visible;
                tbxTitleDisplayForm.Visibility = Visibility.Visible;

                // Only the Japanese UI swaps in these resource titles; other cultures keep
                // whatever text the labels already have.
                tbkTitleCreateYear.Text = Properties.Resources.PrintSettingTitleCreateYear;
                tbkTitleCreateMonth.Text = Properties.Resources.PrintSettingTitleCreateMonth;
            }

            // 初期化
            SetDefaultData();

            // SetDefaultData has already run, so without data the controls show defaults and
            // ManagedData starts as a fresh object; saved data is applied on top by
            // ReturnSettings, which needs the combo items to exist first.
            if (data == null)
            {
                ManagedData = new CalendarPrintSettingData();
            }
            else
            {
                ManagedData = data;
                ReturnSettings();
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// カレンダー作成ページ数取得メソッド
        /// </summary>
        /// <param name="savePath">フォルダのパス</param>
        /// <returns>カレンダー作成ページ数</returns>
        private static int GetCalendarMakePage(string savePath)
        {
            int returnVal;
            // A missing theme, an empty sub-category or an unknown one all give 12, so the result
            // is always 1, 2, 6 or 12. For example, a sub-category of Cal_6M yields 6, and
            // CreatePeriodComb then offers 6 and 12.
            var themeInfo = ThemeUtility.GetTargetThemeInfo(savePath);
            if (themeInfo == null)
            {
                returnVal = 12;
            }
            else if (string.IsNullOrEmpty(themeInfo.SubCategory))
            {
                returnVal = 12;
            }
            else
            {
                switch (themeInfo.SubCategory)
                {
                    case subCategoryCal12mStr:
                        returnVal = 12;
                        break;

                    case subCategoryCal1mStr:
                        returnVal = 1;
                        break;

                    case subCategoryCal2mStr:
                        returnVal = 2;
                        break;

                    case subCategoryCal6mStr:
                        returnVal = 6;
                        break;

                    default:
                        returnVal = 12;
                        break;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// コンパイルプロパティメソッド
        ///  フォームで選択されている値をセット
        /// </summary>
        private void CompileSettings()
        {
            // Covers a call made before Initialize has assigned ManagedData.
            if (ManagedData == null)
            {
                ManagedData = new CalendarPrintSettingData();
            }
            // These unboxing casts need CreateYear, CreateMonth and the period combo's
            // SelectedValue to hold ints when OK is pressed.
            ManagedData.MakeYear = (int)CreateYear;
            ManagedData.MakeMonth = (int)CreateMonth;
            ManagedData.MakePeriod = (int)cmbCreatePeriod.SelectedValue;

            // A negative index means nothing is selected. The enum then keeps its previous value,
            // either the restored one or the default of a new CalendarPrintSettingData, and the
            // same rule holds for the display-form indices below.
            int startWeek = cmbStartWeek.SelectedIndex;
            if (startWeek >= 0)
            {
                // The combo index is cast straight to the enum, so the order of items added in
                // SetDefaultData must match the enum order.
                ManagedData.OpeningWeek = (OpeningWeek)startWeek;
            }

            int createYear = cmbDisplayForm.SelectedIndex;
            if (createYear >= 0)
            {
                // Index 0 is the Japanese entry and 1 the English one, in the order SetDefaultData
                // adds them.
                ManagedData.DayIndicationForm = (DayIndicationForm)createYear;
            }

            // Stores the font as its text; the combo's SelectedValue has to be non-null for
            // ToString here and for the other three font combos.
            ManagedData.YearFontFamily = cmbYearFont.SelectedValue.ToString();
            ManagedData.YearTextColor = btnColorYearChar.Color;

            int yearHDS = cmbYearDisplayForm.SelectedIndex;
            if (yearHDS >= 0)
            {
                // The index refers to the list CreateDisplayForm built for the current culture:
                // under ja-JP it runs 0 to 2, while elsewhere only 0 exists for the year.
                ManagedData.YearIndicationForm = (YearIndicationForm)yearHDS;
            }

            ManagedData.MonthFontFamily = cmbMonthFont.SelectedValue.ToString();
            ManagedData.MonthTextColor = btnColorMonthChar.Color;

            int monthHDS = cmbMonthDisplayForm.SelectedIndex;
            if (monthHDS >= 0)
            {
                // Under ja-JP the month list has three forms, in other cultures two.
                ManagedData.MonthIndicationForm = (MonthIndicationForm)monthHDS;
            }

            ManagedData.DayFontFamily = cmbWeekFont.SelectedValue.ToString();
            ManagedData.DateFontFamily = cmbDayFont.SelectedValue.ToString();
            ManagedData.WeekdaysTextColor = btnColorWeekDayChar.Color;
            ManagedData.SaturdayTextColor = btnColorSaturdayChar.Color;
            ManagedData.SundayTextColor = btnColorSundayChar.Color;
            ManagedData.HolidayTextColor = btnColorHolidayChar.Color;
        }

        /// <summary>
        /// Set ManagedData Method
        /// テンプレート画面に必要なプロパティデータをセット
        /// </summary>
        private void ReturnSettings()
        {
            if (ManagedData == null)
            {
                return;
            }

            // The null checks below give a fallback to any of these three combos that ends up with
            // no selected value.
            cmbCreateYear.SelectedValue = ManagedData.MakeYear;
            cmbCreateMonth.SelectedValue = ManagedData.MakeMonth;
            cmbCreatePeriod.SelectedValue = ManagedData.MakePeriod;

            // Same floor as SetDefaultData: a clock before 2012 gives 2012 with the current month,
            // keeping the fallback year inside the 2012 to 2032 list.
            var sysDate = DateTime.Now;
            if (sysDate.Year < 2012)
            {
                sysDate = new DateTime(2012, sysDate.Month, 1);
            }

            if (cmbCreateYear.SelectedValue == null)
            {
                cmbCreateYear.SelectedValue = sysDate.Year;
            }

            if (cmbCreateMonth.SelectedValue == null)
            {
                cmbCreateMonth.SelectedValue = sysDate.Month;
            }

            if (cmbCreatePeriod.SelectedValue == null)
            {
                // The last entry is 12 in every list CreatePeriodComb builds, so a missing period
                // falls back to twelve months.
                cmbCreatePeriod.SelectedIndex = cmbCreatePeriod.Items.Count - 1;
            }

            // Enum values are cast straight to indices, the reverse of the casts in
            // CompileSettings.
            cmbStartWeek.SelectedIndex = (int)ManagedData.OpeningWeek;

            if (Thread.CurrentThread.CurrentUICulture.Name == "ja-JP")
            {
                cmbDisplayForm.SelectedIndex = (int)ManagedData.DayIndicationForm;
            }

            // FontName is assigned here, while CompileSettings reads the choice back through
            // SelectedValue.
            cmbYearFont.FontName = ManagedData.YearFontFamily;
            btnColorYearChar.Color = ManagedData.YearTextColor;
            // The display-form indices are restored after the year and month. If changing those
            // combos changes CreateYear or CreateMonth, ChangeCreateDate rebuilds these lists and
            // resets them to index 0, which would wipe an earlier restore.
            cmbYearDisplayForm.SelectedIndex = (int)ManagedData.YearIndicationForm;

            cmbMonthFont.FontName = ManagedData.MonthFontFamily;
            btnColorMonthChar.Color = ManagedData.MonthTextColor;
            cmbMonthDisplayForm.SelectedIndex = (int)ManagedData.MonthIndicationForm;

            cmbWeekFont.FontName = ManagedData.DayFontFamily;
            cmbDayFont.FontName = ManagedData.DateFontFamily;
            btnColorWeekDayChar.Color = ManagedData.WeekdaysTextColor;
            btnColorSaturdayChar.Color = ManagedData.SaturdayTextColor;
            btnColorSundayChar.Color = ManagedData.SundayTextColor;
            btnColorHolidayChar.Color = ManagedData.HolidayTextColor;

        }

        /// <summary>
        /// Set DefaultData Method
        /// テンプレート画面の初期データをセット
        /// </summary>
        private void SetDefaultData()
        {
            var sysDate = DateTime.Now;

            // Clamps an earlier clock to 2012, the first year in the list.
            if (sysDate.Year < 2012)
            {
                sysDate = new DateTime(2012, sysDate.Month, 1);
            }

            //  年月コンボボックス設定
            for (int index = 2012; index <= 2032; index++)
            {
                // Adds 21 years, 2012 through 2032; if the current year is after 2032, no item
                // matches the selection below.
                cmbCreateYear.Items.Add(index);
            }
            cmbCreateYear.SelectedValue = sysDate.Year;

            for (int index = 1; index <= 12; index++)
            {
                cmbCreateMonth.Items.Add(index);
            }
            cmbCreateMonth.SelectedValue = sysDate.Month;

            // 作成期間コンボボックス
            CreatePeriodComb();

            // 表示形式コンボボックス
            CreateDisplayForm();

            // 表示形式
            cmbDisplayForm.Items.Add(Properties.Resources.PrintSettingLanguageJapanese);
            // This order fixes the DayIndicationForm mapping: index 0 is Japanese and index 1 is
            // English.
            cmbDisplayForm.Items.Add(Properties.Resources.PrintSettingLanguageEnglish);
            cmbDisplayForm.SelectedIndex = 0;

            // 書体(プロジェクトのデフォルトをセットする）
            string fontName = GetDefaultFontFamily(cmbYearFont.Items);

            // A single default font, chosen from the year combo's list by GetDefaultFontFamily, is
            // shared by all four font combos.
            cmbYearFont.FontName = fontName;
            cmbMonthFont.FontName = fontName;
            cmbWeekFont.FontName = fontName;
            cmbDayFont.FontName = fontName;

            // 各曜日設定コンボボックス
            cmbStartWeek.Items.Add(Properties.Resources.HolidaySettingSunday);
            // Index 0 (Sunday) and index 1 (Monday) become OpeningWeek values through the cast in
            // CompileSettings.
            cmbStartWeek.Items.Add(Properties.Resources.HolidaySettingMonday);
            cmbStartWeek.SelectedIndex = 0;

            // 各色コンボボックス
            btnColorYearChar.Color = Brushes.Black;
            // Defaults are black for year, month and weekday text, blue for Saturday and red for
            // Sunday and holidays; ReturnSettings overwrites them when saved data exists.
            btnColorMonthChar.Color = Brushes.Black;
            btnColorWeekDayChar.Color = Brushes.Black;
            btnColorSaturdayChar.Color = Brushes.Blue;
            btnColorSundayChar.Color = Brushes.Red;
            btnColorHolidayChar.Color = Brushes.Red;
        }

        /// <summary>
        /// Create Period Comb
        /// 作成期間コンボボックス作成
        /// </summary>
        /// <remarks>テンプレート12ヶ月固定の場合</remarks>
        private void CreatePeriodComb()
        {
            // Each branch lists the multiples of the template page count up to 12 and preselects
            // 12: [12] at index 0, [6, 12] at index 1, [2, 4, …, 12] at index 5, [1 … 12] at index
            // 11. GetCalendarMakePage returns only these four counts, so one branch always runs.
            if (this.TemplateCreateMonth == 12)
            {
                cmbCreatePeriod.Items.Add(12);
                cmbCreatePeriod.SelectedIndex = 0;
                return;
            }

            // 6ヶ月毎の場合
            if (this.TemplateCreateMonth == 6)
            {
                cmbCreatePeriod.Items.Add(6);
                cmbCreatePeriod.Items.Add(12);

                cmbCreatePeriod.SelectedIndex = 1;
                return;
            }

            // 2ヶ月毎の場合
            if (this.TemplateCreateMonth == 2)
            {
                // Six items, from 2 to 12 in steps of two, so index 5 is 12.
                for (int index = 2; index <= 12; index += 2)
                {
                    cmbCreatePeriod.Items.Add(index);
                }

                cmbCreatePeriod.SelectedIndex = 5;
                return;
            }
            if (this.TemplateCreateMonth == 1)
            {
                for (int index = 1; index <= 12; index++)
                {
                    cmbCreatePeriod.Items.Add(index);
                }

                // Index 11 is the twelfth item, 12.
                cmbCreatePeriod.SelectedIndex = 11;
            }
        }

        /// <summary>
        /// 表示形式作成メソッド
        /// </summary>
        private void CreateDisplayForm()
        {
            // Each property change fires the callback on its own, so while one of the two is still
            // unset the rebuild is skipped.
            if (this.CreateYear == null || this.CreateMonth == null)
            {
                return;
            }

            int year = (int)this.CreateYear;
            int month = (int)this.CreateMonth;

            // A zero year or month cannot form a date, so the rebuild is skipped for it too.
            if (year == 0 || month == 0)
            {
                return;
            }

            string toStringYear = CreateYear.ToString();
            string toStringMonth = CreateMonth.ToString();

            // Parses "year/month" with the invariant culture, which gives the first of that month;
            // for year 2024 and month 3, the text "2024/3" becomes 1 March 2024.
            DateTime createDateTime = Convert.ToDateTime(toStringYear + "/" + toStringMonth, CultureInfo.InvariantCulture);

            if (Thread.CurrentThread.CurrentUICulture.Name == "ja-JP")
            {
                // Clearing first keeps repeated date changes from piling up entries and resets the
                // selection to 0 each time. The year offers the plain number, ConvertYear's text
                // and the Japanese-calendar form; the month offers the plain number, ConvertMonth
                // and ConvertEnglishMonth.
                cmbYearDisplayForm.Items.Clear();
                cmbYearDisplayForm.Items.Add(toStringYear);
                cmbYearDisplayForm.Items.Add(DataManager.ConvertYear(toStringYear));
                cmbYearDisplayForm.Items.Add(DataManager.ConvertJapaneseCalendar(createDateTime));
                cmbYearDisplayForm.SelectedIndex = 0;

                cmbMonthDisplayForm.Items.Clear();
                cmbMonthDisplayForm.Items.Add(toStringMonth);
                cmbMonthDisplayForm.Items.Add(DataManager.ConvertMonth(createDateTime));
                cmbMonthDisplayForm.Items.Add(DataManager.ConvertEnglishMonth(createDateTime));
                cmbMonthDisplayForm.SelectedIndex = 0;
            }
            else
            {
                // Other cultures get only the plain year and two month forms, so
                // YearIndicationForm can only come from index 0 here.
                cmbYearDisplayForm.Items.Clear();
                cmbYearDisplayForm.Items.Add(toStringYear);
                cmbYearDisplayForm.SelectedIndex = 0;

                cmbMonthDisplayForm.Items.Clear();
                cmbMonthDisplayForm.Items.Add(toStringMonth);
                cmbMonthDisplayForm.Items.Add(DataManager.ConvertMonth(createDateTime));
                cmbMonthDisplayForm.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// フォントファミリを取得する
        /// </summary>
        /// <param name="cmbFontList">コンボボックスのアイテムリスト</param>
        /// <returns>フォントファミリ名</returns>
        private static string GetDefaultFontFamily(ItemCollection cmbFontList)
        {
            string resultFontFamily = string.Empty;
            try
            {
                // Takes the target of the first family map in the DefaultFontFamily resource and
                // returns the list entry whose text equals it exactly; with no match, the first
                // list entry is used.
                var defaultFontFamily = ResourceUtilities.TryFindResource<FontFamily>("DefaultFontFamily");

                string fontName = defaultFontFamily.FamilyMaps[0].Target;

                foreach (object item in cmbFontList)
                {
                    if (fontName == item.ToString())
                    {
                        resultFontFamily = item.ToString();
                        break;
                    }
                }

                if (string.IsNullOrEmpty(resultFontFamily))
                {
                    resultFontFamily = cmbFontList[0].ToString();
                }
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // An ArgumentOutOfRangeException raised during the lookup falls back to the same
                // first entry.
                resultFontFamily = cmbFontList[0].ToString();
            }

            return resultFontFamily;
        }

        /// <summary>
        /// Change Create Date
        /// 作成年作成月変更時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ChangeCreateDate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Dependency-property callbacks are static, so the dialog comes from sender; the
            // as-cast and null check ignore any other object type.
            CalendarPrintSettingDialog window = sender as CalendarPrintSettingDialog;

            if (window == null)
            {
                return;
            }

            window.CreateDisplayForm();
        }
        #endregion

        #region Events
        /// <summary>
        /// OK押下時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // ManagedData is filled before DialogResult is set, because setting DialogResult on a
            // modal window closes it.
            CompileSettings();

            DialogResult = true;
        }

        /// <summary>
        /// 祝日セットボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHolidaySetting_Click(object sender, RoutedEventArgs e)
        {
            CalendarHolidaySettingDialog dialog = new CalendarHolidaySettingDialog();

            // The nested dialog receives year, month and period as strings, in that fixed order.
            string[] values = new string[3];
            values[0] = this.CreateYear.ToString();
            values[1] = this.CreateMonth.ToString();
            values[2] = this.CreatePeriod.ToString();

            dialog.HolidayListAllData = HolidayListData;
            dialog.Initialize(this.Height, values);

            // Makes this window the owner of the modal holiday dialog.
            dialog.Owner = this;
            var dialogResult = dialog.ShowDialog();

            // DialogResultがtrueの場合
            if (dialogResult == true)
            {
                // HolidaySettingDialogResult only ever moves to true; a later run that is not
                // confirmed leaves it as it was.
                this.HolidaySettingDialogResult = dialogResult;
            }

            // HolidayListData is replaced by the nested dialog's list after it closes, whatever
            // result it returned.
            HolidayListData = dialog.HolidayListAllData;
        }

        /// <summary>
        /// ESCキー押下処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalendarPrintSetting_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks Escape as handled, so handlers further along the event route do not act on the
            // key.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 表示設定項目ツリービュー展開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewSettingItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Opening this section closes the other three; the null check on TreeViewYearItem lets
            // the handler run while that field is still unassigned.
            if (TreeViewSettingItem.IsExpanded == true)
            {
                if (TreeViewYearItem != null)
                {
                    TreeViewYearItem.IsExpanded = false;
                    TreeViewYearsItem.IsExpanded = false;
                    TreeViewWeekItem.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// 表示設定項目「年月」ツリービュー展開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewYearItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Opening the year-month section closes the other three; their Collapsed handlers then
            // see this one open and stay closed.
            if (TreeViewYearItem.IsExpanded == true)
            {
                TreeViewSettingItem.IsExpanded = false;
                TreeViewYearsItem.IsExpanded = false;
                TreeViewWeekItem.IsExpanded = false;
            }
        }

        /// <summary>
        /// 表示設定項目「年」ツリービュー展開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewYearsItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Opening the year section closes the other three sections.
            if (TreeViewYearsItem.IsExpanded == true)
            {
                TreeViewSettingItem.IsExpanded = false;
                TreeViewYearItem.IsExpanded = false;
                TreeViewWeekItem.IsExpanded = false;
            }
        }

        /// <summary>
        /// 表示設定項目「曜日」ツリービュー展開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewWeekItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Closes the other three sections.
            if (TreeViewWeekItem.IsEnabled == true)
            {
                TreeViewSettingItem.IsExpanded = false;
                TreeViewYearItem.IsExpanded = false;
                TreeViewYearsItem.IsExpanded = false;
            }
        }

        /// <summary>
        /// 表示設定項目ツリービュー検収
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewSettingItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // If no other section is open, this one is expanded again, so the last open section
            // cannot be closed. When it closed because another section opened, that section is
            // open and this one stays closed.
            if (TreeViewYearItem.IsExpanded == false && TreeViewYearsItem.IsExpanded == false && TreeViewWeekItem.IsExpanded == false)
            {
                TreeViewSettingItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// 表示設定項目「年月」ツリービュー検収
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewYearItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // Same rule for the year-month section: it re-expands only when the other three are
            // closed.
            if (TreeViewSettingItem.IsExpanded == false && TreeViewYearsItem.IsExpanded == false && TreeViewWeekItem.IsExpanded == false)
            {
                TreeViewYearItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// 表示設定項目「年」ツリービュー検収
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewYearsItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // Same rule for the year section: it re-expands only when the other three are closed.
            if (TreeViewSettingItem.IsExpanded == false && TreeViewYearItem.IsExpanded == false && TreeViewWeekItem.IsExpanded == false)
            {
                TreeViewYearsItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// 表示設定項目「曜日」ツリービュー検収
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewWeekItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // Same rule for the weekday section: it re-expands only when the other three are
            // closed.
            if (TreeViewSettingItem.IsExpanded == false && TreeViewYearItem.IsExpanded == false && TreeViewYearsItem.IsExpanded == false)
            {
                TreeViewWeekItem.IsExpanded = true;
            }
        }
        #endregion
    }
}
