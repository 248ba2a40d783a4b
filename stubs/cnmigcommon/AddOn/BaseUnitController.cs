// Stand-in for the host application: the host's controller, created by stubs/Host and the tests.
namespace Selnevel.VeinApp.Common.AddOn
{
    public class BaseUnitController : IBaseUnitController
    {
    }
}
