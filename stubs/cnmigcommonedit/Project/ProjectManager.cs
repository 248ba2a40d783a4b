// Stand-in for the host application: the project (a folder holding "<name>.vap") an edit screen works on.
using System.IO;
using System.Xml.Linq;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Project
{
    public class ProjectManager
    {
        public ProjectManager(ResourceSelector resourceSelector, IAddOnMainAccessor addOnMainAccessor)
        {
        }

        public DirectoryInfo ProjectRootDirectory { get; set; }

        public bool LoadProject(string projectName, bool isReadOnly, bool isPreview)
        {
            return ProjectRootDirectory != null
                && File.Exists(Path.Combine(ProjectRootDirectory.FullName, projectName + ".vap"));
        }

        /// <summary>
        /// Makes a new project in the folder as the host does: its empty page folder, its theme (the sub-category,
        /// when the add-on's themes have one, and the paper) and the layout template the host ships for that theme,
        /// in template/cpx.
        /// </summary>
        public static void CreateNewProject(DirectoryInfo folder, string subCategory, string paperSize)
        {
            Directory.CreateDirectory(Path.Combine(folder.FullName, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Page)));
            var theme = new XElement("theme", new XAttribute("PaperSize", paperSize));
            if (subCategory != null)
            {
                theme.SetAttributeValue("SubCategory", subCategory);
            }
            theme.Save(Path.Combine(folder.FullName, ThemeUtility.ThemeFileName));
            var template = (subCategory ?? "Plain") + ".cpx";
            var templateFolder = Directory.CreateDirectory(Path.Combine(folder.FullName, "template", "cpx"));
            using (var source = typeof(ProjectManager).Assembly.GetManifestResourceStream("Templates." + template))
            using (var file = File.Create(Path.Combine(templateFolder.FullName, template)))
            {
                source.CopyTo(file);
            }
        }
    }
}
