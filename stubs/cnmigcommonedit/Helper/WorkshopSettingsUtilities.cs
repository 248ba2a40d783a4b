// Stand-in for the host application: the workshop settings of a theme category, kept as a table in
// "workshop.xml" in the category folder. The edit screen's table (a disc label's ring sizes by paper) has the
// columns OutSize, InSize and PaperSize.
using System.Data;
using System.IO;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Helper
{
    public static class WorkshopSettingsUtilities
    {
        public const string FileName = "workshop.xml";

        private static readonly string[] CalendarColumns =
        {
            "ListDate", "ListYearMonth", "ListYearMonthIndex", "ListDayIndex", "ListWeekSetting",
            "ListWeekName", "ListHolidayName", "ListDateTime", "IsEveryMonth",
        };

        public static DataTable ReadWorkshopSettings(TargetType targetType, string categoryPath, bool createDefault)
        {
            var table = new DataTable(targetType.ToString());
            if (targetType == TargetType.Edit)
            {
                table.Columns.Add("OutSize", typeof(double));
                table.Columns.Add("InSize", typeof(double));
                table.Columns.Add("PaperSize", typeof(string));
            }
            else
            {
                foreach (var column in CalendarColumns)
                {
                    table.Columns.Add(column, typeof(string));
                }
            }
            var file = Path.Combine(categoryPath, FileName);
            if (File.Exists(file))
            {
                table.ReadXml(file);
            }
            return table;
        }

        public static void MakeWorkshopSettings(DataTable table, TargetType targetType, string categoryPath)
        {
            Directory.CreateDirectory(categoryPath);
            table.WriteXml(Path.Combine(categoryPath, FileName), XmlWriteMode.WriteSchema);
        }
    }
}
