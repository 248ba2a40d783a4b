// Stand-in for the host application: theme helpers.
using System.IO;

namespace Selnevel.VeinApp.Helper.Template
{
    public static class ThemeUtility
    {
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
