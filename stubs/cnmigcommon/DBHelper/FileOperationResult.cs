// Stand-in for the host application: how a file operation of the host ended.
namespace Selnevel.VeinApp.Helper.DBHelper
{
    public enum FileOperationResult
    {
        OK,
        Cancel,
        Failed,
    }
}
