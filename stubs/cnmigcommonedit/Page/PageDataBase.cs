// Stand-in for the host application: the data of an edit screen's pages.
using System.Collections.Generic;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageDataBase
    {
        public PageDataBase()
        {
            DetailData = new List<PageDetailData>();
        }

        public List<PageDetailData> DetailData { get; set; }

        public int GetPageDetailDataIndex(string pageId)
        {
            return DetailData.FindIndex(d => d.PageId == pageId);
        }

        public string CurrentPageId { get; set; }

        public virtual PageDetailData GetPageDetailData(string id, bool isClone)
        {
            var detail = DetailData.Find(d => d.PageId == id);
            if (detail == null || !isClone)
            {
                return detail;
            }
            return new PageDetailData
            {
                PageId = detail.PageId,
                PageLayout = detail.PageLayout,
                PageScrollBarH = detail.PageScrollBarH,
                PageScrollBarV = detail.PageScrollBarV,
                NowScale = detail.NowScale,
                FitScaleFlg = detail.FitScaleFlg,
            };
        }

        public virtual PageDataBase Clone()
        {
            return (PageDataBase)MemberwiseClone();
        }
    }
}
