// Stand-in for the host application: the workshop settings of a category, one table kept as an XML file
// (schema included) in the category's folder. A new table has the columns OutSize, InSize and PaperSize.
using System.Data;
using System.IO;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Helper
{
    public static class WorkshopSettingsUtilities
    {
        /// <summary>
        /// Reads the table; where there is no file yet, an empty table when isCreate, else null.
        /// </summary>
        public static DataTable ReadWorkshopSettings(TargetType targetType, string categoryPath, bool isCreate)
        {
            var filePath = GetFilePath(targetType, categoryPath);
            if (File.Exists(filePath))
            {
                var table = new DataTable();
                table.ReadXml(filePath);
                return table;
            }
            if (!isCreate)
            {
                return null;
            }
            var newTable = new DataTable("WorkshopSettings");
            newTable.Columns.Add("OutSize", typeof(double));
            newTable.Columns.Add("InSize", typeof(double));
            newTable.Columns.Add("PaperSize", typeof(string));
            return newTable;
        }

        public static void MakeWorkshopSettings(DataTable table, TargetType targetType, string categoryPath)
        {
            Directory.CreateDirectory(categoryPath);
            table.WriteXml(GetFilePath(targetType, categoryPath), XmlWriteMode.WriteSchema);
        }

        private static string GetFilePath(TargetType targetType, string categoryPath)
        {
            return Path.Combine(categoryPath, "WorkshopSettings" + targetType + ".xml");
        }
    }
}
