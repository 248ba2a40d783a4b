// Stand-in for the host application: the project (a folder holding "<name>.vap") an edit screen works on.
using System.IO;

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
    }
}
