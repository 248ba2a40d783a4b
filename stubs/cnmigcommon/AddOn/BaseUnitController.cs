// Stand-in for the host application: the host's controller, created by stubs/Host and the tests.
namespace Selnevel.VeinApp.Common.AddOn
{
    public class BaseUnitController : IBaseUnitController
    {
        public uint RequestProcess(RequestParam requestParam)
        {
            return Selnevel.VeinApp.Common.Defines.VAResultCode.Success(Selnevel.VeinApp.Common.Defines.VAResultCode.Module.AddOn);
        }
    }
}
