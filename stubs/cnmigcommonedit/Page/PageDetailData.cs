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
            PageScrollBarH = pageScrollBarH;
            PageScrollBarV = pageScrollBarV;
            FitScaleFlg = fitScaleFlg;
            NowScale = nowScale;
        }

        public string PageLayout { get; set; }

        public double PageScrollBarH { get; set; }

        public double PageScrollBarV { get; set; }

        public double NowScale { get; set; }

        public bool FitScaleFlg { get; set; }
    }
}
