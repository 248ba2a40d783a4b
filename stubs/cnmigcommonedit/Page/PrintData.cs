// Stand-in for the host application: makes the print preview and the printed page of each page.
using System.Windows;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PrintData
    {
        public PrintData(PrintContentInfo contentInfo, PageManagerBase pageManager)
        {
            PrintInfo = contentInfo;
            PageManager = pageManager;
        }

        public PrintContentInfo PrintInfo { get; private set; }

        public PageManagerBase PageManager { get; private set; }

        public virtual uint MakePrintPreview(int pageNumber, int longSideSize, out FrameworkElement printPreview)
        {
            printPreview = null;
            if (PageManager == null || pageNumber <= 0 || pageNumber > PageManager.ManagedData.DetailData.Count)
            {
                return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.AddOnParamError);
            }
            var page = PageManager.CreatePage(true, longSideSize, PageManager.ManagedData.DetailData[pageNumber - 1].PageId);
            if (page == null)
            {
                return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.AddOnInstanceError);
            }
            page.RestorationSetting(PageUse.Edit);
            printPreview = page;
            return VAResultCode.Success(VAResultCode.Module.FlowManager);
        }

        public virtual uint MakePage(int pageNumber, out FrameworkElement printPage)
        {
            return MakePrintPreview(pageNumber, 0, out printPage);
        }
    }
}
