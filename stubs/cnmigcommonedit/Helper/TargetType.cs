// Stand-in for the host application: which screen's workshop settings are meant.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Helper
{
    public enum TargetType
    {
        Edit,
    }
}
