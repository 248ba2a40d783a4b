// Stand-in for the host application: one picture slot or text box placed on a page.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class PageObjectData
    {
        public string PageId { get; set; }
    }
}
