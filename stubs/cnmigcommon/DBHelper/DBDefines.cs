// Stand-in for the host application: values of the host's library database.
namespace Selnevel.VeinApp.Helper.DBHelper
{
    public static class DBDefines
    {
        public const int FileStateUnanalyzed = 1;
    }
}
