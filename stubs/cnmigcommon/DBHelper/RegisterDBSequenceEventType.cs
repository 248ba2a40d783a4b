// Stand-in for the host application: the stage of the host's database registration a notice tells of.
namespace Selnevel.VeinApp.Helper.DBHelper
{
    public enum RegisterDBSequenceEventType
    {
        RegisteringAfterImportEval,
        RegisteringNotInterruptible,
    }
}
