/*
 * Holds the display values for one row of a date list: text fields, indexes, a DateTime, and a
 * flag named IsEveryMonth.
 */
using System;

namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
	public class ListViewData
	{
		public string ListDate { get; set; }
		public string ListYearMonth { get; set; }
		public int ListYearMonthIndex { get; set; }
		public int ListDayIndex { get; set; }
		public int ListWeekSetting { get; set; }
		public string ListWeekName { get; set; }
		public string ListHolidayName { get; set; }
		public DateTime ListDateTime { get; set; }
		public bool IsEveryMonth { get; set; }

		/// <summary>
		/// A new instance has null strings, zero indexes, false for IsEveryMonth, and
		/// DateTime.MinValue for ListDateTime.
		/// </summary>
		public ListViewData()
		{
		}
	}
}
