// Stand-in for the host application: tells a successful CommonEditResult.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public static class EditResultCode
    {
        public static bool IsSuccess(CommonEditResult result)
        {
            return result == CommonEditResult.Success;
        }
    }
}
