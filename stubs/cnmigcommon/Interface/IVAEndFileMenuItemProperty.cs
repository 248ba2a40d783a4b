// Stand-in for the host application: marks the view model of an add-on's file menu.
namespace Selnevel.VeinApp.Common.Interface
{
    public interface IVAEndFileMenuItemProperty
    {
    }
}
