// Stand-in for the host application: the results of the printing module.
namespace Selnevel.VeinApp.Common.Defines
{
    public enum SubErrorCode : uint
    {
        Success = 0,
        OutOfMemory = 0x201,
    }
}
