// Stand-in for the host application: makes the print preview and the printed page of each page.
// State of WPF types is kept in object fields so that the class loads under Mono.
using System.Windows;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PrintData
    {
        protected bool _isInitialized;

        private object currentPageView;

        public PrintData(PrintContentInfo contentInfo, PageManagerBase pageManager)
        {
            PrintInfo = contentInfo;
            PageManager = pageManager;
            _isInitialized = contentInfo != null && pageManager != null;
        }

        public PrintContentInfo PrintInfo { get; private set; }

        public PageManagerBase PageManager { get; private set; }

        public bool IsQualityHigh { get; set; }

        public PageView CurrentPageView
        {
            get { return (PageView)currentPageView; }
            set { currentPageView = value; }
        }

        public void DestroyPage()
        {
            if (CurrentPageView != null)
            {
                CurrentPageView.Uninitialize();
                CurrentPageView = null;
            }
        }

        public virtual uint MakePrintPreview(int pageNumber, int longSideSize, out FrameworkElement printPreview)
        {
            printPreview = null;
            if (!_isInitialized || pageNumber <= 0 || pageNumber > PageManager.ManagedData.DetailData.Count)
            {
                return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.InvalidArgument);
            }
            DestroyPage();
            CurrentPageView = PageManager.CreatePage(IsQualityHigh, longSideSize, PageManager.ManagedData.DetailData[pageNumber - 1].PageId);
            if (CurrentPageView != null)
            {
                CurrentPageView.RestorationSetting(PageUse.System);
            }
            printPreview = CurrentPageView;
            return VAResultCode.Success(VAResultCode.Module.FlowManager);
        }

        public virtual uint MakePage(int pageNumber, out FrameworkElement printPage)
        {
            IsQualityHigh = true;
            return MakePrintPreview(pageNumber, 0, out printPage);
        }
    }
}
