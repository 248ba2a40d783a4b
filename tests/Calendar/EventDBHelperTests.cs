/*
 * Tests the event database helpers against one shared store. The tests cover the per-day event
 * limit, widening events from file dates, the cover being cleared when its file is removed, and
 * change notification on the calendar data model. The helpers import files with taken dates,
 * register event masters from pairs of dates, and render a master's events as sorted "d.M-d.M"
 * text. Each test uses its own temporary folder and its own far-off dates, so data left in the
 * shared store by one test does not touch another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CASPERUtility;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.DataModel;
using Selnevel.VeinApp.Helper.DBHelper;
using Xunit;

namespace Selnevel.VeinApp.AddOns.Tests.Calendar
{
    // The library database stand-in is one store for the process: each test works in its own folder and on
    // its own dates. (ImageData, and so EventMasterData, CalendarDBHelper.GetImageDatas, TreeNodeManager.SortEventMaster
    // and EventGroupUtil.GetEventFileFavorite, cannot load under Mono: the host base of ImageData declares a virtual
    // Decode() returning a WPF ImageSource, which EventGroupListBoxItemDataModel overrides.)
    public class EventDBHelperTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh GUID-named folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        private string Import(string name, DateTime taken)
        {
            var path = Path.Combine(folder, name);
            CasperHelper.ImportFile(path, taken);
            return path;
        }

        /// <summary>
        /// The dates are read in start/end pairs, so an even count is needed. With no dates, the
        /// master is created with no events.
        /// </summary>
        private static EventMasterObject Master(string name, params DateTime[] range)
        {
            var master = CasperHelper.RegisterEventMasterObject(category: 1, subCategory: 101, name: name, eventInfo: null);
            for (int i = 0; i < range.Length; i += 2)
            {
                CasperHelper.RegisterEventObjectFromDate(master, range[i], range[i + 1]);
            }
            return master;
        }

        private static string Dates(EventMasterObject master)
        {
            return string.Join(" ", CasperHelper.GetEventObjects(master).OrderBy(e => e.StartDate)
                .Select(e => e.StartDate.ToString("d.M") + "-" + e.EndDate.ToString("d.M")));
        }

        [Fact]
        public void AtMostFourEventsShareADay()
        {
            // The three busy events span 10–10, 9–11 and 8–12, and all of them cover March 10. The
            // "other day" event spans 11–12 and does not. The 13th has no events at all, so it
            // passes.
            var day = new DateTime(2031, 3, 10);
            for (int i = 0; i < 3; i++)
            {
                Master("busy", day.AddDays(-i), day.AddDays(i));
            }
            Master("other day", day.AddDays(1), day.AddDays(2));
            Assert.True(EventDBHelper.CanRegistEvent(day));
            Master("fourth", day, day);
            Assert.False(EventDBHelper.CanRegistEvent(day));
            Assert.True(EventDBHelper.CanRegistEvent(day.AddDays(3)));
        }

        // Files dated 1,2,2,3,5 give the ranges 1-3 and 5-5; 5-5 touches the stored 6-8, which becomes 5-8,
        // and 1-3 is added as an event of its own.
        [Fact]
        public void FileDatesWidenTheTouchingEventAndAddTheOthers()
        {
            var master = Master("trip", new DateTime(2032, 7, 6), new DateTime(2032, 7, 8));
            // The files are named 0.jpg to 4.jpg and dated on days 1, 2, 2, 3 and 5, at hours 9
            // through 13.
            var files = new[] { 1, 2, 2, 3, 5 }.Select((day, i) => Import(i + ".jpg", new DateTime(2032, 7, day, 9 + i, 0, 0))).ToList();

            Assert.True(EventDBHelper.RegisterEventDateFromEventFile(master.EventMasterId, files));
            Assert.Equal("1.7-3.7 5.7-8.7", Dates(master));

            // A master with no dates of its own makes the registration return false.
            var empty = Master("no dates yet");
            Assert.False(EventDBHelper.RegisterEventDateFromEventFile(empty.EventMasterId, files));
        }

        [Fact]
        public void RemovingTheCoverFileFromAnEventClearsTheCover()
        {
            var cover = Import("cover.jpg", new DateTime(2033, 1, 1));
            var other = Import("other.jpg", new DateTime(2033, 1, 2));
            var master = Master("party", new DateTime(2033, 1, 1), new DateTime(2033, 1, 2));
            Assert.True(EventDBHelper.RegisterEventFiles(master.EventMasterId, new[] { cover, other }));
            // The cover is set only after both files have been registered to the event.
            CasperHelper.RegisterPrimaryFileObject(master, CasperHelper.GetFileObject(cover));

            // Removing the other file leaves the cover in place. Removing the cover itself clears
            // the path to an empty string, and after both removals no event files remain.
            EventDBHelper.UnregisterEventFiles(master.EventMasterId, new[] { other });
            Assert.Equal(cover, EventDBHelper.GetPrimaryImageFilePath(master.EventMasterId));
            EventDBHelper.UnregisterEventFiles(master.EventMasterId, new[] { cover });
            Assert.Equal(string.Empty, EventDBHelper.GetPrimaryImageFilePath(master.EventMasterId));
            Assert.Empty(CasperHelper.GetEventFileObjects(master));
        }

        [Fact]
        public void OpeningAnEventIsAnnouncedForRealIdsOnly()
        {
            var model = new CalendarCurrentDataModel();
            var raised = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            // An id of -1 raises nothing. An id of 0 raises "ChangeEventView", which is not the
            // setter's own name.
            model.ChangeEventViewId = -1;
            Assert.Empty(raised);
            model.ChangeEventViewId = 0;
            Assert.Equal(new[] { "ChangeEventView" }, raised);
        }
    }
}
