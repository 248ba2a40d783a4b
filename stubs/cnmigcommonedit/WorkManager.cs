// Stand-in for the host application: lays the pages out from their templates.
using System.IO;
using System.Linq;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class WorkManager
    {
        protected virtual string OnLayoutInfoHack(string baseLayoutInfoXml, int pageIndex)
        {
            return baseLayoutInfoXml;
        }

        /// <summary>
        /// Names the template (.cpx) the project uses: the first one in its template/cpx folder.
        /// </summary>
        public string GetUsingCpxFileName(string projectPath)
        {
            var folder = Path.Combine(projectPath ?? string.Empty, "template", "cpx");
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.cpx").Select(Path.GetFileName).FirstOrDefault() : null;
        }
    }
}
