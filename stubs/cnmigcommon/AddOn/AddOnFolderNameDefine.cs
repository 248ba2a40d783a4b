// Stand-in for the host application: the folders of an add-on's project.
namespace Selnevel.VeinApp.Common.AddOn.Defines
{
    public static class AddOnFolderNameDefine
    {
        public const string FolderNameWorkTop = "work";
    }
}
