// Stand-in for the host application: the folders of an add-on's project.
using System.IO;

namespace Selnevel.VeinApp.Common.AddOn.Defines
{
    public static class AddOnFolderNameDefine
    {
        public const string FolderNameWorkTop = "work";

        public static string GetFolderPath(AddOnFolderType folderType)
        {
            return Path.Combine(FolderNameWorkTop, folderType.ToString().ToLowerInvariant());
        }
    }
}
