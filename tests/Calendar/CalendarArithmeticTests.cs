/*
 * Tests the calendar helpers' date arithmetic, their key-ordered sorting and the substitution of
 * glossary markers, and then the settings defaults and an XML round trip of the settings. Each
 * test stands alone on fixed dates. The settings tests read their values from the resource
 * assembly and from XmlSerializer.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Configurations;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Xunit;

namespace Selnevel.VeinApp.AddOns.Tests.Calendar
{
    public class CalendarArithmeticTests
    {
        /// <summary>
        /// Gives the tuple's integer, widened to long, as the search key, so sorting and insert
        /// positions depend on Item1 alone. The cast expects a Tuple&lt;int, string&gt;.
        /// </summary>
        private class NumberKey : ISearchKeyFormatter
        {
            public IComparable GetSearchKey(object obj)
            {
                return (long)((Tuple<int, string>)obj).Item1;
            }
        }

        // The month grid is Monday-first; May 2024 starts on a Wednesday.
        [Fact]
        public void MonthGridPlacesDaysInMondayFirstWeeks()
        {
            // Columns count from 0 at Monday: Wednesday May 1 is column 2, and Sunday May 5 is
            // column 6, the last one in its row.
            Assert.Equal(2, CalendarLayoutUtil.GetColumn(new DateTime(2024, 5, 1)));
            Assert.Equal(6, CalendarLayoutUtil.GetColumn(new DateTime(2024, 5, 5)));
            // Rows count from 1: May 1–5 fill row 1, Monday May 6 opens row 2, and Friday May 31
            // falls in row 5.
            Assert.Equal(1, CalendarLayoutUtil.GetRow(new DateTime(2024, 5, 5)));
            Assert.Equal(2, CalendarLayoutUtil.GetRow(new DateTime(2024, 5, 6)));
            Assert.Equal(5, CalendarLayoutUtil.GetRow(new DateTime(2024, 5, 31)));
            // The span counts both end days, so Thursday May 30 through Saturday June 1 gives 3. A
            // reversed range gives 0.
            Assert.Equal(3, CalendarLayoutUtil.GetColumnSpan(new DateTime(2024, 5, 30), new DateTime(2024, 6, 1)));
            Assert.Equal(0, CalendarLayoutUtil.GetColumnSpan(new DateTime(2024, 6, 1), new DateTime(2024, 5, 30)));
        }

        // An event bar is cut into weeks that stay inside the month, and is shown in each month it spans.
        [Fact]
        public void WeeksAreClippedAtTheMonthEdges()
        {
            // For May 3 the week starts on May 1 rather than Monday April 29, and it ends on
            // Sunday May 5.
            Assert.Equal(new DateTime(2024, 5, 1), DateUtil.GetWeekStartDayInMonth(new DateTime(2024, 5, 3)));
            Assert.Equal(new DateTime(2024, 5, 5), DateUtil.GetWeekEndDayInMonth(new DateTime(2024, 5, 3)));
            // The last week starts on Monday May 27 and ends on May 31 instead of Sunday June 2.
            Assert.Equal(new DateTime(2024, 5, 27), DateUtil.GetWeekStartDayInMonth(new DateTime(2024, 5, 31)));
            Assert.Equal(new DateTime(2024, 5, 31), DateUtil.GetWeekEndDayInMonth(new DateTime(2024, 5, 28)));
            // From May 28 the next week start crosses into June and gives June 1 rather than
            // Monday June 3. From May 6 it is simply Monday May 13.
            Assert.Equal(new DateTime(2024, 6, 1), DateUtil.GetNextWeekStartDayInMonth(new DateTime(2024, 5, 28)));
            Assert.Equal(new DateTime(2024, 5, 13), DateUtil.GetNextWeekStartDayInMonth(new DateTime(2024, 5, 6)));
            // The month end follows leap years: February has 29 days in 2024 and 28 in 2023.
            Assert.Equal(new DateTime(2024, 2, 29), DateUtil.GetMonthEndDay(new DateTime(2024, 2, 10)));
            Assert.Equal(new DateTime(2023, 2, 28), DateUtil.GetMonthEndDay(new DateTime(2023, 2, 10)));
            // The first date's month is tested against the range November 20, 2023 to February 3,
            // 2024. December lies inside it and March 2024 does not.
            Assert.True(DateUtil.InMonth(new DateTime(2023, 12, 1), new DateTime(2023, 11, 20), new DateTime(2024, 2, 3)));
            Assert.False(DateUtil.InMonth(new DateTime(2024, 3, 1), new DateTime(2023, 11, 20), new DateTime(2024, 2, 3)));
        }

        // Equal keys go before the items already there; the order holds for any input order.
        [Fact]
        public void BinarySearchTreeSortOrdersByKey()
        {
            // The null entry is dropped, so the result holds five items.
            var items = new[] { Tuple.Create(5, "a"), Tuple.Create(1, "b"), Tuple.Create(5, "c"), Tuple.Create(3, "d"), null, Tuple.Create(9, "e") };
            var sorted = BinarySearchTreeUtil.Sort<Tuple<int, string>>(items, new NumberKey());
            // Of the two items keyed 5, the later-inserted "c" sorts before "a".
            Assert.Equal(new[] { "b", "d", "c", "a", "e" }, sorted.Select(item => item.Item2));
            // Another key of 5 goes to index 2, ahead of both existing 5s. Key 10 is above every
            // key, so it goes to index 5, the item count.
            Assert.Equal(2, BinarySearchTreeUtil.GetInsertPosition(sorted, Tuple.Create(5, "f"), new NumberKey()));
            Assert.Equal(5, BinarySearchTreeUtil.GetInsertPosition(sorted, Tuple.Create(10, "g"), new NumberKey()));
        }

        [Fact]
        public void GlossaryMarkersAreReplacedByTheirStrings()
        {
            // Each @Name@ marker becomes the resource string of that name, while the bracketed
            // marker is left as written.
            var resources = Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties.Resources.ResourceManager;
            Assert.Equal("Kids: Birthday, @Event[Category]Kids@",
                GlovalizationHelper.ApplyGlossaries(resources, "@EventCategoryKids@: @EventCategoryKidsBirthday@, @Event[Category]Kids@"));
        }
    }

    public class CalendarSettingsTests
    {
        [Fact]
        public void DefaultsComeFromTheResourceAssembly()
        {
            // LoadEventCalendarSettings has to run before EventResources and CalendarResources are
            // read, since those hold the loaded defaults.
            var resources = new EventCalendarResources();
            resources.LoadEventCalendarSettings();
            Assert.Equal(0, resources.EventResources.MinSliderPosition);
            Assert.Equal(100, resources.EventResources.MaxSliderPosition);
            Assert.InRange(resources.EventResources.DefaultSliderPosition, 0, 100);
            Assert.True(resources.EventResources.MaxEventNumberOfCharacters > 0);
            Assert.Equal(SortType.TakenDate, resources.EventResources.DefaultSortType);
            Assert.Equal(SortOrder.First, resources.EventResources.DefaultSortOrder);
            Assert.Equal(EventBarVisibility.Visible, resources.CalendarResources.DefaultEventBarVisibility);
        }

        [Fact]
        public void SettingsSurviveAnXmlRoundTrip()
        {
            var settings = new EventCalendarSettings
            {
                EventSettings = new EventSettings { SliderPosition = 25, SortType = SortType.Name, SortOrder = SortOrder.Descending, MaxSliderPosition = 100 },
                CalendarSettings = new CalendarSettings
                {
                    CalendarViewType = ViewType.CalendarExpandView,
                    ViewDate = new DateTime(2024, 5, 6),
                    EventBarVisibility = EventBarVisibility.Hide,
                    SortType = SortType.Extension,
                    SortOrder = SortOrder.Ascending,
                },
            };
            // Serializes to a string and reads it back with the same serializer, so the assertions
            // see only what survives the XML.
            var serializer = new XmlSerializer(typeof(EventCalendarSettings));
            var text = new StringWriter();
            serializer.Serialize(text, settings);
            var read = (EventCalendarSettings)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal(25, read.EventSettings.SliderPosition);
            Assert.Equal(SortType.FileName, read.EventSettings.SortType);
            Assert.Equal(SortOrder.Dsc, read.EventSettings.SortOrder);
            Assert.Equal(0, read.EventSettings.MaxSliderPosition);
            Assert.Equal(ViewType.CalendarExpandView, read.CalendarSettings.CalendarViewType);
            Assert.Equal(new DateTime(2024, 5, 6), read.CalendarSettings.ViewDate);
            // ViewYearMonth is never set above and is still null after the round trip.
            Assert.Null(read.CalendarSettings.ViewYearMonth);
            Assert.Equal(EventBarVisibility.Hide, read.CalendarSettings.EventBarVisibility);
            Assert.Equal(SortType.Category, read.CalendarSettings.SortType);
        }
    }
}
