// Stand-in for the host application: theme helpers. The theme of a folder (or of the folder holding a
// file) is the "theme.xml" file in it: <theme SubCategory="Cal_1M" DisableEdit="..." PaperSize="A4"/>.
using System.IO;
using System.Xml.Linq;

namespace Selnevel.VeinApp.Helper.Template
{
    public static class ThemeUtility
    {
        public const string SubCategoryGCFold2Type2 = "GCFold2Type2";

        public const string ThemeFileName = "theme.xml";

        public static ThemeInfo GetTargetThemeInfo(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var folder = File.Exists(path) ? Path.GetDirectoryName(path) : path;
            var file = Path.Combine(folder, ThemeFileName);
            if (!File.Exists(file))
            {
                return null;
            }
            var root = XDocument.Load(file).Root;
            return new ThemeInfo { SubCategory = (string)root.Attribute("SubCategory"), DisableEdit = (string)root.Attribute("DisableEdit"), PaperSize = (string)root.Attribute("PaperSize") };
        }

        /// <summary>
        /// Names the alignment image of a template for a paper size and direction: "&lt;template&gt;_&lt;paper&gt;_&lt;direction&gt;.png".
        /// </summary>
        public static string GetPrtPositionBmpName(string cpxFileName, string paperSize, string paperDirection, string projectPath)
        {
            if (string.IsNullOrEmpty(cpxFileName))
            {
                return null;
            }
            return Path.GetFileNameWithoutExtension(cpxFileName) + "_" + paperSize + "_" + paperDirection + ".png";
        }
    }
}
