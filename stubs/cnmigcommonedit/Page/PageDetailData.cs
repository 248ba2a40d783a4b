// Stand-in for the host application: the data of one page.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageDetailData
    {
        public string PageId { get; set; }

        public string PageLayout { get; set; }

        public double PageScrollBarH { get; set; }

        public double PageScrollBarV { get; set; }

        public double NowScale { get; set; }

        public bool FitScaleFlg { get; set; }
    }
}
