// Stand-in for the host application: the kinds of folder in an add-on's project.
namespace Selnevel.VeinApp.Common.AddOn.Defines
{
    public enum AddOnFolderType
    {
        Layout,
        Page,
    }
}
