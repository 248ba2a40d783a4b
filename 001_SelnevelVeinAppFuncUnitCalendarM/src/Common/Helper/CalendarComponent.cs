/*
 * Date arithmetic for a month-grid calendar whose weeks run Monday to Sunday. CalendarLayoutUtil
 * maps a date to a grid column (weekday, Monday = 0) and row (week of its month, first week = 1),
 * and turns a date range into a column span, relying on DateUtil for the month start and the
 * inclusive day count. DateUtil tests whether a date starts or ends its month or week, walks to
 * week bounds clipped to the month, finds month bounds, tests inclusive ranges, steps by days or
 * weeks and formats dates. Week boundaries derive from the private WEEK_START field.
 */
using System;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    /// <summary>
    /// カレンダー要素操作ユーティリティ
    /// </summary>
    internal static class CalendarLayoutUtil
    {
        /// <summary>
        /// 行取得
        /// </summary>
        /// <param name="target">日付</param>
        /// <returns></returns>
        public static int GetRow(DateTime target)
        {
            int rowIndex = 0;
            int day = target.Day;
            int column = CalendarLayoutUtil.GetColumn(DateUtil.GetMonthStartDay(target));
            // The day is shifted by the column of the month's first day, so integer division by 7
            // gives the zero-based week and +1 makes the first week row 1. If the 1st is a Friday
            // (column 4), the 15th gives 15 + 4 − 1 = 18, 18 / 7 = 2, row 3; the 4th, a Monday,
            // gives 7 / 7 = 1, row 2.
            day += column - 1;
            rowIndex = day / DateUtil.DayOfWeekCount;
            rowIndex = rowIndex + 1;

            return rowIndex;
        }


        /// <summary>
        /// 列取得
        /// </summary>
        /// <param name="target">日付</param>
        /// <returns></returns>
        public static int GetColumn(DateTime target)
        {
            // All seven weekdays are listed, so the -1 below is never returned; this table matches
            // WEEK_START only while that stays Monday.
            var DAYOFWEEK_TO_COLUMN = new[] { 
                new { dayOfWeek = DayOfWeek.Monday   , column = 0 }, 
                new { dayOfWeek = DayOfWeek.Tuesday  , column = 1 }, 
                new { dayOfWeek = DayOfWeek.Wednesday, column = 2 }, 
                new { dayOfWeek = DayOfWeek.Thursday , column = 3 }, 
                new { dayOfWeek = DayOfWeek.Friday   , column = 4 }, 
                new { dayOfWeek = DayOfWeek.Saturday , column = 5 }, 
                new { dayOfWeek = DayOfWeek.Sunday   , column = 6 },};

            int result = -1;

            DayOfWeek dayOfWeek = target.DayOfWeek;
            foreach (var item in DAYOFWEEK_TO_COLUMN)
            {
                if (dayOfWeek == item.dayOfWeek)
                {
                    result = item.column;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 列幅取得
        /// </summary>
        /// <param name="startDate">開始位置</param>
        /// <param name="endDate">終了位置</param>
        /// <returns></returns>
        public static int GetColumnSpan(DateTime startDate, DateTime endDate)
        {
            // Inclusive count, so Monday to Wednesday spans 3 columns; a start after the end gives
            // 0.
            int columnSpan = DateUtil.GetDays(startDate, endDate);

            return columnSpan;
        }

    }

    public static class DateUtil
    {
        /// <summary>
        /// 週の数
        /// </summary>
        public static readonly int DayOfWeekCount = 7;

        /// <summary>
        /// 月初判断
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static bool IsMonthStart(DateTime param)
        {
            #region 日付操作

            // A date starts its month exactly when the previous day has another month number; the
            // 1st of January gives December, so true. DateTime.MinValue makes AddDays throw.
            DateTime targetDate = param.AddDays(DECREMENT_DAY);

            #endregion

            if (param.Month != targetDate.Month)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 月末判断
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static bool IsMonthEnd(DateTime param)
        {
            #region 日付操作

            // Mirror of IsMonthStart; the next-day test also covers February in leap years.
            DateTime targetDate = param.AddDays(INCREMENT_DAY);

            #endregion

            if (param.Month != targetDate.Month)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 週初判断
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static bool IsWeekStart(DateTime param)
        {
            if (param.DayOfWeek == WeekStart)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 週末判断
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static bool IsWeekEnd(DateTime param)
        {
            if (param.DayOfWeek == WeekEnd)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 日数取得 ※開始と終了を含む
        /// </summary>
        /// <param name="startDate">開始</param>
        /// <param name="endDate">終了</param>
        /// <returns></returns>
        public static System.Int32 GetDays(DateTime startDate, DateTime endDate)
        {
            if (startDate.CompareTo(endDate) > 0)
            {
                return 0;
            }

            // The Days part of the TimeSpan drops any partial day, so times matter: 10:00 to 09:00
            // two days later is 1 day 23 hours, giving 2, not 3. Equal dates give 1.
            int result = endDate.Subtract(startDate).Days + 1;

            return result;
        }

        /// <summary>
        /// 月内の週初日取得
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static DateTime GetWeekStartDayInMonth(DateTime param)
        {
            DateTime start = param;

            // Steps back until a Monday or the 1st; a Monday is at most six days back, so seven
            // passes suffice. If the 1st is a Friday, the 3rd walks back to the 1st, not into the
            // previous month.
            for (int i = 0; i < 7; i++)
            {
                if (IsWeekStart(start) || IsMonthStart(start))
                {
                    break;
                }

                start = DecrementDays(start);
            }

            return start;
        }

        /// <summary>
        /// 月内の週末日取得
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static DateTime GetWeekEndDayInMonth(DateTime param)
        {
            DateTime end = param;

            // Stops at the week end or the month's last day, so the result never leaves the month
            // of param.
            for (int i = 0; i < 7; i++)
            {
                if (IsWeekEnd(end) || IsMonthEnd(end))
                {
                    break;
                }

                end = end.AddDays(DateUtil.INCREMENT_DAY);
            }

            return end;
        }

        /// <summary>
        /// 翌週初日取得
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static DateTime GetNextWeekStartDayInMonth(DateTime param)
        {
            // The day after the clipped week end, so it can fall in the next month: if a month
            // ends on a Wednesday, a date in that last week gives the following Thursday, the next
            // month's 1st.
            DateTime start = IncrementDays(GetWeekEndDayInMonth(param));

            return start;
        }

        /// <summary>
        /// 月初取得
        /// </summary>
        /// <param name="date">日付</param>
        /// <returns></returns>
        public static DateTime GetMonthStartDay(DateTime date)
        {
            DateTime result = GetMonthStartDay(date.Year, date.Month);

            return result;
        }

        /// <summary>
        /// 月初取得
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <returns></returns>
        public static DateTime GetMonthStartDay(int year, int month)
        {
            DateTime start = new DateTime(year, month, 1);

            return start;
        }

        /// <summary>
        /// 月末取得
        /// </summary>
        /// <param name="date">日付</param>
        /// <returns></returns>
        public static DateTime GetMonthEndDay(DateTime date)
        {
            // DaysInMonth returns 28 or 29 for February; building the date directly also drops the
            // time of day.
            DateTime end = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));

            return end;
        }

        /// <summary>
        /// 次月月初取得
        /// </summary>
        /// <param name="date">日付</param>
        /// <returns></returns>
        public static DateTime GetNextMonthStartDay(DateTime date)
        {
            // Going to day 1 before adding a month avoids AddMonths clamping a day such as the
            // 31st; December rolls over to January of the next year.
            DateTime result = new DateTime(date.Year, date.Month, 1).AddMonths(1);

            return result;
        }


        /// <summary>
        /// 含包判定
        /// </summary>
        /// <param name="target">判定対象</param>
        /// <param name="start">包含元Start</param>
        /// <param name="end">包含元End</param>
        /// <returns></returns>
        public static bool IsContainsDay(DateTime target, DateTime start, DateTime end)
        {
            // Inclusive at both ends and compares time too, so an end at midnight excludes later
            // times that day.
            return target.CompareTo(start) >= 0 && target.CompareTo(end) <= 0;
        }

        /// <summary>
        /// 含月判定
        /// </summary>
        /// <param name="target">判定対象</param>
        /// <param name="start">包含元Start</param>
        /// <param name="end">包含元End</param>
        /// <returns></returns>
        public static bool InMonth(DateTime target, DateTime start, DateTime end)
        {
            // Years and months are compared as one year-month value, so for a range from Nov 2023
            // to Feb 2024 a target in Dec 2023 is inside.
            return InYear(target, start, end) && start.Year * 12 + start.Month <= target.Year * 12 + target.Month && target.Year * 12 + target.Month <= end.Year * 12 + end.Month;
        }

        /// <summary>
        /// 含年判定
        /// </summary>
        /// <param name="target">判定対象</param>
        /// <param name="start">包含元Start</param>
        /// <param name="end">包含元End</param>
        /// <returns></returns>
        public static bool InYear(DateTime target, DateTime start, DateTime end)
        {
            return start.Year <= target.Year && target.Year <= end.Year;
        }

        /// <summary>
        /// 翌日取得
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static DateTime IncrementDays(DateTime param)
        {
            return param.AddDays(INCREMENT_DAY);
        }

        /// <summary>
        /// 翌週取得
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static DateTime IncrementWeeks(DateTime param)
        {
            return param.AddDays(DayOfWeekCount);
        }

        /// <summary>
        /// 前日取得
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static DateTime DecrementDays(DateTime param)
        {
            return param.AddDays(DECREMENT_DAY);
        }

        /// <summary>
        /// 前週取得
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns></returns>
        public static DateTime DecrementWeeks(DateTime param)
        {
            return param.AddDays(0 - DayOfWeekCount);
        }

        /// <summary>
        /// Only the week start is stored; WeekEnd is computed from it.
        /// </summary>
        private static DayOfWeek WEEK_START = DayOfWeek.Monday;
        /// <summary>
        /// 週初
        /// </summary>
        public static DayOfWeek WeekStart
        {
            get { return DateUtil.WEEK_START; }
        }

        /// <summary>
        /// 週限界の最小値
        /// </summary>
        public static readonly DayOfWeek DayOfWeekMinValue = DayOfWeek.Sunday;
        /// <summary>
        /// 週限界の最大値
        /// </summary>
        public static readonly DayOfWeek DayOfWeekMaxValue = DayOfWeek.Saturday;
        /// <summary>
        /// 週終了
        /// </summary>
        public static DayOfWeek WeekEnd
        {
            get
            {
                return DateUtil.GetWeekEnd();
            }
        }

        private static DayOfWeek GetWeekEnd()
        {
            // The week end is the weekday before the start: Monday (1) − 1 gives Sunday (0). A
            // Sunday start would give −1, below DayOfWeekMinValue, and wrap to Saturday.
            DayOfWeek val = (DayOfWeek)((int)DateUtil.WEEK_START - 1);
            if (val < DateUtil.DayOfWeekMinValue)
            {
                val = DayOfWeekMaxValue;
            }

            return val;
        }

        /// <summary>
        /// Double because DateTime.AddDays takes a double; ±1 steps exactly one day.
        /// </summary>
        private static double INCREMENT_DAY = 1;
        private static double DECREMENT_DAY = -1;

        /// <summary>
        /// Converts DateTime to string
        /// </summary>
        public static string GetDateString(DateTime date)
        {
            string result = string.Empty;
            try
            {
                // "d" is the current culture's short date pattern. If formatting throws, for
                // example for a date outside that culture's calendar range, the invariant culture
                // with "yyyy/M/d" is used instead.
                result = date.ToString("d", System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                result = date.ToString("yyyy/M/d", System.Globalization.CultureInfo.InvariantCulture);
            }

            return result;
        }
    }
}
