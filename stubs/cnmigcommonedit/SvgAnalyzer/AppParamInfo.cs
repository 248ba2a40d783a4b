// Stand-in for the host application: the calendar settings the template analyser writes into the cells.
// The colours are kept in object fields so that the class loads under Mono.
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.SvgAnalyzer
{
    public class AppParamInfo
    {
        private object yearColor;
        private object monthColor;
        private object weekdayColor;
        private object saturdayColor;
        private object sundayColor;
        private object holidayColor;

        public string MakeYear { get; set; }
        public string MakeMonth { get; set; }
        public int MakePeriod { get; set; }
        public string OpeningWeek { get; set; }
        public string DayIndicationForm { get; set; }
        public string CalType { get; set; }
        public string YearFont { get; set; }
        public string MonthFont { get; set; }
        public string WeekFont { get; set; }
        public string DayFont { get; set; }
        public string YearIndicationForm { get; set; }
        public string MonthIndicationForm { get; set; }
        public string DefaultOpeningWeek { get; set; }
        public string DefaultYearFont { get; set; }
        public string DefaultMonthFont { get; set; }
        public string DefaultWeekFont { get; set; }
        public string DefaultDayFont { get; set; }
        public string DefaultYearColor { get; set; }
        public string DefaultMonthColor { get; set; }
        public string DefaultWeekdayColor { get; set; }
        public string DefaultSaturdayColor { get; set; }
        public string DefaultSundayColor { get; set; }
        public string DefaultHolidayColor { get; set; }

        public Brush YearColor { get { return (Brush)yearColor; } set { yearColor = value; } }
        public Brush MonthColor { get { return (Brush)monthColor; } set { monthColor = value; } }
        public Brush WeekdayColor { get { return (Brush)weekdayColor; } set { weekdayColor = value; } }
        public Brush SaturdayColor { get { return (Brush)saturdayColor; } set { saturdayColor = value; } }
        public Brush SundayColor { get { return (Brush)sundayColor; } set { sundayColor = value; } }
        public Brush HolidayColor { get { return (Brush)holidayColor; } set { holidayColor = value; } }
    }
}
