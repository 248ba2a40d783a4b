// Stand-in for the host application: what a page view is used for.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public enum PageUse
    {
        System,
        Edit,
    }
}
