// Stand-in for the host application: the base of the items (buttons, menu entries) an add-on hands to the host.
namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class VAItemBase
    {
        public bool CanChildren { get; set; }
    }
}
