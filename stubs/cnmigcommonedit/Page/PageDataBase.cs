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
    }
}
