// Stand-in for the host application: the theme a project is made with.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class ThemeInfo
    {
        public string SubCategory { get; set; }
    }
}
