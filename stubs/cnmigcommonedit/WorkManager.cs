// Stand-in for the host application: lays the pages out from their templates.
using System.Collections.Generic;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class WorkManager
    {
        protected virtual string OnLayoutInfoHack(string baseLayoutInfoXml, int pageIndex)
        {
            return baseLayoutInfoXml;
        }

        public void SetupPageLayoutDetail(string resultFolderPath, PageView page, string pageId, bool isQualityHigh, int decodePixelSize)
        {
        }

        public void ChangePageWork(string layout, string pageId, IList<string> imagePathList, string category, Situation situation, FlowType type)
        {
        }
    }
}
