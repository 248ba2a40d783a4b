// Stand-in for the host application: the data of one page.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageDetailData
    {
        public string PageId { get; set; }
    }
}
