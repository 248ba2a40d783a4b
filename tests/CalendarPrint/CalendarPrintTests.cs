using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CalendarPrint.Main;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.FuncUnit.CommonEdit.SvgAnalyzer;
using Selnevel.VeinApp.Helper.Template;
using Xunit;

namespace Selnevel.VeinApp.AddOns.Tests.CalendarPrint
{
    // Mono cannot load CalendarPrintSettingData (Brush properties), and with it DataManager, EditView's data and
    // AddOnMain (CreateView(Window, ...)): these tests keep to the paths of 002's own classes that do not touch them.
    public class CalendarPrintTests : ProposalFolderTest
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        // The work manager as the page writer sets it up for a month: the settings' start month, then the
        // page's basis-month parameter ("00": the start month itself) read by GetMakeCalendarYears.
        private static CalendarWorkManager Month(int year, int month, OpeningWeek openingWeek)
        {
            var pageManager = new PageManager();
            pageManager.Initialize(new DataManagerBase(), null);
            var manager = (CalendarWorkManager)pageManager.WorkManager;
            var cpxElement = new CpxElement();
            cpxElement.AppParamInfo.MakeYear = year.ToString();
            cpxElement.AppParamInfo.MakeMonth = month.ToString();
            cpxElement.AppParamInfo.OpeningWeek = openingWeek.ToString();
            typeof(CalendarWorkManager).GetField("cpxElement", Private).SetValue(manager, cpxElement);
            Call(manager, "GetMakeCalendarYears", new XElement(CpxName.ElementParam, new XAttribute(CpxName.AttrKey, CpxName.KeyCalBasisMonth), new XAttribute(CpxName.AttrValue, "00")));
            return manager;
        }

        private static object Call(CalendarWorkManager manager, string name, params object[] args)
        {
            return typeof(CalendarWorkManager).GetMethod(name, Private).Invoke(manager, args);
        }

        // Asks the February 2024 manager whether the day (on its weekday, in the given week of the month) is a holiday.
        private static bool IsHoliday(CalendarWorkManager manager, int day, int theWeek, params ListViewData[] holidays)
        {
            typeof(CalendarWorkManager).GetProperty("ManagedHolidayData").SetValue(manager, new ObservableCollection<ListViewData>(holidays));
            var weekday = new DateTime(2024, 2, Math.Max(1, Math.Min(day, 29))).DayOfWeek;
            return (bool)Call(manager, "AnalyzeHolidayData", day, weekday, theWeek, true);
        }

        private static ListViewData ByDate(DateTime date, bool everyMonth)
        {
            return new ListViewData { ListDayIndex = date.Day - 1, ListDateTime = date, IsEveryMonth = everyMonth };
        }

        private static ListViewData ByWeek(int nth, DayOfWeek weekday, DateTime month, bool everyMonth)
        {
            return new ListViewData { ListDayIndex = -1, ListWeekSetting = nth, ListWeekName = weekday.ToString(), ListDateTime = month, IsEveryMonth = everyMonth };
        }

        [Fact]
        public void HolidaysByDateAndByNthWeekday()
        {
            var february = Month(2024, 2, OpeningWeek.Sunday);

            Assert.True(IsHoliday(february, 12, 2, ByDate(new DateTime(2024, 2, 12), false)));
            Assert.False(IsHoliday(february, 13, 2, ByDate(new DateTime(2024, 2, 12), false)));
            Assert.False(IsHoliday(february, 12, 2, ByDate(new DateTime(2025, 2, 12), false)));

            // the 2nd Monday of February 2024 is the 12th
            Assert.True(IsHoliday(february, 12, 2, ByWeek(2, DayOfWeek.Monday, new DateTime(2024, 2, 1), false)));
            Assert.False(IsHoliday(february, 12, 2, ByWeek(2, DayOfWeek.Monday, new DateTime(2024, 3, 1), false)));
            Assert.False(IsHoliday(february, 5, 1, ByWeek(2, DayOfWeek.Monday, new DateTime(2024, 2, 1), false)));
        }

