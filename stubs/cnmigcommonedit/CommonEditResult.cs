// Stand-in for the host application: results of the common edit framework.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public enum CommonEditResult
    {
        Success = 0,
        Failure,
        UnusableParams,
        EditOutOffMemory,
        EditFileControlError,
    }
}
