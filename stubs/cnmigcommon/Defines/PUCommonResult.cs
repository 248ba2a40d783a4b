// Stand-in for the host application: the module code of the printing results.
namespace Selnevel.VeinApp.Common.Defines
{
    public static class PUCommonResult
    {
        public const uint ModuleCode = 3;
    }
}
