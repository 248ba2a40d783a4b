// Stand-in for the host application: results of the detail view's operations.
namespace Selnevel.VeinApp.Helper.DetailView
{
    public enum DetailViewErrorCode
    {
        Ok,
        Failed,
    }
}
