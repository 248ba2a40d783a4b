// Stand-in for the host application: the data of one page.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageDetailData
    {
        public string PageId { get; set; }

        public PageDetailData()
        {
        }

        public PageDetailData(string pageId, string pageLayout, int pageScrollBarH, int pageScrollBarV, bool fitScaleFlg, int nowScale)
        {
            PageId = pageId;
            PageLayout = pageLayout;
        }

        public string PageLayout { get; set; }
    }
}
