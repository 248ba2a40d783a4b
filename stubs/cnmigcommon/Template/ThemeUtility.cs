// Stand-in for the host application: theme helpers.
namespace Selnevel.VeinApp.Helper.Template
{
    public static class ThemeUtility
    {
        public const string SubCategoryGCFold2Type2 = "GCFold2Type2";
    }
}
