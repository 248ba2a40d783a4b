// Stand-in for the host application: a template category; handed on to the layout as it is.
namespace Selnevel.VeinApp.Helper.Template
{
    public class Category
    {
    }
}
