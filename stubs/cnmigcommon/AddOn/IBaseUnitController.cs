// Stand-in for the host application: the controller interface the host hands to each add-on.
namespace Selnevel.VeinApp.Common.AddOn
{
    public interface IBaseUnitController
    {
        uint RequestProcess(RequestParam requestParam);
    }
}
