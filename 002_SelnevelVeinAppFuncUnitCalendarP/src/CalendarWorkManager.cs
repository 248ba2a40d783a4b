/*
 * Fills calendar page work files with real dates, weekday headings, colors and holiday marks,
 * based on the calendar print settings and holiday list. WriteCalendarPageData is the entry point.
 * It loads the settings into a fresh cpxElement, creates, adds or removes page works to match the
 * print period, then passes each page's work XML through UpdatePageData and saves the pages that
 * were rewritten. UpdatePageData sends Param children to SetBasicData, which records the calendar
 * type, default fonts, colors and opening week. It sends Entry children to UpdateCalendarData,
 * which rewrites the year and month titles and hands day and heading cells to the standard or
 * matrix (six-week) handlers. The fields makeCalendarYears, basicMonth, addMathMonth,
 * theWeekJudgment and startWeek are shared, mutable state. Cell handlers overwrite them as they
 * go, so results depend on the order in which pages and cells are visited, and
 * MathMakeCalendarYears must run after each page to move the year and month on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.SvgAnalyzer;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
    /// <summary>
    /// カレンダー印刷メイン画面用ワークマネージャー
    /// </summary>
    public class CalendarWorkManager : WorkManager
    {
        /// <summary>
        /// 1月カレンダー
        /// </summary>
        private const string subCategoryCal1mStr = "Cal_1M";

        /// <summary>
        /// 2月カレンダー
        /// </summary>
        private const string subCategoryCal2mStr = "Cal_2M";

        /// <summary>
        /// 6月カレンダー
        /// </summary>
        private const string subCategoryCal6mStr = "Cal_6M";

        /// <summary>
        /// 12月カレンダー
        /// </summary>
        private const string subCategoryCal12mStr = "Cal_12M";

        /// <summary>
        /// Cpxファイル解析オブジェクト
        /// </summary>
        private CpxElement cpxElement = null;

        /// <summary>
        /// 作成日時
        /// </summary>
        private DateTime makeCalendarYears;

        /// <summary>
        /// 基準月
        /// </summary>
        private bool basicMonth;

        /// <summary>
        /// 加算月
        /// </summary>
        private int addMathMonth = 0;

        /// <summary>
        /// 月初日の曜日
        /// </summary>
        private DayOfWeek startWeek;

        /// <summary>
        /// ワーク情報のみの構造体
        /// </summary>
        public CalendarPrintSettingData ManagedData { get; private set; }

        /// <summary>
        /// 保持している休日情報
        /// </summary>
        public ObservableCollection<ListViewData> ManagedHolidayData { get; private set; }

        /// <summary>
        /// 月ごとの日数
        /// </summary>
        public int DaysInMonth
        {
            get
            {
                // Computed from makeCalendarYears, so the value changes whenever a cell handler
                // moves that field to another month; for example it gives 29 while the field is in
                // February of a leap year and 31 once a cell moves it into March.
                return DateTime.DaysInMonth(this.makeCalendarYears.Year, this.makeCalendarYears.Month);
            }
        }

        /// <summary>
        /// ページ管理
        /// </summary>
        private PageManager PageManager { get; set; }

        /// <summary>
        /// カレンダー１週目の判定
        /// </summary>
        private int theWeekJudgment = 1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pageManager">ページマネージャー</param>
        public CalendarWorkManager(PageManager pageManager)
        {
            // OnLayoutInfoHack is the only method here that reads this manager; it uses it to find
            // the current page and its time information.
            this.PageManager = pageManager;
        }

        /// <summary>
        /// アプリ用ワークデータにカレンダー設定内容を反映させる
        /// </summary>
        /// <param name="calendarData">カレンダー設定内容</param>
        /// <param name="holidayListData">休日設定リストデータ</param>
        /// <param name="pageManager">ページ管理</param>
        /// <param name="savePath">保存先のワークパス</param>
        /// <param name="pageIdList">ページIdリスト</param>
        public void WriteCalendarPageData(CalendarPrintSettingData calendarData, ObservableCollection<ListViewData> holidayListData, PageManagerBase pageManager, string savePath, IList<string> pageIdList)
        {
            // Collects only the IDs of pages whose XML UpdatePageData rewrote; it is passed to
            // SaveWorks, so pages that were never rewritten are not saved.
            IList<string> workSavePageIdList = new List<string>();
            // The holiday list is stored before the null checks below, so AnalyzeHolidayData sees
            // the new list even when this call returns early.
            ManagedHolidayData = holidayListData;
            bool saveExec = false;
            // Starts the month advance at zero for this run; UpdateCalendarData adds to it while a
            // page is processed, and MathMakeCalendarYears applies it and clears it.
            addMathMonth = 0;

            // With no page ID list or no page manager there is nothing to resize or update, so the
            // method returns without touching any work.
            if (pageIdList == null || pageManager == null)
            {
                return;
            }

            bool initialized = false;

            // When no page data is loaded yet, the works are built from savePath; if that
            // succeeds, the resize step below is skipped because the new works already match the
            // template.
            if (AllPageData.Count() == 0)
            {
                this.CurrentFolderPath = pageManager.ResultFolderPath;
                // CurrentFolderPath is set first because work creation reads the result folder
                // from it.
                initialized = this.CreateAllWorkData(savePath);
            }

            // ワーク初期化処理先に実行
            this.WriteCalendarPageDataInitialize(calendarData);

            // Existing works are resized to the page count the period needs. Negative differences
            // delete pages from the end and positive ones append new pages.
            if (!initialized)
            {
                // ページ数を取得
                int pageCount = this.GetCalendarMakePage(savePath);

                // Becomes the target page count minus the pages already held. For example, with a
                // period of 12 and two months per page the target is 6; with 12 existing pages the
                // difference is -6, so six pages are deleted.
                pageCount = pageCount - this.AllPageData.Count;
                if (pageCount < 0)
                {
                    // 減らす
                    int delCount = Math.Abs(pageCount);
                    // Deletion indexes pageIdList with positions taken from DetailData, so both
                    // lists must be in the same order and of the same length for the right pages
                    // to be removed.
                    int lastIndex = pageManager.ManagedData.DetailData.Count - 1;

                    for (int index = 0; index < delCount; index++)
                    {
                        // Deletes from the last position backwards, removing the work, its ID and
                        // its detail entry together, so the remaining entries keep their indexes.
                        this.DeletePageWork(pageIdList[lastIndex]);
                        pageIdList.RemoveAt(lastIndex);
                        pageManager.ManagedData.DetailData.RemoveAt(lastIndex);
                        lastIndex -= 1;
                    }
                }
                else if (0 < pageCount)
                {
                    // 増やす
                    int fnPageCount = pageCount;
                    // Every added page is created with index 0; the page's position comes from the
                    // ID list, not from this value.
                    int thirdPageIndex = 0;
                    for (int index = 0; index < fnPageCount; index++)
                    {
                        IList<string> workPageIdList = null;
                        // AddPageWork returns the IDs of the works it created, and these are
                        // appended to the end of pageIdList in the order returned.
                        this.AddPageWork(pageManager.DefaultLayoutPath, pageManager.ResultFolderPath, thirdPageIndex, out workPageIdList);

                        // ページID確認して、ページIdリストに追加
                        foreach (var item in workPageIdList)
                        {
                            pageIdList.Add(item);
                        }
                    }
                }
            }

            if (pageManager != null)
            {
                // Cleared so that SaveWorks only writes the exported elements collected in this
                // pass.
                this.saveWorkDataList.Clear();
                // Pages are processed in list order, and each is treated as the next calendar
                // step. After each page, MathMakeCalendarYears moves MakeYear/MakeMonth on by the
                // months counted during that page, so list order decides which month each page
                // shows.
                foreach (var item in pageIdList)
                {
                    PageData page = new PageData();
                    // The lookup result replaces the placeholder instance; when the ID is not
                    // found and the lookup yields null, UpdatePageData is not called for that
                    // page.
                    this.AllPageData.TryGetValue(item, out page);

                    XElement exportTarget = null;

                    if (page != null)
                    {
                        // Rewrites the page XML with dates and styles and returns true together
                        // with the element to export; a page whose XML cannot be loaded returns
                        // false with a null element.
                        saveExec = this.UpdatePageData(page, out exportTarget);
                    }

                    if (saveExec)
                    {
                        workSavePageIdList.Add(item);
                        saveWorkDataList.Add(item, exportTarget);
                    }

                    // 日付けを更新する
                    this.MathMakeCalendarYears();
                }

                if (0 < workSavePageIdList.Count)
                {
                    // SaveWorks is only called when at least one page was rewritten.
                    this.SaveWorks(savePath, workSavePageIdList);
                }
            }
        }

        /// <summary>
        /// ページ分割用のワーク作成
        /// </summary>
        /// <param name="cpxFilePath">.cpxファイルのパス</param>
        /// <param name="resultFolderPath">Thumb形成用フォルダを格納しているフォルダのパス</param>
        /// <param name="workPageIdList">ページに対応したワークIDリスト</param>
        /// <returns>VAResultCode</returns>
        public override uint CreateNewPageWork(string cpxFilePath, string resultFolderPath, out IList<string> workPageIdList)
        {
            workPageIdList = null;
            uint result = VAResultCode.Success(VAResultCode.Module.FormEdit, VAResultCode.Result.Success);

            try
            {
                // Builds the design XML list for the pages described in the .cpx file.
                IList<string> pageDesignXmlList = TemplateUtility.CreateDesignXmlList(cpxFilePath);

                // Only the first design is kept. CreateCalendarDesignXml repeats it once per page
                // for the theme's sub category, for example twelve copies for one month per page.
                pageDesignXmlList = CreateCalendarDesignXml(pageDesignXmlList[0], resultFolderPath);

                // An unknown sub category gives an empty list, which is reported as a file
                // failure.
                if (pageDesignXmlList != null && 0 < pageDesignXmlList.Count)
                {
                    // Maps the page design XMLs to work IDs in the result folder; the returned
                    // code becomes this method's result.
                    result = this.GetExistPageIdList(resultFolderPath, pageDesignXmlList, out workPageIdList);
                }
                else
                {
                    result = VAResultCode.Error(VAResultCode.Module.FormEdit, VAResultCode.Result.FailedFile);
                }
            }
            catch (ArgumentException)
            {
                result = VAResultCode.Error(VAResultCode.Module.FormEdit, VAResultCode.Result.FailedFile);
            }

            return result;
        }

        /// <summary>
        /// 指定したページごとのdesign.cpxファイルから、アプリが利用するワーク情報のxmlファイルを作成する。
        /// </summary>
        /// <param name="cpxFilePath">.cpxファイルのパス</param>
        /// <param name="resultFolderPath">Thumb形成用フォルダを格納しているフォルダのパス</param>
        /// <param name="imagePathList">画像データのパスのリスト</param>
        /// <param name="category">カテゴリ</param>
        /// <param name="situation">作成状況</param>
        /// <param name="flowType">カレンダー生成ルート種別FLOW.TYPE</param>
        /// <param name="workPageIdList">ページに対応したワークIDリスト（個別ページを作成した場合は、返却先のパラメータに上書きする）</param>
        /// <returns>VAResultCode</returns>
        public override uint CreateNewPageWork(
            string cpxFilePath,
            string resultFolderPath,
            IList<string> imagePathList,
            Category category,
            Situation situation,
            FlowType flowType,
            out IList<string> workPageIdList)
        {
            workPageIdList = null;
            uint result = VAResultCode.Success(VAResultCode.Module.FormEdit, VAResultCode.Result.Success);

            try
            {
                // Same flow as the shorter overload, except that category, situation and flow type
                // are passed on to the template parser.
                IList<string> pageDesignXmlList = TemplateUtility.CreateDesignXmlList(cpxFilePath, category, situation, flowType);

                pageDesignXmlList = CreateCalendarDesignXml(pageDesignXmlList[0], resultFolderPath);

                if (pageDesignXmlList != null && 0 < pageDesignXmlList.Count)
                {
                    // Lays out the given images across all calendar pages first; the work IDs are
                    // then looked up from the files that the layout step wrote, not from the
                    // design XML list.
                    IList<string> workFilePathList = this.ExecuteAutoLayoutForMultiplePage(pageDesignXmlList, resultFolderPath, imagePathList, category, situation, flowType);

                    result = this.GetExistPageIdList(resultFolderPath, workFilePathList, out workPageIdList);
                }
                else
                {
                    result = VAResultCode.Error(VAResultCode.Module.FormEdit, VAResultCode.Result.FailedFile);
                }
            }
            catch (ArgumentException)
            {
                result = VAResultCode.Error(VAResultCode.Module.FormEdit, VAResultCode.Result.FailedFile);
            }

            return result;
        }

        /// <summary>
        /// フォントファミリ指定なしの場合はデフォルトフォントを設定する
        /// </summary>
        /// <param name="calendarPrintSettingData">output：カレンダー印刷設定内容</param>
        /// <returns>true:データの保持成功、false:データの保持失敗 もしくは できるものがなかった</returns>
        public bool CreateDefaultFontFamily(ref CalendarPrintSettingData calendarPrintSettingData)
        {
            // Fills only the font names that are blank, using one system default font, and leaves
            // names that are already set unchanged.
            string fontFamilyStr = string.Empty;
            bool result = false;

            // A null argument returns false without changing anything; otherwise the argument's
            // value is not read, only replaced at the end.
            if (calendarPrintSettingData == null)
            {
                return result;
            }

            // The default is looked up once and reused for all four fonts, because the lookup
            // walks the system font list.
            string defaultFontFamily = GetDefaultFontFamily();

            // Reads and writes the stored ManagedData object, not the parameter; the parameter
            // only receives that object at the end.
            if (string.IsNullOrEmpty(this.ManagedData.YearFontFamily))
            {
                fontFamilyStr = defaultFontFamily;
                this.ManagedData.YearFontFamily = fontFamilyStr;
            }

            if (string.IsNullOrEmpty(this.ManagedData.MonthFontFamily))
            {
                fontFamilyStr = defaultFontFamily;
                this.ManagedData.MonthFontFamily = fontFamilyStr;
            }

            if (string.IsNullOrEmpty(this.ManagedData.DayFontFamily))
            {
                fontFamilyStr = defaultFontFamily;
                this.ManagedData.DayFontFamily = fontFamilyStr;
            }

            if (string.IsNullOrEmpty(this.ManagedData.DateFontFamily))
            {
                fontFamilyStr = defaultFontFamily;
                this.ManagedData.DateFontFamily = fontFamilyStr;
            }

            if (this.ManagedData == null)
            {
                return result;
            }

            result = true;
            // The caller's reference now points at the same object as ManagedData, so later
            // changes to either are seen by both.
            calendarPrintSettingData = this.ManagedData;

            return result;
        }

        /// <summary>
        /// ワーク用の初期化データ作成
        /// </summary>
        /// <param name="calendarPrintSettingData">output：カレンダー印刷設定内容</param>
        /// <returns>アプリ設定するデータ</returns>
        public bool CreateCalendarDetailSettingFileData(ref CalendarPrintSettingData calendarPrintSettingData)
        {
            bool result = false;
            Color color;
            bool parseResult = false;
            string fontFamilyStr = string.Empty;

            if (calendarPrintSettingData == null)
            {
                return result;
            }

            // Replaces ManagedData with a new object. Only the file path, year, month and period
            // are copied from the argument; every other field is rebuilt from the template
            // defaults held in cpxElement, so cpxElement must already have been filled by an
            // earlier page update.
            this.ManagedData = new CalendarPrintSettingData();
            this.ManagedData.FilePath = calendarPrintSettingData.FilePath;

            // 年月
            this.ManagedData.MakeYear = calendarPrintSettingData.MakeYear;
            this.ManagedData.MakeMonth = calendarPrintSettingData.MakeMonth;
            this.ManagedData.MakePeriod = calendarPrintSettingData.MakePeriod;

            // 週と日の表記形態
            int opening;
            // The opening week is Monday only when the template default string equals the Monday
            // enum name; any other value, including an empty one, selects Sunday.
            if (this.cpxElement.AppParamInfo.DefaultOpeningWeek == OpeningWeek.Monday.ToString())
            {
                opening = 1;
            }
            else
            {
                opening = 0;
            }

            this.ManagedData.OpeningWeek = (OpeningWeek)opening;

            // 曜日のデフォルト値
            int dayForm = 0;

            // Weekday labels default to form 0 under a ja-JP UI culture and to form 1 under any
            // other culture.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name != "ja-JP")
            {
                dayForm = 1;
            }
            else
            {
                dayForm = 0;
            }

            this.ManagedData.DayIndicationForm = (DayIndicationForm)dayForm;

            // ワークファイルの情報をセット
            // フォントファミリ
            string defaultFontFamily = GetDefaultFontFamily();

            // Each of the four fonts uses the same rule: an empty template default falls back to
            // the system default; otherwise the font-family part is extracted from the style text,
            // and the system default is used when that fails.
            if (string.IsNullOrEmpty(this.cpxElement.AppParamInfo.DefaultYearFont))
            {
                fontFamilyStr = defaultFontFamily;
            }
            else
            {
                // GetDefaultFontFamily(string, out) returns false when no segment holds a
                // font-family pair; the fallback below then replaces the partly stripped text it
                // leaves in fontFamilyStr.
                parseResult = GetDefaultFontFamily(this.cpxElement.AppParamInfo.DefaultYearFont, out fontFamilyStr);
                if (!parseResult)
                {
                    fontFamilyStr = defaultFontFamily;
                }
            }

            this.ManagedData.YearFontFamily = fontFamilyStr;

            // Year and month indication forms are always reset to the enum value 0, whatever the
            // template or the previous settings held.
            int yearForm = 0;

            this.ManagedData.YearIndicationForm = (YearIndicationForm)yearForm;

            if (string.IsNullOrEmpty(this.cpxElement.AppParamInfo.DefaultMonthFont))
            {
                fontFamilyStr = defaultFontFamily;
            }
            else
            {
                fontFamilyStr = string.Empty;
                parseResult = GetDefaultFontFamily(this.cpxElement.AppParamInfo.DefaultMonthFont, out fontFamilyStr);
                if (!parseResult)
                {
                    fontFamilyStr = defaultFontFamily;
                }
            }

            this.ManagedData.MonthFontFamily = fontFamilyStr;

            int monthForm = 0;

            this.ManagedData.MonthIndicationForm = (MonthIndicationForm)monthForm;

            // The template's week font default is stored in DayFontFamily, and its day font
            // default is stored in DateFontFamily.
            if (string.IsNullOrEmpty(this.cpxElement.AppParamInfo.DefaultWeekFont))
            {
                fontFamilyStr = defaultFontFamily;
            }
            else
            {
                fontFamilyStr = string.Empty;
                parseResult = GetDefaultFontFamily(this.cpxElement.AppParamInfo.DefaultWeekFont, out fontFamilyStr);
                if (!parseResult)
                {
                    fontFamilyStr = defaultFontFamily;
                }
            }

            // DayFontFamily holds the weekday heading font; SetAppParamInfo copies it to WeekFont.
            this.ManagedData.DayFontFamily = fontFamilyStr;

            if (string.IsNullOrEmpty(this.cpxElement.AppParamInfo.DefaultDayFont))
            {
                fontFamilyStr = defaultFontFamily;
            }
            else
            {
                fontFamilyStr = string.Empty;
                parseResult = GetDefaultFontFamily(this.cpxElement.AppParamInfo.DefaultDayFont, out fontFamilyStr);
                if (!parseResult)
                {
                    fontFamilyStr = defaultFontFamily;
                }
            }

            this.ManagedData.DateFontFamily = fontFamilyStr;

            // 文字色
            TryParseColor(this.cpxElement.AppParamInfo.DefaultYearColor, out color);
            // TryParseColor gives black for any pair it cannot read, so an unreadable template
            // color becomes a black brush instead of failing.
            this.ManagedData.YearTextColor = new SolidColorBrush(color);

            TryParseColor(this.cpxElement.AppParamInfo.DefaultMonthColor, out color);
            this.ManagedData.MonthTextColor = new SolidColorBrush(color);

            TryParseColor(this.cpxElement.AppParamInfo.DefaultWeekdayColor, out color);
            this.ManagedData.WeekdaysTextColor = new SolidColorBrush(color);

            TryParseColor(this.cpxElement.AppParamInfo.DefaultSaturdayColor, out color);
            this.ManagedData.SaturdayTextColor = new SolidColorBrush(color);

            TryParseColor(this.cpxElement.AppParamInfo.DefaultSundayColor, out color);
            this.ManagedData.SundayTextColor = new SolidColorBrush(color);

            TryParseColor(this.cpxElement.AppParamInfo.DefaultHolidayColor, out color);
            this.ManagedData.HolidayTextColor = new SolidColorBrush(color);

            if (this.ManagedData == null)
            {
                return result;
            }

            result = true;
            // As in CreateDefaultFontFamily, the caller receives the ManagedData instance itself.
            calendarPrintSettingData = this.ManagedData;

            return result;
        }

        /// <summary>
        /// SubCategory確認して、入っても印刷月を更新する。
        /// </summary>
        /// <param name="savePath">保存先のワークパス</param>
        /// <returns>int(1～12)</returns>
        public int GetPeriodMonthOfCalendarPage(string savePath)
        {
            // Returns the number of months per page for the theme's sub category (1, 2, 6 or 12).
            // A missing theme or an unknown sub category returns int.MinValue, which callers must
            // treat as no result.
            int pageCount = int.MinValue;

            ThemeInfo themeInfo = ThemeUtility.GetTargetThemeInfo(savePath);

            if (themeInfo != null)
            {
                // The switch compares the sub category exactly, case included.
                switch (themeInfo.SubCategory)
                {
                    case subCategoryCal1mStr:
                        pageCount = 1;
                        break;
                    case subCategoryCal2mStr:
                        pageCount = 2;
                        break;
                    case subCategoryCal6mStr:
                        pageCount = 6;
                        break;
                    case subCategoryCal12mStr:
                        pageCount = 12;
                        break;
                    default:
                        break;
                }
            }

            return pageCount;
        }

        /// <summary>
        /// 作成するページ数
        /// </summary>
        /// <param name="savePath">保存先のワークパス</param>
        /// <returns>印刷期間分のカレンダーページ数</returns>
        private int GetCalendarMakePage(string savePath)
        {
            // Unknown sub categories count as 12 months per page. Unlike
            // GetPeriodMonthOfCalendarPage, no null check is made on the theme info.
            int pageCount = 12;
            int month;
            ThemeInfo themeInfo = ThemeUtility.GetTargetThemeInfo(savePath);
            switch (themeInfo.SubCategory)
            {
                case subCategoryCal1mStr:
                    month = 1;
                    break;
                case subCategoryCal2mStr:
                    month = 2;
                    break;
                case subCategoryCal6mStr:
                    month = 6;
                    break;
                case subCategoryCal12mStr:
                default:
                    month = 12;
                    break;
            }

            // Integer division truncates. For example, a period of 12 with six months per page
            // gives 2, and a period of 7 with two months per page gives 3. Results outside 1..12,
            // such as a period of 6 with twelve months per page giving 0, are replaced by 12.
            pageCount = cpxElement.AppParamInfo.MakePeriod / month;
            if (12 < pageCount || pageCount < 1)
            {
                pageCount = 12;
            }

            return pageCount;
        }

        /// <summary>
        /// カレンダー情報を解析して、保持するワーク情報に書き込む。
        /// </summary>
        /// <param name="calendarPrintSettingData">カレンダー印刷設定内容</param>
        private void WriteCalendarPageDataInitialize(CalendarPrintSettingData calendarPrintSettingData)
        {
            // A new CpxElement discards any template defaults parsed in an earlier run; they are
            // rebuilt from each page's Param entries during UpdatePageData.
            this.cpxElement = new CpxElement();
            this.ManagedData = calendarPrintSettingData;

            // Must run before any page is updated, because the cell handlers read the opening
            // week, display forms, fonts and colors from cpxElement.AppParamInfo.
            this.SetAppParamInfo();
        }

        /// <summary>
        /// 保持するワーク情報にデータ書き込む。
        /// 更新された情報が格納された PageWorkDataPath に対して、上書き保存を行う。
        /// </summary>
        /// <param name="data">PageData</param>
        /// <param name="xelement">XElement</param>
        /// <returns>bool</returns>
        private bool UpdatePageData(PageData data, out XElement xelement)
        {
            // Rewrites one page's work XML in place, walking its elements in document order, and
            // returns true once the XML was loaded, whether or not any entry was changed.
            bool result = false;
            string key = string.Empty;
            string value = string.Empty;
            XElement styleElement = null;
            int theWeek = 1;
            // Each page starts as a basic month; a basis-month entry with a nonzero offset sets it
            // to false for the rest of the page.
            this.basicMonth = true;
            xelement = null;

            if (this.ManagedData == null || data == null)
            {
                return result;
            }

            // 作業用ファイルパスから XElement を取得
            xelement = this.CombineRenderElementToWork(data.PageWorkDataPath);

            if (xelement == null)
            {
                return result;
            }

            // All descendants are visited in document order. Entries read the calendar type and
            // opening week that Param children set, so a Param placed after an Entry only affects
            // the entries that follow it.
            var elementList = from var in xelement.Descendants() select var;

            foreach (var tempElement in elementList)
            {
                // Param children hold the page-level settings: calendar type, default fonts,
                // default colors and the basis week.
                if (tempElement.Name.LocalName == CpxName.ElementParam)
                {
                    var tempParameters = from var in tempElement.DescendantNodes() select var;
                    foreach (var tempParameter in tempParameters)
                    {
                        styleElement = tempParameter as XElement;
                        // Only children that carry both a key and a value attribute are applied;
                        // others are skipped.
                        if (styleElement.Attribute(CpxName.AttrKey) != null && styleElement.Attribute(CpxName.AttrValue) != null)
                        {
                            this.SetBasicData(styleElement);
                        }
                    }
                }

                if (tempElement.Name.LocalName == CpxName.ElementEntry)
                {
                    var tempParameters = from var in tempElement.DescendantNodes() select var;
                    // Reset for each Entry so that a key and value from the previous entry do not
                    // carry over when this entry has no keyed child.
                    key = string.Empty;
                    value = string.Empty;
                    styleElement = null;

                    foreach (var tempParameter in tempParameters)
                    {
                        styleElement = tempParameter as XElement;
                        if (styleElement.Attribute(CpxName.AttrKey) != null && styleElement.Attribute(CpxName.AttrValue) != null)
                        {
                            // The first keyed child gives the entry type. Its next sibling, when
                            // there is one, may hold the basis-month offset, which sets
                            // makeCalendarYears before the entry is drawn. The loop stops after
                            // the first keyed child either way.
                            key = styleElement.Attribute(CpxName.AttrKey).Value;
                            value = styleElement.Attribute(CpxName.AttrValue).Value;
                            if (styleElement.NextNode == null)
                            {
                                break;
                            }

                            // GetMakeCalendarYears does nothing unless the sibling's key is the
                            // basis-month key with a non-empty value.
                            this.GetMakeCalendarYears(styleElement.NextNode as XElement);
                            break;
                        }
                    }

                    // The row number is read from the entry value text, not from the element's
                    // position in the page.
                    theWeek = GetCalendarCellTheWeek(value);

                    // An entry with neither a key nor a value is ignored by UpdateCalendarData.
                    this.UpdateCalendarData(tempElement, key, value, theWeek);
                }
            }

            // Reached once the page XML is loaded, so the page is saved even when none of its
            // entries matched a known type.
            result = true;
            return result;
        }

        /// <summary>
        /// 何周目
        /// </summary>
        /// <param name="value">valueパラメータ</param>
        /// <returns>何周目</returns>
        private int GetCalendarCellTheWeek(string value)
        {
            // Returns the week row (1 to 6) named in the value. The cell checks are separate ifs,
            // so the highest cell digit found wins; for example, a value containing the cell
            // prefix followed by 3 gives 3. A value that matches nothing keeps 1.
            int theWeek = 1;

            try
            {
                // とりあえず、値でチェック
                if (value.Contains(CpxName.CalEntryTypeCell + '1') ||
                    value.Contains(CpxName.CalEntryTypeDay + '1') ||
                    value.Contains(CpxName.CalEntryTypeYear) ||
                    value.Contains(CpxName.CalEntryTypeMonth) ||
                    value.Contains(CpxName.CalEntryTypewcell))
                {
                    theWeek = 1;
                }

                // Each marker is the cell prefix followed by a digit character, produced by string
                // plus char concatenation.
                if (value.Contains(CpxName.CalEntryTypeCell + '2'))
                {
                    theWeek = 2;
                }

                if (value.Contains(CpxName.CalEntryTypeCell + '3'))
                {
                    theWeek = 3;
                }

                if (value.Contains(CpxName.CalEntryTypeCell + '4'))
                {
                    theWeek = 4;
                }

                if (value.Contains(CpxName.CalEntryTypeCell + '5'))
                {
                    theWeek = 5;
                }

                if (value.Contains(CpxName.CalEntryTypeCell + '6'))
                {
                    theWeek = 6;
                }
            }
            catch (ArgumentNullException)
            {
                // 値がない場合は1週目とする
            }

            return theWeek;
        }

        /// <summary>
        /// 基本設定項目のデータをセットする
        /// </summary>
        /// <param name="element">設定対象データ</param>
        private void SetBasicData(XElement element)
        {
            // Dispatches on the key attribute; keys other than type, font, text color and basis
            // week are ignored.
            if (element.Attribute(CpxName.AttrKey).Value == CpxName.KeyCalType)
            {
                this.GetCalType(element);
            }
            else if (element.Attribute(CpxName.AttrKey).Value == CpxName.KeyCalFont)
            {
                this.SetDefaultFont(element);
            }
            else if (element.Attribute(CpxName.AttrKey).Value == CpxName.KeyCalTextColor)
            {
                this.SetDefaultTextColor(element);
            }
            else if (element.Attribute(CpxName.AttrKey).Value == CpxName.KeyCalMatrixBasisWeek)
            {
                this.SetDefaultBasisWeek(element);
                // The user's opening week is kept when set; the template default only fills an
                // empty value.
                if (string.IsNullOrEmpty(this.cpxElement.AppParamInfo.OpeningWeek))
                {
                    this.cpxElement.AppParamInfo.OpeningWeek = this.cpxElement.AppParamInfo.DefaultOpeningWeek;
                }
            }
        }

        /// <summary>
        /// 基点週のデフォルト設定
        /// </summary>
        /// <param name="selectNodeElement">格納データ</param>
        private void SetDefaultBasisWeek(XElement selectNodeElement)
        {
            // The value is split on colons and only the second part is read: mon selects Monday,
            // and any other value, or a missing second part, selects Sunday.
            string[] values = selectNodeElement.Attribute(CpxName.AttrValue).Value.Split(':');
            if (values == null)
            {
                this.cpxElement.AppParamInfo.DefaultOpeningWeek = OpeningWeek.Sunday.ToString();
            }
            else if (values.Length < 2)
            {
                this.cpxElement.AppParamInfo.DefaultOpeningWeek = OpeningWeek.Sunday.ToString();
            }
            else if (values[1] == "none")
            {
                this.cpxElement.AppParamInfo.DefaultOpeningWeek = OpeningWeek.Sunday.ToString();
            }
            else if (values[1] == "sun")
            {
                this.cpxElement.AppParamInfo.DefaultOpeningWeek = OpeningWeek.Sunday.ToString();
            }
            else if (values[1] == "mon")
            {
                // The comparison is exact and case sensitive, so Mon or MON fall through to
                // Sunday.
                this.cpxElement.AppParamInfo.DefaultOpeningWeek = OpeningWeek.Monday.ToString();
            }
            else
            {
                this.cpxElement.AppParamInfo.DefaultOpeningWeek = OpeningWeek.Sunday.ToString();
            }
        }

        /// <summary>
        /// 文字色のデフォルト設定
        /// </summary>
        /// <param name="selectNodeElement">格納データ</param>
        private void SetDefaultTextColor(XElement selectNodeElement)
        {
            // The value must be a comma list of at least six colors in this order: year, month,
            // weekday, Saturday, Sunday, holiday. A shorter list throws IndexOutOfRangeException,
            // which is not caught here.
            string[] colors = selectNodeElement.Attribute(CpxName.AttrValue).Value.Split(',');
            if (colors != null)
            {
                this.cpxElement.AppParamInfo.DefaultYearColor = colors[0];
                this.cpxElement.AppParamInfo.DefaultMonthColor = colors[1];
                this.cpxElement.AppParamInfo.DefaultWeekdayColor = colors[2];
                this.cpxElement.AppParamInfo.DefaultSaturdayColor = colors[3];
                this.cpxElement.AppParamInfo.DefaultSundayColor = colors[4];
                this.cpxElement.AppParamInfo.DefaultHolidayColor = colors[5];

                // Template colors only fill brushes that are still null, so colors the user
                // already chose in ManagedData are kept.
                if (this.ManagedData.YearTextColor == null)
                {
                    this.ManagedData.YearTextColor = SvgAttributeFormatter.PaintBrushFromString(this.cpxElement.AppParamInfo.DefaultYearColor, null);
                }

                if (this.ManagedData.MonthTextColor == null)
                {
                    this.ManagedData.MonthTextColor = SvgAttributeFormatter.PaintBrushFromString(this.cpxElement.AppParamInfo.DefaultMonthColor, null);
                }

                if (this.ManagedData.WeekdaysTextColor == null)
                {
                    this.ManagedData.WeekdaysTextColor = SvgAttributeFormatter.PaintBrushFromString(this.cpxElement.AppParamInfo.DefaultWeekdayColor, null);
                }

                if (this.ManagedData.SaturdayTextColor == null)
                {
                    this.ManagedData.SaturdayTextColor = SvgAttributeFormatter.PaintBrushFromString(this.cpxElement.AppParamInfo.DefaultSaturdayColor, null);
                }

                if (this.ManagedData.SundayTextColor == null)
                {
                    this.ManagedData.SundayTextColor = SvgAttributeFormatter.PaintBrushFromString(this.cpxElement.AppParamInfo.DefaultSundayColor, null);
                }

                if (this.ManagedData.HolidayTextColor == null)
                {
                    this.ManagedData.HolidayTextColor = SvgAttributeFormatter.PaintBrushFromString(this.cpxElement.AppParamInfo.DefaultHolidayColor, null);
                }
            }
        }

        /// <summary>
        /// font-family{'Segoe UI'; MS UI Gothic; Microsoft Sans Serif; Tahoma; Verdana}を解析して、フォント名を取得する。
        /// </summary>
        /// <param name="fontInfo">font-family{'Segoe UI'; MS UI Gothic; Microsoft Sans Serif; Tahoma; Verdana}を解析する。</param>
        /// <param name="fontFamily">取得したフォント名</param>
        /// <returns>作成に成功したかどうか</returns>
        private static bool GetDefaultFontFamily(string fontInfo, out string fontFamily)
        {
            // Extracts a font name from style text such as {a:b;c:d}. Braces are removed and the
            // text is split on semicolons; the first segment whose first 11 characters equal
            // CpxName.AttrFontFamily and that splits on a colon into exactly two parts gives the
            // name.
            bool result = false;
            fontFamily = string.Empty;
            // On failure fontFamily is left holding this brace-stripped text and false is
            // returned, so callers must check the result before using the name.
            fontFamily = fontInfo.Replace("{", string.Empty);
            fontFamily = fontFamily.Replace("}", string.Empty);
            string[] formatFonts = fontFamily.Split(';');

            for (int index = 0; index < formatFonts.Length; index++)
            {
                try
                {
                    // Segments shorter than 11 characters make Substring throw
                    // ArgumentOutOfRangeException, which the empty catch turns into a skipped
                    // segment. Segments are not trimmed, so a space after a semicolon prevents a
                    // match.
                    if (!string.IsNullOrEmpty(formatFonts[index]) && CpxName.AttrFontFamily == formatFonts[index].Substring(0, 11))
                    {
                        // A font name containing a colon splits into more than two parts and is
                        // rejected.
                        string[] tempFamily = formatFonts[index].Split(':');

                        if (tempFamily.Length == 2)
                        {
                            // Apostrophes are removed from the name; for example, 'Sample Font'
                            // becomes Sample Font. Spaces inside the name are kept.
                            fontFamily = tempFamily[1].Replace("'", string.Empty);
                            result = true;
                            break;
                        }
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// フォントファミリーのデフォルト設定
        /// </summary>
        /// <param name="selectNodeElement">格納データ</param>
        private void SetDefaultFont(XElement selectNodeElement)
        {
            // 1.年 2.月 3.見出し 4.日付
            string[] defaultValue = selectNodeElement.Attribute(CpxName.AttrValue).Value.Split(',');
            // The value must hold four comma-separated style strings for year, month, week heading
            // and day; fewer than four throws IndexOutOfRangeException, which is not caught here.
            if (defaultValue != null)
            {
                // 文字の出力形式
                this.cpxElement.AppParamInfo.DefaultYearFont = defaultValue[0];
                this.cpxElement.AppParamInfo.DefaultMonthFont = defaultValue[1];
                this.cpxElement.AppParamInfo.DefaultWeekFont = defaultValue[2];
                this.cpxElement.AppParamInfo.DefaultDayFont = defaultValue[3];

                // One dictionary variable is reused; each branch replaces it with a fresh parse of
                // its own style string.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // A blank font first gets the system default, which is then replaced by the
                // template's font-family entry when the style string has one. Fonts the user
                // already set are left as they are.
                if (string.IsNullOrEmpty(this.ManagedData.YearFontFamily))
                {
                    this.ManagedData.YearFontFamily = GetDefaultFontFamily();

                    if (!string.IsNullOrEmpty(this.cpxElement.AppParamInfo.DefaultYearFont))
                    {
                        // Unlike GetDefaultFontFamily(string, out), this parser's value is used as
                        // returned, without removing apostrophes.
                        dict = SvgAttributeFormatter.StyleListFromString(this.cpxElement.AppParamInfo.DefaultYearFont);

                        if (dict.ContainsKey(CpxName.AttrFontFamily))
                        {
                            this.ManagedData.YearFontFamily = dict[CpxName.AttrFontFamily];
                        }
                    }
                }

                if (string.IsNullOrEmpty(this.ManagedData.MonthFontFamily))
                {
                    this.ManagedData.MonthFontFamily = GetDefaultFontFamily();

                    if (!string.IsNullOrEmpty(this.cpxElement.AppParamInfo.DefaultMonthFont))
                    {
                        dict = SvgAttributeFormatter.StyleListFromString(this.cpxElement.AppParamInfo.DefaultMonthFont);

                        if (dict.ContainsKey(CpxName.AttrFontFamily))
                        {
                            this.ManagedData.MonthFontFamily = dict[CpxName.AttrFontFamily];
                        }
                    }
                }

                if (string.IsNullOrEmpty(this.ManagedData.DayFontFamily))
                {
                    this.ManagedData.DayFontFamily = GetDefaultFontFamily();

                    if (!string.IsNullOrEmpty(this.cpxElement.AppParamInfo.DefaultWeekFont))
                    {
                        dict = SvgAttributeFormatter.StyleListFromString(this.cpxElement.AppParamInfo.DefaultWeekFont);

                        if (dict.ContainsKey(CpxName.AttrFontFamily))
                        {
                            this.ManagedData.DayFontFamily = dict[CpxName.AttrFontFamily];
                        }
                    }
                }

                if (string.IsNullOrEmpty(this.ManagedData.DateFontFamily))
                {
                    this.ManagedData.DateFontFamily = GetDefaultFontFamily();

                    if (!string.IsNullOrEmpty(this.cpxElement.AppParamInfo.DefaultDayFont))
                    {
                        dict = SvgAttributeFormatter.StyleListFromString(this.cpxElement.AppParamInfo.DefaultDayFont);

                        if (dict.ContainsKey(CpxName.AttrFontFamily))
                        {
                            this.ManagedData.DateFontFamily = dict[CpxName.AttrFontFamily];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 文字列からColor型を取得
        /// </summary>
        /// <param name="str">文字列</param>
        /// <param name="color">解析する文字色</param>
        private static void TryParseColor(string str, out Color color)
        {
            // Reads #RRGGBB-style text: the character at index 0 is skipped and three two-digit
            // hex pairs follow. For example, #1A2B3C gives red 26, green 43 and blue 60. A null
            // string or one shorter than 7 characters makes Substring throw, which is not caught.
            bool result = true;

            // Characters after index 6 are ignored, so an alpha pair at the end has no effect and
            // the color is always opaque.
            string[] rgbList = new string[3] { str.Substring(1, 2), str.Substring(3, 2), str.Substring(5, 2) };

            byte num1 = 0;
            byte num2 = 0;
            byte num3 = 0;

            // Upper-case FF is set directly; lower-case ff reaches TryParse, which reads hex
            // case-insensitively and also gives 255.
            if (rgbList[0] == "FF")
            {
                num1 = 255;
            }
            else
            {
                result = byte.TryParse(rgbList[0], NumberStyles.AllowHexSpecifier, null, out num1);
            }

            if (result == true)
            {
                if (rgbList[1] == "FF")
                {
                    num2 = 255;
                }
                else
                {
                    result = byte.TryParse(rgbList[1], NumberStyles.AllowHexSpecifier, null, out num2);
                }
            }

            if (result == true)
            {
                if (rgbList[2] == "FF")
                {
                    num3 = 255;
                }
                else
                {
                    result = byte.TryParse(rgbList[2], NumberStyles.AllowHexSpecifier, null, out num3);
                }
            }

            // All three pairs must parse; a failure in one pair stops the later parses and makes
            // the whole color black.
            if (result == true)
            {
                color = Color.FromRgb(num1, num2, num3);
            }
            else
            {
                // Black is the fallback for any unreadable pair.
                color = Color.FromRgb(0, 0, 0);
            }
        }

        /// <summary>
        /// 実際に作成するカレンダーの年月を取得
        /// </summary>
        /// <param name="element">計算の基準になる年月を取得し、カレンダーの年月を算出</param>
        private void GetMakeCalendarYears(XElement element)
        {
            // Sets makeCalendarYears from the current MakeYear/MakeMonth plus the month offset
            // stored in a basis-month entry, and updates basicMonth when the offset has a leading
            // zero.
            string key = string.Empty;
            string value = string.Empty;

            if (element.Attribute(CpxName.AttrKey) == null || element.Attribute(CpxName.AttrValue) == null)
            {
                return;
            }

            key = element.Attribute(CpxName.AttrKey).Value;
            value = element.Attribute(CpxName.AttrValue).Value;

            // Only the basis-month key with a non-empty value acts; other keys leave the month
            // unchanged.
            if (key == CpxName.KeyCalBasisMonth && !string.IsNullOrEmpty(value))
            {
                int year = System.Convert.ToInt32(this.cpxElement.AppParamInfo.MakeYear, CultureInfo.InvariantCulture);
                int month = System.Convert.ToInt32(this.cpxElement.AppParamInfo.MakeMonth, CultureInfo.InvariantCulture);
                int addMonth = 0;
                // With a leading zero, the rest of the value is the offset. For example, 00 gives
                // offset 0 and sets basicMonth true, and 03 gives offset 3 and sets basicMonth
                // false.
                if (value.Substring(0, 1) == "0")
                {
                    if (System.Convert.ToInt32(value.Substring(1, value.Length - 1), CultureInfo.InvariantCulture) == 0)
                    {
                        this.basicMonth = true;
                    }
                    else
                    {
                        this.basicMonth = false;
                    }

                    addMonth = System.Convert.ToInt32(value.Substring(1, value.Length - 1), CultureInfo.InvariantCulture);
                }
                else
                {
                    // Without a leading zero, all but the last two characters are parsed as the
                    // offset, and basicMonth keeps its current value. A value shorter than two
                    // characters throws, and one that is not numeric throws FormatException.
                    addMonth = System.Convert.ToInt32(value.Substring(0, value.Length - 2), CultureInfo.InvariantCulture);
                }

                // Always starts from day 1. For example, MakeMonth 11 plus offset 3 rolls over to
                // month 2 of the following year.
                this.makeCalendarYears = new DateTime(year, month, 1);
                this.makeCalendarYears = this.makeCalendarYears.AddMonths(addMonth);
            }
        }

        /// <summary>
        /// 翌月の初めに印刷するため、基準月を１月進める
        /// </summary>
        private void MathMakeCalendarYears()
        {
            // Rebuilds makeCalendarYears from MakeYear/MakeMonth, which may differ from the month
            // the cell handlers left in the field, and then adds the months counted during the
            // page.
            int year = System.Convert.ToInt32(this.cpxElement.AppParamInfo.MakeYear, CultureInfo.InvariantCulture);
            int month = System.Convert.ToInt32(this.cpxElement.AppParamInfo.MakeMonth, CultureInfo.InvariantCulture);

            this.makeCalendarYears = new DateTime(year, month, 1);

            // For example, month 12 with an advance of 1 becomes month 1 of the next year; an
            // advance of 0 leaves the next page on the same month.
            this.makeCalendarYears = this.makeCalendarYears.AddMonths(this.addMathMonth);

            this.addMathMonth = 0;
            // Writing the result back is what makes the next page start on the new month, because
            // GetMakeCalendarYears reads these strings.
            this.cpxElement.AppParamInfo.MakeYear = this.makeCalendarYears.Year.ToString(CultureInfo.InvariantCulture);
            this.cpxElement.AppParamInfo.MakeMonth = this.makeCalendarYears.Month.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// カレンダーの各項目の情報を更新
        /// </summary>
        /// <param name="drawingElement">element</param>
        /// <param name="key">ワーク情報に記載されているKey</param>
        /// <param name="value">ワーク情報に記載されているValue</param>
        /// <param name="theWeek">theWeek</param>
        private void UpdateCalendarData(XElement drawingElement, string key, string value, int theWeek)
        {
            XElement parentElement = null;

            if (string.IsNullOrEmpty(key) && string.IsNullOrEmpty(value))
            {
                return;
            }

            // Year title: the entry's last child is restyled with the year text, removed, and the
            // new element is appended, so it takes the same last position.
            if (key == CpxName.KeyCalEntryType && value == CpxName.CalEntryTypeYear)
            {
                parentElement = drawingElement.LastNode as XElement;

                string yearStr = string.Empty;

                if (this.cpxElement == null)
                {
                    this.cpxElement = new CpxElement();
                }

                // The comparison strings match enum names, because SetAppParamInfo stores
                // YearIndicationForm through ToString.
                if (this.cpxElement.AppParamInfo.YearIndicationForm == "JapaneseCalendar")
                {
                    string era = string.Empty;

                    JapaneseCalendar japaneseCalendar = new JapaneseCalendar();
                    // .NET's JapaneseCalendar numbers eras from 1 (Meiji) to 5 (Reiwa), and
                    // GetYear returns the year within that era. Dates before the first supported
                    // era make these calls throw ArgumentOutOfRangeException.
                    int nENoS = japaneseCalendar.GetEra(this.makeCalendarYears);
                    int nEraCo = japaneseCalendar.GetYear(this.makeCalendarYears);
                    switch (nENoS)
                    {
                        case 1:
                            era = "明治";
                            break;
                        case 2:
                            era = "大正";
                            break;
                        case 3:
                            era = "昭和";
                            break;
                        case 4:
                            era = Properties.Resources.PrintSettingYearEraHeisei;
                            break;
                        case 5:
                            era = "令和";
                            break;
                    }

                    // An era number outside 1 to 5 leaves the era text empty, so only the
                    // formatted year number is shown.
                    yearStr = era + string.Format(Properties.Resources.PrintSettingYear, nEraCo);
                }
                else if (this.cpxElement.AppParamInfo.YearIndicationForm == "Japanese")
                {
                    yearStr = string.Format(Properties.Resources.PrintSettingYear, this.makeCalendarYears.Year);
                }
                else
                {
                    yearStr = this.makeCalendarYears.Year.ToString(CultureInfo.InvariantCulture);
                }

                // AnalyzeYearStyleElement returns the element to insert; it replaces the old last
                // child below.
                parentElement = this.cpxElement.AnalyzeYearStyleElement(parentElement, yearStr);

                // 古いデータを削除する
                drawingElement.LastNode.Remove();

                // 新しいデータを書いて加える
                drawingElement.Add(parentElement);
            }
            else if (key == CpxName.KeyCalEntryType && value == CpxName.CalEntryTypeMonth)
            {
                // Month title: handled like the year title, with the text chosen by
                // MonthIndicationForm.
                parentElement = drawingElement.LastNode as XElement;

                string monthStr = string.Empty;

                if (this.cpxElement == null)
                {
                    this.cpxElement = new CpxElement();
                }

                // Japanese and English use DataManager conversions; any other form shows the month
                // number without padding.
                if (this.cpxElement.AppParamInfo.MonthIndicationForm == "Japanese")
                {
                    monthStr = DataManager.ConvertMonth(this.makeCalendarYears);
                }
                else if (this.cpxElement.AppParamInfo.MonthIndicationForm == "English")
                {
                    monthStr = DataManager.ConvertEnglishMonth(this.makeCalendarYears);
                }
                else
                {
                    monthStr = this.makeCalendarYears.Month.ToString(CultureInfo.InvariantCulture);
                }

                parentElement = this.cpxElement.AnalyzeMonthStyleElement(parentElement, monthStr);

                // 古いデータを削除する
                drawingElement.LastNode.Remove();

                // 新しいデータを書いて加える
                drawingElement.Add(parentElement);

                // Each month title drawn while basicMonth is true adds one month to the advance
                // that MathMakeCalendarYears applies after the page.
                if (this.basicMonth)
                {
                    this.addMathMonth += 1;
                }
            }
            else if (this.cpxElement.AppParamInfo.CalType == CpxName.CalTypeStandard)
            {
                // Entries other than year and month titles go to the handler for the page's
                // calendar type; with any other type they are left unchanged.
                this.UpdateStandarCalendar(drawingElement, key, value);
            }
            else if (this.cpxElement.AppParamInfo.CalType == CpxName.CalTypeMatrix)
            {
                this.UpdateMatrixCalendar(drawingElement, theWeek, key, value);
            }
        }

        /// <summary>
        /// 六週間のカレンダーの日付けのデータ更新
        /// </summary>
        /// <param name="drawingElement">アプリ作業用ファイルの要素リスト</param>
        /// <param name="theWeek">何週目の情報か</param>
        /// <param name="key">ワーク情報に記載されているKey</param>
        /// <param name="value">ワーク情報に記載されているValue</param>
        private void UpdateMatrixCalendar(XElement drawingElement, int theWeek, string key, string value)
        {
            // Updates one matrix entry: a weekday heading, a single day cell, or a combined cell
            // that may show two dates.
            XElement returnElement = null;
            var tempParameters = from var in drawingElement.DescendantNodes() select var;

            // The first FSText descendant serves as the text template. When none is found, the
            // variable keeps the last descendant cast to XElement, which may be null.
            XElement parDayElement = null;
            XElement styleElement = null;
            foreach (var tempParame in tempParameters)
            {
                parDayElement = tempParame as XElement;
                if (parDayElement != null && parDayElement.Name.LocalName == CpxName.ElementFSText)
                {
                    break;
                }
            }

            // オブジェクトに渡した方が良い
            if (key == CpxName.KeyCalEntryType && value.Substring(0, 5) == CpxName.CalEntryTypewcell)
            {
                // The heading text is rebuilt from the template, and the entry's last child is
                // replaced by a new FCell that wraps it.
                returnElement = this.SetMatrixCalendarWeekData(value, parDayElement);

                // 古いデータを削除する
                drawingElement.LastNode.Remove();

                // 新しいデータを書いて加える
                drawingElement.Add(new XElement(CpxName.ElementFCell, returnElement));
            }
            else if (key == CpxName.KeyCalEntryType && value.Substring(0, 4) == CpxName.CalEntryTypeCell && value.Length == 6)
            {
                // A plain day cell has a value exactly 6 characters long; the column digit and the
                // row give the day, which may fall outside the month and is then handled as a
                // previous- or next-month cell.
                int day = this.GetMatrixCalendarDay(value, theWeek);

                this.SetMatrixCalendarDayData(value, parDayElement, theWeek, day, out styleElement);

                // 古いデータを削除する
                drawingElement.LastNode.Remove();

                // 新しいデータを書いて加える
                drawingElement.Add(new XElement(CpxName.ElementFCell, styleElement));
            }
            else if (key == CpxName.KeyCalEntryType && value.Substring(6, 2) == CpxName.CalEntryTypemcell)
            {
                // 表示・非表示のデータをチェックして、いるかどうか確認
                int day = this.GetMatrixCalendarDay(value, theWeek);

                // Combined cells sit in the last rows. When a date one week later still fits in
                // the month, the cell shows both. For example, in a 31-day month, day 24 gives 31
                // (not over 31), so matrix mode stacks 24 and 31; day 26 gives 33, so a single
                // date is shown.
                if (this.DaysInMonth < day + 7)
                {
                    // 行数を削除する
                    if (this.DaysInMonth < day)
                    {
                        // A day past the month end wraps into the next month; for example, day 33
                        // in a 31-day month becomes 2.
                        day = day - this.DaysInMonth;
                    }

                    this.DisplayHideData(drawingElement, value, day, false);
                }
                else
                {
                    this.DisplayHideData(drawingElement, value, day, true);
                }
            }
        }

        /// <summary>
        /// 六週間のカレンダーの日の日付け取得する
        /// </summary>
        /// <param name="value">valueパラメータ</param>
        /// <param name="theWeek">何週目か</param>
        /// <returns>date</returns>
        private int GetMatrixCalendarDay(string value, int theWeek)
        {
            // Returns the day number for a cell from its column digit (index 5 of the value, 1 to
            // 7) and its row. It reads makeCalendarYears, which each processed cell overwrites
            // with its own date, so the result depends on the cells already handled.
            int day = 0;

            // 月毎のデータを取得する
            DateTime nowTime = new DateTime(this.makeCalendarYears.Year, this.makeCalendarYears.Month, 1);

            // 一日目の曜日
            DayOfWeek firstDayWeek = nowTime.DayOfWeek;

            // 先月の情報
            DateTime afterMonth = nowTime.AddMonths(-1);
            // Days in the month before makeCalendarYears, used to fill first-row columns that come
            // before the 1st.
            int afterMonthDate = DateTime.DaysInMonth(afterMonth.Year, afterMonth.Month);

            // 元データ
            int dayValue = System.Convert.ToInt32(value.Substring(5, 1), CultureInfo.InvariantCulture);

            // 日カレンダーの曜日の情報
            int firstDateDayWeek;
            // Column (1 to 7) of the 1st of the month under the current opening week.
            this.GetMatrixCalendarDateWeek(firstDayWeek, out firstDateDayWeek);

            // ここから日付けを取る
            if (theWeek == 1)
            {
                // Row 1 before the 1st: a basic month shows the last days of the previous month,
                // other months get 0. For example, when the 1st falls in column 4 and the previous
                // month has 30 days, columns 1 to 3 give 28, 29 and 30.
                if (dayValue < firstDateDayWeek)
                {
                    // 基点月の場合
                    if (!this.basicMonth)
                    {
                        day = 0;
                    }
                    else
                    {
                        // Worked value: 30 - 4 + 2 + 1 = 29 for column 2.
                        day = afterMonthDate - firstDateDayWeek + dayValue + 1;
                    }
                }
                else if (dayValue == firstDateDayWeek)
                {
                    day = 1;
                }
                else
                {
                    // Row 1 after the 1st counts on from it; for example, column 6 with the 1st in
                    // column 4 gives 3.
                    day = dayValue - firstDateDayWeek + 1;
                }
            }
            else
            {
                // Later rows add seven days per row. For example, row 3, column 2, with the 1st in
                // column 4 gives 2 - 4 + 1 + 14 = 13. Rows 5 and 6 can exceed the month length,
                // such as 32, which the callers treat as next-month days.
                int addWeek = (theWeek - 1) * 7;

                if (dayValue == firstDateDayWeek)
                {
                    day = 1 + addWeek;
                }
                else if (theWeek == 5)
                {
                    day = dayValue - firstDateDayWeek + 1 + addWeek;
                }
                else
                {
                    day = dayValue - firstDateDayWeek + 1 + addWeek;
                }
            }

            return day;
        }

        /// <summary>
        /// カレンダーの週のデータを実際のデータに変換する。
        /// </summary>
        /// <param name="week">曜日名</param>
        /// <param name="day">週データ(数値)</param>
        private void GetMatrixCalendarDateWeek(DayOfWeek week, out int day)
        {
            // Maps a weekday to its column: with Sunday first, Sunday is 1 and Saturday 7;
            // otherwise Monday is 1 and Sunday 7. Any opening week other than the Sunday name uses
            // the Monday order.
            day = 0;
            if (this.cpxElement.AppParamInfo.OpeningWeek == OpeningWeek.Sunday.ToString())
            {
                if (week.CompareTo(DayOfWeek.Sunday) == 0)
                {
                    day = 1;
                }
                else if (week.CompareTo(DayOfWeek.Monday) == 0)
                {
                    day = 2;
                }
                else if (week.CompareTo(DayOfWeek.Tuesday) == 0)
                {
                    day = 3;
                }
                else if (week.CompareTo(DayOfWeek.Wednesday) == 0)
                {
                    day = 4;
                }
                else if (week.CompareTo(DayOfWeek.Thursday) == 0)
                {
                    day = 5;
                }
                else if (week.CompareTo(DayOfWeek.Friday) == 0)
                {
                    day = 6;
                }
                else if (week.CompareTo(DayOfWeek.Saturday) == 0)
                {
                    day = 7;
                }
            }
            else
            {
                // For example, with Monday first, a month starting on Wednesday gives column 3.
                if (week.CompareTo(DayOfWeek.Monday) == 0)
                {
                    day = 1;
                }
                else if (week.CompareTo(DayOfWeek.Tuesday) == 0)
                {
                    day = 2;
                }
                else if (week.CompareTo(DayOfWeek.Wednesday) == 0)
                {
                    day = 3;
                }
                else if (week.CompareTo(DayOfWeek.Thursday) == 0)
                {
                    day = 4;
                }
                else if (week.CompareTo(DayOfWeek.Friday) == 0)
                {
                    day = 5;
                }
                else if (week.CompareTo(DayOfWeek.Saturday) == 0)
                {
                    day = 6;
                }
                else if (week.CompareTo(DayOfWeek.Sunday) == 0)
                {
                    day = 7;
                }
            }
        }

        /// <summary>
        /// 表示・非表示のデータをチェックして、いるかどうか確認した上でデータを書き変える。
        /// </summary>
        /// <param name="element">表示・非表示の項目</param>
        /// <param name="value">valueパラメータ</param>
        /// <param name="day">day</param>
        /// <param name="matrix">予備のパラメータ</param>
        private void DisplayHideData(XElement element, string value, int day, bool matrix)
        {
            // Shows or hides the FCell children of a combined cell. The first FCell found and all
            // later ones are treated in opposite ways, according to matrix.
            bool isFirst = false;

            var statios = from var in element.DescendantNodes() select var;

            XElement tempParame = null;
            XElement styleElement = null;
            XElement parDayElement = null;
            foreach (var station in statios)
            {
                styleElement = station as XElement;
                // Nested FCells are also visited, because DescendantNodes walks the whole subtree.
                if (styleElement != null && styleElement.Name.LocalName == CpxName.ElementFCell)
                {
                    // 先頭のデータより下はすべて非表示
                    if (!isFirst)
                    {
                        // First FCell: in matrix mode it is hidden, unless a display attribute is
                        // already present; otherwise it is shown and its text is rewritten with
                        // the single date.
                        if (matrix)
                        {
                            if (styleElement.Attribute(CpxName.AttrDisplay) == null)
                            {
                                styleElement.Add(new XAttribute(CpxName.AttrDisplay, CpxName.ValueHide));
                            }
                        }
                        else
                        {
                            // 属性を取り除く
                            if (styleElement.Attribute(CpxName.AttrDisplay) != null)
                            {
                                styleElement.Attribute(CpxName.AttrDisplay).Remove();
                            }

                            // The first FSText inside the cell is the text template; if none is
                            // found, the last descendant cast to XElement is used.
                            var tempParameters = from var in styleElement.DescendantNodes() select var;
                            foreach (var tempParame1 in tempParameters)
                            {
                                parDayElement = tempParame1 as XElement;
                                if (parDayElement != null && parDayElement.Name.LocalName == CpxName.ElementFSText)
                                {
                                    break;
                                }
                            }

                            // 中身を書き直す
                            this.SetMatrixCalendarDayData(value, parDayElement, 5, day, out tempParame);
                            // Row 5 is passed so that a day above 7 is treated as the current
                            // month and a wrapped day of 7 or less as the next month. The cell's
                            // first child is removed and the rewritten text is appended at the
                            // end.
                            styleElement.FirstNode.Remove();
                            styleElement.Add(tempParame);
                        }
                    }
                    else
                    {
                        // Later FCells: in matrix mode they are shown and filled with two dates;
                        // otherwise they are hidden.
                        if (matrix)
                        {
                            if (styleElement.Attribute(CpxName.AttrDisplay) != null)
                            {
                                styleElement.Attribute(CpxName.AttrDisplay).Remove();
                            }

                            this.SetMatrixCalendarMatrixData(value, styleElement, day);

                            tempParame = styleElement;
                        }
                        else
                        {
                            if (styleElement.Attribute(CpxName.AttrDisplay) == null)
                            {
                                styleElement.Add(new XAttribute(CpxName.AttrDisplay, CpxName.ValueHide));
                            }
                        }
                    }

                    isFirst = true;
                }
            }
        }

        /// <summary>
        /// 六週間のカレンダーの日の日付けマトリクスしたデータを更新
        /// </summary>
        /// <param name="value">valueパラメータ</param>
        /// <param name="styleElement">スタイルのエレメント</param>
        /// <param name="day">日</param>
        private void SetMatrixCalendarMatrixData(string value, XElement styleElement, int day)
        {
            // Fills a combined cell with two dates one week apart. It expects at least two child
            // elements for the texts, followed by a separator figure.
            XElement dayXElement = styleElement.FirstNode as XElement;
            XElement secondDayXElement = dayXElement.NextNode as XElement;

            XElement returnData = dayXElement;
            XElement sourceData = null;
            XElement sourceObj = null;

            DateTime dateTime;
            string strings = string.Empty;

            // Pass 0 draws the given day with the first text element, and pass 1 draws the day
            // seven later with the second.
            for (int index = 0; index < 2; index++)
            {
                // Days below 8 are taken from the month after makeCalendarYears; later days are in
                // its own month.
                if (day < 8)
                {
                    int year = 0;
                    int month = 0;
                    year = this.makeCalendarYears.AddMonths(1).Year;
                    month = this.makeCalendarYears.AddMonths(1).Month;
                    dateTime = new DateTime(year, month, day);
                }
                else
                {
                    dateTime = new DateTime(this.makeCalendarYears.Year, this.makeCalendarYears.Month, day);
                }

                DayOfWeek week = dateTime.DayOfWeek;
                // makeCalendarYears moves to each drawn date, so the second pass and any later
                // cells are computed from this date's month.
                this.makeCalendarYears = dateTime;

                // Outside the basic month the date text is blank, so only the styling is applied.
                if (!this.basicMonth)
                {
                    strings = string.Empty;
                }
                else
                {
                    strings = day.ToString(CultureInfo.InvariantCulture);
                }

                // The first date is treated as week row 4 and the second as row 5 for weekly
                // holiday rules.
                if (index == 0)
                {
                    this.theWeekJudgment = 4;
                }
                else
                {
                    this.theWeekJudgment = 5;
                }

                // Color priority is holiday, then Sunday column, then Saturday column, then
                // weekday. With Sunday first, column 1 is Sunday and 7 is Saturday; with Monday
                // first, 7 is Sunday and 6 is Saturday.
                if (this.cpxElement.AppParamInfo.OpeningWeek == OpeningWeek.Sunday.ToString())
                {
                    if (this.AnalyzeHolidayData(day, week, this.theWeekJudgment, true))
                    {
                        sourceObj = this.cpxElement.AnalyzeDayStyleElement(returnData, this.ManagedData.HolidayTextColor, true, strings, this.cpxElement.AppParamInfo.DefaultHolidayColor);
                    }
                    else if (value.Substring(5, 1) == "1")
                    {
                        sourceObj = this.cpxElement.AnalyzeDayStyleElement(returnData, this.ManagedData.SundayTextColor, true, strings, this.cpxElement.AppParamInfo.DefaultSundayColor);
                    }
                    else if (value.Substring(5, 1) == "7")
                    {
                        sourceObj = this.cpxElement.AnalyzeDayStyleElement(returnData, this.ManagedData.SaturdayTextColor, true, strings, this.cpxElement.AppParamInfo.DefaultSaturdayColor);
                    }
                    else
                    {
                        sourceObj = this.cpxElement.AnalyzeDayStyleElement(returnData, this.ManagedData.WeekdaysTextColor, true, strings, this.cpxElement.AppParamInfo.DefaultWeekdayColor);
                    }
                }
                else
                {
                    // Same order as above, using the Monday-first column numbers.
                    if (this.AnalyzeHolidayData(day, week, this.theWeekJudgment, true))
                    {
                        sourceObj = this.cpxElement.AnalyzeDayStyleElement(returnData, this.ManagedData.HolidayTextColor, true, strings, this.cpxElement.AppParamInfo.DefaultHolidayColor);
                    }
                    else if (value.Substring(5, 1) == "7")
                    {
                        sourceObj = this.cpxElement.AnalyzeDayStyleElement(returnData, this.ManagedData.SundayTextColor, true, strings, this.cpxElement.AppParamInfo.DefaultSundayColor);
                    }
                    else if (value.Substring(5, 1) == "6")
                    {
                        sourceObj = this.cpxElement.AnalyzeDayStyleElement(returnData, this.ManagedData.SaturdayTextColor, true, strings, this.cpxElement.AppParamInfo.DefaultSaturdayColor);
                    }
                    else
                    {
                        sourceObj = this.cpxElement.AnalyzeDayStyleElement(returnData, this.ManagedData.WeekdaysTextColor, true, strings, this.cpxElement.AppParamInfo.DefaultWeekdayColor);
                    }
                }

                // The second pass styles the second text element; both styled elements were read
                // from the cell before any removals.
                returnData = secondDayXElement;

                // First pass: the first two children are removed, and a third one only when the
                // cell still has text. The next child is taken as the separator figure, updated
                // for this weekday, detached, and the first date is appended.
                if (index == 0)
                {
                    // 古いデータを削除する
                    styleElement.FirstNode.Remove();
                    styleElement.FirstNode.Remove();
                    if (!string.IsNullOrEmpty(styleElement.Value))
                    {
                        styleElement.FirstNode.Remove();
                    }

                    // Held here so that pass 1 can append it after the second date, leaving the
                    // order first date, second date, separator.
                    sourceData = styleElement.FirstNode as XElement;

                    SetMatrixCalendarCellSeparator(week, sourceData);
                    styleElement.FirstNode.Remove();

                    // 新しいデータを書いて加える
                    styleElement.Add(sourceObj);
                }
                else
                {
                    // 新しいデータを書いて加える
                    styleElement.Add(sourceObj);
                    // The separator reflects the weekday of the first date, set in pass 0.
                    styleElement.Add(sourceData);
                }

                // Moves to the same column one week later for the second pass.
                day += 7;
            }
        }

        /// <summary>
        /// 曜日に応じて、セルの区切り線のファイルを変更する
        /// </summary>
        /// <param name="week">曜日</param>
        /// <param name="figureElement">ファイル</param>
        private static void SetMatrixCalendarCellSeparator(DayOfWeek week, XElement figureElement)
        {
            // Points the separator figure at the entry named after the date's weekday by replacing
            // its src attribute; a null element is left alone.
            if (figureElement != null)
            {
                XAttribute srcAttribute = figureElement.Attribute(CpxName.AttrSrc);
                if (srcAttribute != null)
                {
                    srcAttribute.Remove();
                }

                // The old src is removed first so that Add does not meet an attribute with the
                // same name.
                if (week.CompareTo(DayOfWeek.Sunday) == 0)
                {
                    figureElement.Add(new XAttribute(CpxName.AttrSrc, CpxName.FigureSrcToAppEntryXPathBase + "[@" + CpxName.AttrName + "='" + CpxName.FigureSrcToAppEntrySeparatorBase + "sun']"));
                }
                else if (week.CompareTo(DayOfWeek.Monday) == 0)
                {
                    figureElement.Add(new XAttribute(CpxName.AttrSrc, CpxName.FigureSrcToAppEntryXPathBase + "[@" + CpxName.AttrName + "='" + CpxName.FigureSrcToAppEntrySeparatorBase + "mon']"));
                }
                else if (week.CompareTo(DayOfWeek.Tuesday) == 0)
                {
                    figureElement.Add(new XAttribute(CpxName.AttrSrc, CpxName.FigureSrcToAppEntryXPathBase + "[@" + CpxName.AttrName + "='" + CpxName.FigureSrcToAppEntrySeparatorBase + "tue']"));
                }
                else if (week.CompareTo(DayOfWeek.Wednesday) == 0)
                {
                    figureElement.Add(new XAttribute(CpxName.AttrSrc, CpxName.FigureSrcToAppEntryXPathBase + "[@" + CpxName.AttrName + "='" + CpxName.FigureSrcToAppEntrySeparatorBase + "wed']"));
                }
                else if (week.CompareTo(DayOfWeek.Thursday) == 0)
                {
                    figureElement.Add(new XAttribute(CpxName.AttrSrc, CpxName.FigureSrcToAppEntryXPathBase + "[@" + CpxName.AttrName + "='" + CpxName.FigureSrcToAppEntrySeparatorBase + "thr']"));
                }
                else if (week.CompareTo(DayOfWeek.Friday) == 0)
                {
                    figureElement.Add(new XAttribute(CpxName.AttrSrc, CpxName.FigureSrcToAppEntryXPathBase + "[@" + CpxName.AttrName + "='" + CpxName.FigureSrcToAppEntrySeparatorBase + "fri']"));
                }
                else if (week.CompareTo(DayOfWeek.Saturday) == 0)
                {
                    figureElement.Add(new XAttribute(CpxName.AttrSrc, CpxName.FigureSrcToAppEntryXPathBase + "[@" + CpxName.AttrName + "='" + CpxName.FigureSrcToAppEntrySeparatorBase + "sat']"));
                }
            }
        }

        /// <summary>
        /// 六週間のカレンダーの日のデータを更新
        /// </summary>
        /// <param name="value">valueパラメーター</param>
        /// <param name="styleElement">スタイルのエレメント</param>
        /// <param name="theWeek">theWeek</param>
        /// <param name="day">日</param>
        /// <param name="returnElement">解析後の情報</param>
        /// <returns>何週目のデータか</returns>
        private int SetMatrixCalendarDayData(string value, XElement styleElement, int theWeek, int day, out XElement returnElement)
        {
            // 表示・非表示のデータをチェックして、いるかどうか確認しない
            returnElement = null;
            // Styles one matrix day cell and decides whether it belongs to the previous, current
            // or next month. It returns theWeek unchanged and hands back the restyled element
            // through returnElement.
            bool otherMonth = false;
            bool isBasicLayoutInfo = true;

            // この月のデータではない
            DayOfWeek week;
            DateTime dateTime;
            // && binds tighter than ||, so this reads as (row 1 and day above 7) or day 0:
            // first-row cells showing previous-month days or blanks.
            if (theWeek == 1 && 7 < day || day == 0)
            {
                week = this.GetMatrixCalendarDayDataInPreviousMonth(day, out dateTime);

                isBasicLayoutInfo = false;
                otherMonth = true;
            }
            else if (day <= this.DaysInMonth && ((1 < theWeek && theWeek < 5) || (7 < day && theWeek == 5) || (7 < day && theWeek == 6)))
            {
                dateTime = new DateTime(this.makeCalendarYears.Year, this.makeCalendarYears.Month, day);
                week = dateTime.DayOfWeek;

                // theWeekJudgment becomes the week-of-month by seven-day blocks: days 1-7 are 1,
                // 8-14 are 2, 15-21 are 3, 22-28 are 4, and later days are 5.
                if (1 <= day && day <= 7)
                {
                    this.theWeekJudgment = 1;
                }
                else if (8 <= day && day <= 14)
                {
                    this.theWeekJudgment = 2;
                }
                else if (15 <= day && day <= 21)
                {
                    this.theWeekJudgment = 3;
                }
                else if (22 <= day && day <= 28)
                {
                    this.theWeekJudgment = 4;
                }
                else
                {
                    this.theWeekJudgment = 5;
                }
            }
            else if (theWeek == 1 && 8 > day)
            {
                // Row 1 days 1 to 7 of the current month; the weekday of the 1st is recorded in
                // startWeek.
                dateTime = new DateTime(this.makeCalendarYears.Year, this.makeCalendarYears.Month, day);
                week = dateTime.DayOfWeek;
                this.theWeekJudgment = 1;

                if (day == 1)
                {
                    this.startWeek = week;
                }
            }
            else
            {
                // Every other case is a next-month cell, for example row 5 with day 32 in a 31-day
                // month.
                week = this.GetMatrixCalendarDayDataInNextMonth(day, out dateTime);

                otherMonth = true;
            }

            // The cell's own date replaces makeCalendarYears; previous- and next-month cells move
            // it out of the page's month for the cells that follow.
            this.makeCalendarYears = dateTime;

            // 何曜日始まりか
            if (this.cpxElement.AppParamInfo.OpeningWeek == OpeningWeek.Sunday.ToString())
            {
                // Holiday color wins over the column colors. For previous-month cells,
                // isBasicLayoutInfo is false, so the holiday check shifts the date back a month.
                if (this.AnalyzeHolidayData(day, week, this.theWeekJudgment, isBasicLayoutInfo))
                {
                    styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.HolidayTextColor, true, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultHolidayColor);
                }
                else if (value.Substring(5, 1) == "1")
                {
                    styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.SundayTextColor, true, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultSundayColor);
                }
                else if (value.Substring(5, 1) == "7")
                {
                    styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.SaturdayTextColor, true, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultSaturdayColor);
                }
                else
                {
                    styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.WeekdaysTextColor, true, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultWeekdayColor);
                }
            }
            else
            {
                if (this.AnalyzeHolidayData(day, week, this.theWeekJudgment, isBasicLayoutInfo))
                {
                    styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.HolidayTextColor, true, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultHolidayColor);
                }
                else if (value.Substring(5, 1) == "7")
                {
                    styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.SundayTextColor, true, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultSundayColor);
                }
                else if (value.Substring(5, 1) == "6")
                {
                    styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.SaturdayTextColor, true, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultSaturdayColor);
                }
                else
                {
                    styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.WeekdaysTextColor, true, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultWeekdayColor);
                }
            }

            // Cells outside the month keep their styling but lose their text, so the day number
            // passed to the styler is not shown.
            if (otherMonth)
            {
                styleElement.Value = string.Empty;
            }

            returnElement = styleElement;

            // theWeek is returned unchanged; the useful outputs are returnElement and the updated
            // fields.
            return theWeek;
        }

        /// <summary>
        /// 六週間のカレンダーの先月のデータ確認
        /// </summary>
        /// <param name="day">date</param>
        /// <param name="dateTime">out</param>
        /// <returns>曜日名</returns>
        private DayOfWeek GetMatrixCalendarDayDataInPreviousMonth(int day, out DateTime dateTime)
        {
            // Builds a date in the month before makeCalendarYears; day 0 maps to the 1st of that
            // month. A day larger than that month's length makes the DateTime constructor throw.
            DayOfWeek week;

            // 先月分のデータを取得する
            int year = 0;
            int month = 0;
            year = this.makeCalendarYears.AddMonths(-1).Year;
            month = this.makeCalendarYears.AddMonths(-1).Month;

            // Only the weekday of the date is returned; callers blank the text of such cells.
            if (day == 0)
            {
                dateTime = new DateTime(year, month, 1);
            }
            else
            {
                dateTime = new DateTime(year, month, day);
            }

            week = dateTime.DayOfWeek;

            return week;
        }

        /// <summary>
        /// 六週間のカレンダーの次月のデータ確認
        /// </summary>
        /// <param name="day">date</param>
        /// <param name="dateTime">out</param>
        /// <returns>曜日名</returns>
        private DayOfWeek GetMatrixCalendarDayDataInNextMonth(int day, out DateTime dateTime)
        {
            // Builds a date in the month after makeCalendarYears, wrapping days past the current
            // month end.
            DayOfWeek week;

            // 次月分のデータを取得する
            int year = 0;
            int month = 0;
            year = this.makeCalendarYears.AddMonths(1).Year;
            month = this.makeCalendarYears.AddMonths(1).Month;

            // 月末データを取得
            int daySum = this.DaysInMonth;

            // For example, in a 31-day month day 33 becomes 2 when basicMonth is true, and 0
            // otherwise.
            if (daySum < day)
            {
                // 基点月の場合
                if (!this.basicMonth)
                {
                    day = 0;
                }
                else
                {
                    day = day - this.DaysInMonth;
                }
            }

            // Day 0 maps to the 1st of the next month, so the constructor always gets a valid day
            // number.
            if (day == 0)
            {
                dateTime = new DateTime(year, month, 1);
            }
            else
            {
                dateTime = new DateTime(year, month, day);
            }

            week = dateTime.DayOfWeek;

            return week;
        }

        /// <summary>
        /// 六週間のカレンダーの週のデータ確認
        /// </summary>
        /// <param name="value">valueパラメータ</param>
        /// <param name="styleElement">スタイルのエレメント</param>
        /// <returns>week element</returns>
        private XElement SetMatrixCalendarWeekData(string value, XElement styleElement)
        {
            // Builds the weekday heading text and color for a matrix column from the digit at
            // index 5 and the opening week.
            XElement returnElement = null;
            string weekStr = string.Empty;

            // データ作成(何曜日始まりかで、曜日データが異なる)
            if (this.cpxElement.AppParamInfo.OpeningWeek == OpeningWeek.Sunday.ToString())
            {
                // With Sunday first, column 1 is Sunday and 7 is Saturday, each with its own
                // color; columns 2 to 6 use the weekday color. A digit outside 1 to 7 gives an
                // empty label in the weekday color.
                if (value.Substring(5, 1) == "1")
                {
                    weekStr = this.GetSundayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultSundayColor, weekStr, this.cpxElement, this.ManagedData.SundayTextColor);
                }
                else if (value.Substring(5, 1) == "7")
                {
                    weekStr = this.GetSaturdayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultSaturdayColor, weekStr, this.cpxElement, this.ManagedData.SaturdayTextColor);
                }
                else
                {
                    if (value.Substring(5, 1) == "2")
                    {
                        weekStr = this.GetMondayWeek();
                    }
                    else if (value.Substring(5, 1) == "3")
                    {
                        weekStr = this.GetTuesdayWeek();
                    }
                    else if (value.Substring(5, 1) == "4")
                    {
                        weekStr = this.GetWednesdayWeek();
                    }
                    else if (value.Substring(5, 1) == "5")
                    {
                        weekStr = this.GetThursdayWeek();
                    }
                    else if (value.Substring(5, 1) == "6")
                    {
                        weekStr = this.GetFridayWeek();
                    }

                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultWeekdayColor, weekStr, this.cpxElement, this.ManagedData.WeekdaysTextColor);
                }
            }
            else
            {
                // With Monday first, column 7 is Sunday, column 6 is Saturday, and columns 1 to 5
                // are Monday to Friday.
                if (value.Substring(5, 1) == "7")
                {
                    weekStr = this.GetSundayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultSundayColor, weekStr, this.cpxElement, this.ManagedData.SundayTextColor);
                }
                else if (value.Substring(5, 1) == "6")
                {
                    weekStr = this.GetSaturdayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultSaturdayColor, weekStr, this.cpxElement, this.ManagedData.SaturdayTextColor);
                }
                else
                {
                    if (value.Substring(5, 1) == "1")
                    {
                        weekStr = this.GetMondayWeek();
                    }
                    else if (value.Substring(5, 1) == "2")
                    {
                        weekStr = this.GetTuesdayWeek();
                    }
                    else if (value.Substring(5, 1) == "3")
                    {
                        weekStr = this.GetWednesdayWeek();
                    }
                    else if (value.Substring(5, 1) == "4")
                    {
                        weekStr = this.GetThursdayWeek();
                    }
                    else if (value.Substring(5, 1) == "5")
                    {
                        weekStr = this.GetFridayWeek();
                    }

                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultWeekdayColor, weekStr, this.cpxElement, this.ManagedData.WeekdaysTextColor);
                }
            }

            return returnElement;
        }

        /// <summary>
        /// 日曜日のデータ
        /// </summary>
        /// <returns>文字列</returns>
        private string GetSundayWeek()
        {
            // Each of these seven helpers picks the resource text by DayIndicationForm: Japanese
            // selects the base resource and any other value the Eng resource. SetAppParamInfo
            // stores the string Japanese for every UI culture other than ja-JP.
            string weekStr = string.Empty;
            if (this.cpxElement.AppParamInfo.DayIndicationForm == "Japanese")
            {
                weekStr = Properties.Resources.HolidaySettingCalendarSunday;
            }
            else
            {
                weekStr = Properties.Resources.HolidaySettingCalendarSundayEng;
            }

            return weekStr;
        }

        /// <summary>
        /// 月曜日のデータ
        /// </summary>
        /// <returns>文字列</returns>
        private string GetMondayWeek()
        {
            string weekStr = string.Empty;
            if (this.cpxElement.AppParamInfo.DayIndicationForm == "Japanese")
            {
                weekStr = Properties.Resources.HolidaySettingCalendarMonday;
            }
            else
            {
                weekStr = Properties.Resources.HolidaySettingCalendarMondayEng;
            }

            return weekStr;
        }

        /// <summary>
        /// 火曜日のデータ
        /// </summary>
        /// <returns>文字列</returns>
        private string GetTuesdayWeek()
        {
            string weekStr = string.Empty;
            if (this.cpxElement.AppParamInfo.DayIndicationForm == "Japanese")
            {
                weekStr = Properties.Resources.HolidaySettingCalendarTuesday;
            }
            else
            {
                weekStr = Properties.Resources.HolidaySettingCalendarTuesdayEng;
            }

            return weekStr;
        }

        /// <summary>
        /// 水曜日のデータ
        /// </summary>
        /// <returns>文字列</returns>
        private string GetWednesdayWeek()
        {
            string weekStr = string.Empty;
            if (this.cpxElement.AppParamInfo.DayIndicationForm == "Japanese")
            {
                weekStr = Properties.Resources.HolidaySettingCalendarWednesday;
            }
            else
            {
                weekStr = Properties.Resources.HolidaySettingCalendarWednesdayEng;
            }

            return weekStr;
        }

        /// <summary>
        /// 木曜日のデータ
        /// </summary>
        /// <returns>文字列</returns>
        private string GetThursdayWeek()
        {
            string weekStr = string.Empty;
            if (this.cpxElement.AppParamInfo.DayIndicationForm == "Japanese")
            {
                weekStr = Properties.Resources.HolidaySettingCalendarThursday;
            }
            else
            {
                weekStr = Properties.Resources.HolidaySettingCalendarThursdayEng;
            }

            return weekStr;
        }

        /// <summary>
        /// 金曜日のデータ
        /// </summary>
        /// <returns>文字列</returns>
        private string GetFridayWeek()
        {
            string weekStr = string.Empty;
            if (this.cpxElement.AppParamInfo.DayIndicationForm == "Japanese")
            {
                weekStr = Properties.Resources.HolidaySettingCalendarFriday;
            }
            else
            {
                weekStr = Properties.Resources.HolidaySettingCalendarFridayEng;
            }

            return weekStr;
        }

        /// <summary>
        /// 土曜日のデータ
        /// </summary>
        /// <returns>文字列</returns>
        private string GetSaturdayWeek()
        {
            string weekStr = string.Empty;
            if (this.cpxElement.AppParamInfo.DayIndicationForm == "Japanese")
            {
                weekStr = Properties.Resources.HolidaySettingCalendarSaturday;
            }
            else
            {
                weekStr = Properties.Resources.HolidaySettingCalendarSaturdayEng;
            }

            return weekStr;
        }

        /// <summary>
        /// 標準カレンダー情報を更新する
        /// </summary>
        /// <param name="drawingElement">エレメント</param>
        /// <param name="key">ワーク情報に記載されているKey</param>
        /// <param name="value">ワーク情報に記載されているValue</param>
        private void UpdateStandarCalendar(XElement drawingElement, string key, string value)
        {
            // The entry's last child is the element to restyle; it is replaced by the result only
            // for week and day entries, and other entries are left unchanged.
            XElement styleElement = null;

            styleElement = drawingElement.LastNode as XElement;

            // Week entries are recognised by a 4-character prefix and day entries by a 3-character
            // prefix; a value shorter than either prefix makes Substring throw.
            if (key == CpxName.KeyCalEntryType && value.Substring(0, 4) == CpxName.CalEntryTypeWeek)
            {
                styleElement = this.SetStandardCalendarWeekData(value, styleElement);

                // 古いデータを削除する
                drawingElement.LastNode.Remove();

                // 新しいデータを書いて加える
                drawingElement.Add(styleElement);
            }
            else if (key == CpxName.KeyCalEntryType && value.Substring(0, 3) == CpxName.CalEntryTypeDay)
            {
                styleElement = this.SetStandardCalendarDayData(value, styleElement);

                // 古いデータを削除する
                drawingElement.LastNode.Remove();

                // 新しいデータを書いて加える
                drawingElement.Add(styleElement);
            }
        }

        /// <summary>
        /// 日付を更新
        /// </summary>
        /// <param name="value">valueパラメータ</param>
        /// <param name="styleElement">スタイルのエレメント</param>
        /// <returns>スタイルのエレメント</returns>
        private XElement SetStandardCalendarDayData(string value, XElement styleElement)
        {
            // The number after the 3-character prefix is the day of the month; a non-numeric value
            // throws FormatException, which is not caught here.
            int day = System.Convert.ToInt32(value.Substring(3), CultureInfo.InvariantCulture);

            // 月の日数を確認する
            if (this.DaysInMonth < day)
            {
                // Days past the month end, such as 30 in February, keep their element but lose
                // their text.
                styleElement.Value = string.Empty;
                return styleElement;
            }

            // Day 0 is not caught earlier and makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            DateTime dateInfo = new DateTime(this.makeCalendarYears.Year, this.makeCalendarYears.Month, day);
            DayOfWeek week = dateInfo.DayOfWeek;
            // theWeekJudgment counts weeks from the 1st: it resets to 1 on day 1 and increases
            // each time the 1st's weekday comes round again. For example, when the 1st is a
            // Tuesday, days 8 to 14 are week 2. This relies on day cells being visited in
            // ascending order from 1.
            if (day == 1)
            {
                this.startWeek = week;

                // 一日目で週の判定を初期化する
                this.theWeekJudgment = 1;
            }
            else if (week.CompareTo(this.startWeek) == 0)
            {
                // Runs only on days matching the 1st's weekday, so cells in between keep the
                // current week number.
                this.theWeekJudgment += 1;
            }

            // Priority is holiday first, then the real weekday: Saturday, Sunday, and otherwise
            // weekday. The false argument tells the styler this is not a matrix cell.
            if (this.AnalyzeHolidayData(day, week, this.theWeekJudgment, true))
            {
                // 祝日の色
                styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.HolidayTextColor, false, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultHolidayColor);
            }
            else if (week.CompareTo(DayOfWeek.Saturday) == 0)
            {
                // 上記に外れて優先度が上がるのが、土曜日の色
                styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.SaturdayTextColor, false, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultSaturdayColor);
            }
            else if (week.CompareTo(DayOfWeek.Sunday) == 0)
            {
                // 上記に外れて優先度が上がるのが、日曜日の色
                styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.SundayTextColor, false, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultSundayColor);
            }
            else
            {
                // 上記以外は、平日の色
                styleElement = this.cpxElement.AnalyzeDayStyleElement(styleElement, this.ManagedData.WeekdaysTextColor, false, day.ToString(CultureInfo.InvariantCulture), this.cpxElement.AppParamInfo.DefaultWeekdayColor);
            }

            return styleElement;
        }

        /// <summary>
        /// 曜日を更新
        /// </summary>
        /// <param name="value">value情報</param>
        /// <param name="styleElement">スタイルのエレメント</param>
        /// <returns>スタイルのエレメント</returns>
        private XElement SetStandardCalendarWeekData(string value, XElement styleElement)
        {
            XElement returnElement = null;
            string weekStr = string.Empty;

            // The number after the 4-character prefix is used as a day of the month, and that
            // day's weekday names the column. For example, 1 gives the weekday of the 1st.
            int week = System.Convert.ToInt32(value.Substring(4), CultureInfo.InvariantCulture);
            try
            {
                // 何曜日か取得する
                DateTime tempYearAndMonth = new DateTime(this.makeCalendarYears.Year, this.makeCalendarYears.Month, week);
                // Day 0, or a day past the month end, makes the constructor above throw; the catch
                // below then gives an empty heading in the weekday color.
                DayOfWeek dayOfWeek = tempYearAndMonth.DayOfWeek;

                // 日曜日
                if (dayOfWeek.CompareTo(DayOfWeek.Sunday) == 0)
                {
                    weekStr = this.GetSundayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultSundayColor, weekStr, this.cpxElement, this.ManagedData.SundayTextColor);
                }
                else if (dayOfWeek.CompareTo(DayOfWeek.Monday) == 0)
                {
                    weekStr = this.GetMondayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultWeekdayColor, weekStr, this.cpxElement, this.ManagedData.WeekdaysTextColor);
                }
                else if (dayOfWeek.CompareTo(DayOfWeek.Tuesday) == 0)
                {
                    weekStr = this.GetTuesdayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultWeekdayColor, weekStr, this.cpxElement, this.ManagedData.WeekdaysTextColor);
                }
                else if (dayOfWeek.CompareTo(DayOfWeek.Wednesday) == 0)
                {
                    weekStr = this.GetWednesdayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultWeekdayColor, weekStr, this.cpxElement, this.ManagedData.WeekdaysTextColor);
                }
                else if (dayOfWeek.CompareTo(DayOfWeek.Thursday) == 0)
                {
                    weekStr = this.GetThursdayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultWeekdayColor, weekStr, this.cpxElement, this.ManagedData.WeekdaysTextColor);
                }
                else if (dayOfWeek.CompareTo(DayOfWeek.Friday) == 0)
                {
                    weekStr = this.GetFridayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultWeekdayColor, weekStr, this.cpxElement, this.ManagedData.WeekdaysTextColor);
                }
                else if (dayOfWeek.CompareTo(DayOfWeek.Saturday) == 0)
                {
                    weekStr = this.GetSaturdayWeek();
                    returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultSaturdayColor, weekStr, this.cpxElement, this.ManagedData.SaturdayTextColor);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                weekStr = string.Empty;
                // The fallback keeps the heading element in place, with empty text and the weekday
                // color.
                returnElement = this.cpxElement.AnalyzeWeekStyleElement(styleElement, this.cpxElement.AppParamInfo.DefaultWeekdayColor, weekStr, this.cpxElement, this.ManagedData.WeekdaysTextColor);
            }

            return returnElement;
        }

        /// <summary>
        /// カレンダーのタイプデータの取得
        /// </summary>
        /// <param name="selectNodeElement">タイプデータのエレメント</param>
        private void GetCalType(XElement selectNodeElement)
        {
            // The stored value is compared with the standard and matrix type names in
            // UpdateCalendarData; any other value leaves day and heading entries untouched.
            this.cpxElement.AppParamInfo.CalType = selectNodeElement.Attribute(CpxName.AttrValue).Value;
        }

        /// <summary>
        /// 休日データを解析
        /// </summary>
        /// <param name="day">日のデータ</param>
        /// <param name="week">曜日のデータ</param>
        /// <param name="theWeek">カレンダー一週目に位置する日</param>
        /// <param name="makeDateTime">年月の生成方法の提示</param>
        /// <returns>休日かどうか</returns>
        private bool AnalyzeHolidayData(int day, DayOfWeek week, int theWeek, bool makeDateTime)
        {
            // Decides whether a day is a holiday using the managed holiday list. Date rules use a
            // day number or an exact date; weekly rules use a weekday name and a week row.
            bool result = false;
            DateTime checkTime = DateTime.Now;

            // 休日データを確認して、日付データを設定する
            if (this.ManagedHolidayData == null || day == 0)
            {
                // A missing holiday list, or day 0 (a blank cell), is never a holiday.
                return result;
            }

            // Days past the end of makeCalendarYears' month are never holidays.
            if (this.DaysInMonth < day)
            {
                return result;
            }

            // When makeDateTime is false, the day is read as belonging to the previous month, the
            // case for previous-month cells in the matrix calendar.
            if (makeDateTime)
            {
                checkTime = new DateTime(this.makeCalendarYears.Year, this.makeCalendarYears.Month, day);
            }
            else
            {
                // AddMonths keeps the day when possible and otherwise clamps to the last day; for
                // example, day 31 moved back into a 30-day month gives 30.
                checkTime = new DateTime(this.makeCalendarYears.Year, this.makeCalendarYears.Month, day);
                checkTime = checkTime.AddMonths(-1);
            }

            foreach (ListViewData data in this.ManagedHolidayData)
            {
                // A non-negative ListDayIndex marks a date rule; a negative one marks a weekly
                // rule.
                if (0 <= data.ListDayIndex)
                {
                    // Monthly date rules compare the day number with the zero-based index plus 1;
                    // for example, index 14 matches the 15th of every month.
                    if (data.IsEveryMonth)
                    {
                        if (day == data.ListDayIndex + 1)
                        {
                            result = true;
                            break;
                        }
                    }
                    else
                    {
                        // One-off date rules need year, month and day to match exactly.
                        if (checkTime.Year == data.ListDateTime.Year)
                        {
                            if (checkTime.Month == data.ListDateTime.Month)
                            {
                                if (checkTime.Day == data.ListDateTime.Day)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 毎週データを確認する
                    if (week.ToString() == data.ListWeekName && theWeek == data.ListWeekSetting)
                    {
                        // A weekly rule matches when the English DayOfWeek name and the week row
                        // both match, and either its stored year and month match or it repeats
                        // every month. For example, Monday with setting 2 and IsEveryMonth matches
                        // Monday in week row 2 of any month.
                        if (checkTime.Year == data.ListDateTime.Year)
                        {
                            if (checkTime.Month == data.ListDateTime.Month)
                            {
                                result = true;
                                break;
                            }
                        }

                        // This check runs even when the year and month above did not match, so a
                        // monthly weekly rule applies in every month.
                        if (data.IsEveryMonth)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// getから取得するdesign.cpxファイルをカレンダー印刷のカレンダーの月数を判断して、配列を作成
        /// </summary>
        /// <param name="originalDesignXml">originalDesignXml</param>
        /// <param name="resultFolderPath">出力先のフォルダー</param>
        /// <returns>ファイルの順番</returns>
        private static IList<string> CreateCalendarDesignXml(string originalDesignXml, string resultFolderPath)
        {
            // Repeats the single design once per page: 12 copies for one month per page, 6 for
            // two, 2 for six and 1 for twelve. Any other sub category gives an empty list, which
            // callers report as a file failure.
            IList<string> tempStringsList = new List<string>();

            try
            {
                // The theme is looked up from the result folder passed in, not from the work save
                // path.
                ThemeInfo themeInfo = ThemeUtility.GetTargetThemeInfo(resultFolderPath);
                if (themeInfo.SubCategory == subCategoryCal1mStr)
                {
                    for (int index = 0; index < 12; index++)
                    {
                        tempStringsList.Add(originalDesignXml);
                    }
                }
                else if (themeInfo.SubCategory == subCategoryCal2mStr)
                {
                    for (int index = 0; index < 6; index++)
                    {
                        tempStringsList.Add(originalDesignXml);
                    }
                }
                else if (themeInfo.SubCategory == subCategoryCal6mStr)
                {
                    for (int index = 0; index < 2; index++)
                    {
                        tempStringsList.Add(originalDesignXml);
                    }
                }
                else if (themeInfo.SubCategory == subCategoryCal12mStr)
                {
                    tempStringsList.Add(originalDesignXml);
                }

                // The list holds references to the same design string, so every page starts from
                // identical XML.
                return tempStringsList;
            }
            catch (ArgumentException)
            {
                // On an ArgumentException the copies added so far are returned, which is normally
                // none.
                return tempStringsList;
            }
        }

        /// <summary>
        /// カレンダー設定画面で設定した内容をcpxElementに保持する。
        /// </summary>
        private void SetAppParamInfo()
        {
            // Copies the user's settings into AppParamInfo as strings: numbers use the invariant
            // culture and enums use their names, which is what the string comparisons elsewhere
            // expect.
            this.cpxElement.AppParamInfo.MakeYear = this.ManagedData.MakeYear.ToString(CultureInfo.InvariantCulture);
            this.cpxElement.AppParamInfo.MakeMonth = this.ManagedData.MakeMonth.ToString(CultureInfo.InvariantCulture);
            this.cpxElement.AppParamInfo.MakePeriod = this.ManagedData.MakePeriod;
            // Stored as the enum name, so comparisons with OpeningWeek.Sunday.ToString() work; any
            // other name is treated as Monday first.
            this.cpxElement.AppParamInfo.OpeningWeek = this.ManagedData.OpeningWeek.ToString();

            // 曜日の表記形態
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "ja-JP")
            {
                // Under ja-JP the user's choice is kept by enum name.
                this.cpxElement.AppParamInfo.DayIndicationForm = this.ManagedData.DayIndicationForm.ToString();
            }
            else
            {
                // Under any other UI culture the form is fixed to the string Japanese, so
                // GetSundayWeek and the other weekday helpers choose the base resources.
                this.cpxElement.AppParamInfo.DayIndicationForm = "Japanese";
            }

            // Blank fonts are replaced with the system default, so cpxElement always holds a font
            // name even when the settings do not.
            if (!string.IsNullOrEmpty(this.ManagedData.YearFontFamily))
            {
                this.cpxElement.AppParamInfo.YearFont = this.ManagedData.YearFontFamily;
            }
            else
            {
                this.cpxElement.AppParamInfo.YearFont = GetDefaultFontFamily();
            }

            // Brushes are passed by reference, so AppParamInfo and ManagedData share the same
            // brush objects.
            this.cpxElement.AppParamInfo.YearColor = this.ManagedData.YearTextColor;
            this.cpxElement.AppParamInfo.YearIndicationForm = this.ManagedData.YearIndicationForm.ToString();

            if (!string.IsNullOrEmpty(this.ManagedData.MonthFontFamily))
            {
                this.cpxElement.AppParamInfo.MonthFont = this.ManagedData.MonthFontFamily;
            }
            else
            {
                this.cpxElement.AppParamInfo.MonthFont = GetDefaultFontFamily();
            }

            this.cpxElement.AppParamInfo.MonthColor = this.ManagedData.MonthTextColor;
            this.cpxElement.AppParamInfo.MonthIndicationForm = this.ManagedData.MonthIndicationForm.ToString();

            if (!string.IsNullOrEmpty(this.ManagedData.DayFontFamily))
            {
                this.cpxElement.AppParamInfo.WeekFont = this.ManagedData.DayFontFamily;
            }
            else
            {
                this.cpxElement.AppParamInfo.WeekFont = GetDefaultFontFamily();
            }

            if (!string.IsNullOrEmpty(this.ManagedData.DateFontFamily))
            {
                this.cpxElement.AppParamInfo.DayFont = this.ManagedData.DateFontFamily;
            }
            else
            {
                this.cpxElement.AppParamInfo.DayFont = GetDefaultFontFamily();
            }

            this.cpxElement.AppParamInfo.WeekdayColor = this.ManagedData.WeekdaysTextColor;
            this.cpxElement.AppParamInfo.SaturdayColor = this.ManagedData.SaturdayTextColor;
            this.cpxElement.AppParamInfo.SundayColor = this.ManagedData.SundayTextColor;
            this.cpxElement.AppParamInfo.HolidayColor = this.ManagedData.HolidayTextColor;
        }

        /// <summary>
        /// FontFamilyを取得
        /// </summary>
        /// <returns>FontFamily文字列</returns>
        private static string GetDefaultFontFamily()
        {
            // Picks the font named by the DefaultFontFamily resource when an installed font
            // carries that family name in the current UI language; otherwise it uses the first
            // installed font's source.
            string fontFamily = string.Empty;
            var systemFamilies = Fonts.SystemFontFamilies;

            // デフォルト指定フォント
            try
            {
                // FamilyMaps[0] throws ArgumentOutOfRangeException when the resource has no family
                // maps; the catch below then falls back to the first system font.
                string targetFont = Common.Utilities.ResourceUtilities.TryFindResource<FontFamily>("DefaultFontFamily").FamilyMaps[0].Target;
                var language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag);

                foreach (FontFamily item in systemFamilies)
                {
                    // システムでサポートするFont且つ指定したInfoを含む
                    if (item.FamilyNames.ContainsKey(language) && string.Equals(targetFont, item.FamilyNames[language]))
                    {
                        fontFamily = targetFont;
                        break;
                    }
                }

                // The target name must match a localized family name exactly, case included;
                // otherwise the first system font is used.
                if (string.IsNullOrEmpty(fontFamily))
                {
                    fontFamily = systemFamilies.First().Source;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Same fallback as above, used when the resource lookup fails with an index error.
                fontFamily = systemFamilies.First().Source;
            }

            return fontFamily;
        }

        /// <summary>
        /// 1ページのレイアウト情報に対して、Workページカレンダーの情報を付加する。
        /// </summary>
        /// <param name="baseLayoutInfoXml">レイアウト情報のxml</param>
        /// <param name="pageIndex">作成対象ページ情報</param>
        /// <returns>カレンダー情報をレイアウト情報に付加したxml</returns>
        protected override string OnLayoutInfoHack(string baseLayoutInfoXml, int pageIndex)
        {
            // Adds the page's time information to its layout XML. Whenever the manager, its data,
            // the time information or the merged XML is missing, the layout XML is returned
            // unchanged.
            if (this.PageManager == null || this.PageManager.ManagedData == null)
            {
                return baseLayoutInfoXml;
            }

            // 現在ページがある場合はそのページ位置を使う
            if (this.PageManager.CurrentPage != null)
            {
                // The current page's position overrides the index passed in, so the time
                // information comes from the page on screen; a negative result keeps the given
                // index.
                int workIndex = this.PageManager.ManagedData.GetPageDetailDataIndex(this.PageManager.CurrentPage.PageId);
                if (0 <= workIndex)
                {
                    pageIndex = workIndex;
                }
            }

            // Time information is looked up per page index; null means this page has none to add.
            TimeInfo info = this.PageManager.GetTimeInfo(pageIndex);
            if (info == null)
            {
                return baseLayoutInfoXml;
            }

            // XmlHelper merges the time information using the default layout path; a null result
            // leaves the original XML in use.
            string newLayoutInfoXml = XmlHelper.AddTimeInfoToLayoutInfo(baseLayoutInfoXml, this.PageManager.DefaultLayoutPath, info);
            if (newLayoutInfoXml == null)
            {
                return baseLayoutInfoXml;
            }

            return newLayoutInfoXml;
        }
    }
}