        [Fact]
        public void EveryMonthHolidaysAndDaysOutsideTheMonth()
        {
            var february = Month(2024, 2, OpeningWeek.Sunday);

            Assert.True(IsHoliday(february, 10, 2, ByDate(new DateTime(2023, 7, 10), true)));
            Assert.True(IsHoliday(february, 19, 3, ByWeek(3, DayOfWeek.Monday, DateTime.MinValue, true)));
            Assert.False(IsHoliday(february, 11, 2, ByDate(new DateTime(2023, 7, 10), true)));
            Assert.False(IsHoliday(february, 0, 1, ByDate(new DateTime(2023, 7, 10), true)));
            Assert.False(IsHoliday(february, 30, 5, ByDate(new DateTime(2024, 1, 30), true)));
        }

        [Fact]
        public void MonthGridPutsTheFirstOnItsWeekdayCell()
        {
            // February 2024 starts on a Thursday
            var sundayFirst = Month(2024, 2, OpeningWeek.Sunday);
            Assert.Equal(29, sundayFirst.DaysInMonth);
            Assert.Equal(1, Call(sundayFirst, "GetMatrixCalendarDay", "cell15", 1));
            Assert.Equal(31, Call(sundayFirst, "GetMatrixCalendarDay", "cell14", 1));
            Assert.Equal(4, Call(sundayFirst, "GetMatrixCalendarDay", "cell21", 2));

            var mondayFirst = Month(2024, 2, OpeningWeek.Monday);
            Assert.Equal(1, Call(mondayFirst, "GetMatrixCalendarDay", "cell14", 1));
            Assert.Equal(5, Call(mondayFirst, "GetMatrixCalendarDay", "cell21", 2));
        }

        [Fact]
        public void DaysPastTheMonthEndAreTheNextMonthsFirstDays()
        {
            var april = Month(2024, 4, OpeningWeek.Sunday);
            var args = new object[] { 31, null };
            Call(april, "GetMatrixCalendarDayDataInNextMonth", args);
            Assert.Equal(new DateTime(2024, 5, 1), args[1]);

            args = new object[] { 31, null };
            Call(Month(2024, 2, OpeningWeek.Sunday), "GetMatrixCalendarDayDataInPreviousMonth", args);
            Assert.Equal(new DateTime(2024, 1, 31), args[1]);
        }

