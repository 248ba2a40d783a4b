// Stand-in for the host application: the kind of an add-on's item.
namespace Selnevel.VeinApp.Common.Defines
{
    public enum VAItemType
    {
        MenuAction,
    }
}
