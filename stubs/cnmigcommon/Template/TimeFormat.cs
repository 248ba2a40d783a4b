// Stand-in for the host application: a point in time or a time span of the auto layout.
namespace Selnevel.VeinApp.Helper.Template
{
    public class TimeFormat
    {
        public TimeFormat(int year, int month, int day, int hour, int minute, int second)
        {
            Year = year;
            Month = month;
            Day = day;
            Hour = hour;
            Minute = minute;
            Second = second;
        }

        public int Year { get; private set; }
        public int Month { get; private set; }
        public int Day { get; private set; }
        public int Hour { get; private set; }
        public int Minute { get; private set; }
        public int Second { get; private set; }

        public override string ToString()
        {
            return string.Format("{0:0000}/{1:00}/{2:00} {3:00}:{4:00}:{5:00}", Year, Month, Day, Hour, Minute, Second);
        }
    }
}