        // A new project as the host makes it (theme Cal_1M and the layout template shipped for it), on the theme that
        // the theme button then writes into it. Writing the days into the cells (WriteCalendarPageData) reads the
        // settings (CalendarPrintSettingData), so this stops before it.
        [Theory]
        [InlineData("Cal_1M", 12, 1)]
        [InlineData("Cal_2M", 6, 2)]
        public void PageManagerMakesTheCalendarPagesOfTheTheme(string subCategory, int pageCount, int monthsAPage)
        {
            ProjectManager.CreateNewProject(new DirectoryInfo(folder), "Cal_1M", "A4");
            WriteTheme(subCategory);
            var pageManager = new PageManager();
            pageManager.Initialize(new DataManagerBase { ProjectSavePath = folder }, folder);

            IList<string> pageIds;
            var workManager = Assert.IsType<CalendarWorkManager>(pageManager.WorkManager);
            Assert.True(VAResultCode.IsSuccess(workManager.CreateNewPageWork(pageManager.DefaultLayoutPath, pageManager.ResultFolderPath, out pageIds)));

            Assert.Equal(pageCount, pageIds.Count);
            Assert.Equal(pageCount, Directory.GetFiles(Path.Combine(folder, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Page))).Length);
            Assert.Equal(monthsAPage, workManager.GetPeriodMonthOfCalendarPage(pageManager.ResultFolderPath));
        }

        // The page writer (WriteCalendarPageData) adds or removes pages of a project it has read up to this count:
        // the settings' period over the theme's months a page, twelve when that is out of range.
        [Fact]
        public void ThePeriodGivesThePageCount()
        {
            ProjectManager.CreateNewProject(new DirectoryInfo(folder), "Cal_1M", "A4");
            WriteTheme("Cal_2M");
            var manager = Month(2024, 1, OpeningWeek.Sunday);
            var cpxElement = (CpxElement)typeof(CalendarWorkManager).GetField("cpxElement", Private).GetValue(manager);

            cpxElement.AppParamInfo.MakePeriod = 6;
            Assert.Equal(3, Call(manager, "GetCalendarMakePage", folder));
            cpxElement.AppParamInfo.MakePeriod = 1;
            Assert.Equal(12, Call(manager, "GetCalendarMakePage", folder));
        }

        // The sub-category in the project's theme file, as a theme change writes it.
        private void WriteTheme(string subCategory)
        {
            var file = Path.Combine(folder, ThemeUtility.ThemeFileName);
            var theme = XDocument.Load(file);
            theme.Root.SetAttributeValue("SubCategory", subCategory);
            theme.Save(file);
        }

        // PageManager.GetTimeInfo reads the settings (CalendarPrintSettingData), so this starts at the step after it.
        [Fact]
        public void AutoFlowTimeInfoGivesEachTimeSliceBaseTheMonth()
        {
            var cpx = Path.Combine(folder, "layout.cpx");
            new XElement("cpx",
                new XElement("timeslice", new XAttribute("Base", "default")),
                new XElement("timeslice", new XAttribute("Base", "b")),
                new XElement("timeslice", new XAttribute("Base", "default"))).Save(cpx);

            var timeInfo = (TimeInfo)typeof(PageManager).GetMethod("GetTimeInfoForAutoFlow", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { cpx, new DateTime(2024, 4, 1) });
            var info = XDocument.Parse(XmlHelper.AddTimeInfoToLayoutInfo("<layout/>", cpx, timeInfo)).Root.Elements("timeinfo");

            Assert.Collection(info,
                e => Assert.Equal(new[] { "", "2024/04/01 00:00:00", "0000/01/00 00:00:00" }, new[] { (string)e.Attribute("base"), (string)e.Attribute("start"), (string)e.Attribute("unit") }),
                e => Assert.Equal(new[] { "b", "2024/04/01 00:00:00", "0000/01/00 00:00:00" }, new[] { (string)e.Attribute("base"), (string)e.Attribute("start"), (string)e.Attribute("unit") }));
        }

        [Fact]
        public void RestoredPagesTakeTheManagedOrder()
        {
            var pageManager = new PageManager();
            foreach (var id in new[] { "a", "b", "c" })
            {
                pageManager.ManagedData.DetailData.Add(new PageDetailData { PageId = id });
            }

            Assert.Equal(new[] { "a", "b", "c" }, pageManager.SortPageId(new List<string> { "c", "a", "b" }));
            Assert.Null(pageManager.SortPageId(new List<string>()));
        }

        // ExecuteCommandLine's proposal branch: the folder named by the file's first line goes to EditView.CreateProposalProject
        // (which builds a DataManager, so Mono stops before it).
        [Fact]
        public void CommandLineFindsTheProposalFolder()
        {
            string proposalPath;
            Assert.True(VAResultCode.IsSuccess(ProposalData.CreateProposalProject(Options(ProposalFile(folder)), out proposalPath)));
            Assert.Equal(folder, proposalPath);
        }

        [Fact]
        public void CommandLineErrors()
        {
            string proposalPath;
            Assert.Equal(VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnParamError), ProposalData.CreateProposalProject(Options(null), out proposalPath));
            Assert.Equal(VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnParamError), ProposalData.CreateProposalProject(Options(Path.Combine(folder, "missing.txt")), out proposalPath));
            Assert.Equal(VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnInstanceError), ProposalData.CreateProposalProject(Options(ProposalFile(Path.Combine(folder, "missing"))), out proposalPath));
        }
    }
}
