// Stand-in for the host application: results and messages of the common edit framework.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public enum CommonEditResult
    {
        Success = 0,
        Failure,
        FolderNotFound,
        UnusableParams,
        EditOutOffMemory,
        EditFileControlError,
        ErrorCreateCalendarWorkFile = 0x201,
        ErrorOutOfMemory = 0x202,
        CreateChangeMonthErroMsg = 0x203,
    }
}
