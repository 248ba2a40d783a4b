// Stand-in for the host application: the workshop settings of a theme category, kept as a table in
// "workshop.xml" in the category folder.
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
            foreach (var column in CalendarColumns)
            {
                table.Columns.Add(column, typeof(string));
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
