// Stand-in for the host application: the project (a folder holding "<name>.vap") an edit screen works on.
using System;
using System.IO;
using System.Linq;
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
        /// in template/cpx and, as the theme's layout that the layout dialog offers, in work/layout; the template's alignment
        /// images (one per paper and direction) go into template/cpx/thmb.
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
            foreach (var templateFolder in new[] { Path.Combine("template", "cpx"), AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Layout) })
            {
                CopyResource("Templates." + template, Path.Combine(folder.FullName, templateFolder), template);
            }
            foreach (var image in typeof(ProjectManager).Assembly.GetManifestResourceNames().Where(name => name.StartsWith("Templates.thmb." + Path.GetFileNameWithoutExtension(template) + "_", StringComparison.Ordinal)))
            {
                CopyResource(image, Path.Combine(folder.FullName, "template", "cpx", "thmb"), image.Substring("Templates.thmb.".Length));
            }
        }

        /// <summary>
        /// Writes the file the host ships (an embedded resource) into the folder under the name.
        /// </summary>
        private static void CopyResource(string resourceName, string folder, string fileName)
        {
            using (var source = typeof(ProjectManager).Assembly.GetManifestResourceStream(resourceName))
            using (var file = File.Create(Path.Combine(Directory.CreateDirectory(folder).FullName, fileName)))
            {
                source.CopyTo(file);
            }
        }
    }
}
