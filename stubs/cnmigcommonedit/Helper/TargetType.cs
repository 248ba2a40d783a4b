// Stand-in for the host application: the kinds of workshop settings.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Helper
{
    public enum TargetType
    {
        Calendar,
        Edit,
    }
}
