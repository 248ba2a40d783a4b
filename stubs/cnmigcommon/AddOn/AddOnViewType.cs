// Stand-in for the host application: the kinds of view an add-on hands to the host.
namespace Selnevel.VeinApp.Common.AddOn.Defines
{
    public enum AddOnViewType
    {
        AddOnMainViewModel,
        ContentAreaControl,
        FileMenuControl,
        DetailWorkShopView,
        DetailControlView,
    }
}
