/*
 * Holds the user's calendar print settings: the start year and month, the number of months, the
 * week layout, the fonts and colours for year, month, day and date text, and a file path. The
 * constructor starts from the current date, kept between 2012 and 2032, and fills in fixed
 * defaults. Clone builds a fresh default instance and then copies every setting across. The XML
 * attributes let XmlSerializer write and read this object.
 */
using System;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Windows;
namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
  /// <summary>
  /// XmlSerializer cannot write or read a subclass stored in a base-typed property unless it is
  /// declared here, so SolidColorBrush and MatrixTransform must be listed for the Brush properties.
  /// </summary>
  [Serializable]
  [XmlInclude(typeof(MatrixTransform))]
  [XmlInclude(typeof(SolidColorBrush))]
  public class CalendarPrintSettingData
  {
      /// <summary>
      /// Settings the user has not changed keep these defaults: a 12-month run from the clamped
      /// current month, weeks opening on Sunday, the Japanese day form, and no year or month
      /// indication.
      /// </summary>
      public CalendarPrintSettingData()
      {
          DateTime now = DateTime.Now;
          SetCalendarMakeYearMonth(now.Year, now.Month);

          this.MakePeriod = 12;
          this.OpeningWeek = OpeningWeek.Sunday;
          this.DayIndicationForm = DayIndicationForm.Japanese;
          // Font names start as empty strings, not null; Clone turns an empty name into null.
          this.YearFontFamily = "";
          // Colour brushes start as null here.
          this.YearTextColor = null;
          this.YearIndicationForm = YearIndicationForm.None;
          this.MonthFontFamily = "";
          this.MonthTextColor = null;
          this.MonthIndicationForm = MonthIndicationForm.None;
          this.DayFontFamily = "";
          this.DateFontFamily = "";
          this.WeekdaysTextColor = null;
          this.SaturdayTextColor = null;
          this.SundayTextColor = null;
          this.HolidayTextColor = null;
      }

      public int MakeYear { get; set; }
      public int MakeMonth { get; set; }
      public int MakePeriod { get; set; }
      public OpeningWeek OpeningWeek { get; set; }
      public DayIndicationForm DayIndicationForm { get; set; }
      public string YearFontFamily { get; set; }
      public Brush YearTextColor { get; set; }
      public YearIndicationForm YearIndicationForm { get; set; }
      public string MonthFontFamily { get; set; }
      public Brush MonthTextColor { get; set; }
      public MonthIndicationForm MonthIndicationForm { get; set; }
      public string DayFontFamily { get; set; }
      public string DateFontFamily { get; set; }
      public Brush WeekdaysTextColor { get; set; }
      public Brush SaturdayTextColor { get; set; }
      public Brush SundayTextColor { get; set; }
      public Brush HolidayTextColor { get; set; }
      public string FilePath { get; set; }


      /// <summary>
      /// A new default instance is built first, so the start month is recomputed from today and
      /// then overwritten with the copied values.
      /// </summary>
      public CalendarPrintSettingData Clone()
      {
          CalendarPrintSettingData result = new CalendarPrintSettingData();

          // Any empty or null string becomes null in the copy, so a fresh instance's "" font names
          // come back as null.
          result.DateFontFamily = string.IsNullOrEmpty(this.DateFontFamily) ? null : string.Copy(this.DateFontFamily);
          result.DayFontFamily = string.IsNullOrEmpty(this.DayFontFamily) ? null : string.Copy(this.DayFontFamily);
          result.DayIndicationForm = this.DayIndicationForm;
          result.FilePath = string.IsNullOrEmpty(this.FilePath) ? null : string.Copy(this.FilePath);
          // Brushes are copied by reference, so the clone and the original share the same Brush
          // objects.
          result.HolidayTextColor = this.HolidayTextColor;
          result.MakeMonth = this.MakeMonth;
          result.MakePeriod = this.MakePeriod;
          result.MakeYear = this.MakeYear;
          result.MonthFontFamily = string.IsNullOrEmpty(this.MonthFontFamily) ? null : string.Copy(this.MonthFontFamily);
          result.MonthIndicationForm = this.MonthIndicationForm;
          result.MonthTextColor = this.MonthTextColor;
          result.OpeningWeek = this.OpeningWeek;
          result.SaturdayTextColor = this.SaturdayTextColor;
          result.SundayTextColor = this.SundayTextColor;
          result.WeekdaysTextColor = this.WeekdaysTextColor;
          result.YearFontFamily = string.IsNullOrEmpty(this.YearFontFamily) ? null : string.Copy(this.YearFontFamily);
          result.YearIndicationForm = this.YearIndicationForm;
          result.YearTextColor = this.YearTextColor;
 
          return result;

      }

      /// <summary>
      /// Uses the given year and month only when the year is in the supported range. For example,
      /// 2020 and 3 give March 2020, while 2035 gives January 2012.
      /// </summary>
      private void SetCalendarMakeYearMonth(int nowYear, int nowMonth)
      {
          this.MakeYear = 2012;
          this.MakeMonth = 1;

          // Both bounds are inclusive, so 2012 and 2032 are both accepted as given.
          if (2012 <= nowYear && nowYear <= 2032)
          {
              this.MakeYear = nowYear;
              this.MakeMonth = nowMonth;
          }
          else
          {
            this.MakeYear = 2012;
            this.MakeMonth = 1;
          }
      }
 }
}
