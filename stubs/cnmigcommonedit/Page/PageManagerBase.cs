// Stand-in for the host application: the pages of an edit screen.
// State of WPF types is kept in object fields so that derived classes load under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Commands;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.Helper.Printing;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageManagerBase
    {
        private object currentPage;

        public PageView CurrentPage
        {
            get { return (PageView)currentPage; }
            set { currentPage = value; }
        }

        public PageDataBase ManagedData { get; set; } = new PageDataBase();

        public DataManagerBase DataManager { get; private set; }

        public string DefaultLayoutPath { get; set; }

        public WorkManager WorkManager { get; private set; }

        public Func<WorkManager> CreateWorkManager { get; set; }

        public virtual bool Initialize(DataManagerBase parent, string addOnPath)
        {
            DataManager = parent;
            // An add-on that makes no work manager of its own gets the host's plain one.
            WorkManager = CreateWorkManager != null ? CreateWorkManager() : new WorkManager();
            WorkManager.Owner = this;
            // The project's layout template (template/cpx) makes its pages; their thumbnails go to work/thumbnail.
            var layout = WorkManager.GetUsingCpxFileName(parent.ProjectSavePath);
            if (layout != null)
            {
                DefaultLayoutPath = Path.Combine(parent.ProjectSavePath, "template", "cpx", layout);
            }
            if (parent.ProjectSavePath != null)
            {
                ThumbnailPath = Path.Combine(parent.ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, "thumbnail");
                // The page works the project has are read as it opens.
                WorkManager.CreateAllWorkData(ResultFolderPath);
            }
            return true;
        }

        private string resultFolderPath;

        /// <summary>
        /// The folder of the page works: the project's folder unless the host sets another.
        /// </summary>
        public string ResultFolderPath
        {
            get { return resultFolderPath ?? (DataManager == null ? null : DataManager.ProjectSavePath); }
            set { resultFolderPath = value; }
        }

        public string SelectCategory { get; set; }

        public CreateNewPageWorkDelegate CreateNewPageWorkMethod { get; set; }

        // SortPageId and ChangePageLayout stand before the virtual methods whose signatures name WPF types:
        // Mono reads the base's virtual methods in order when it matches an override, so a class that
        // overrides them still loads there.
        public virtual IList<string> SortPageId(IList<string> pageIdList)
        {
            return pageIdList;
        }

        /// <summary>
        /// Replaces the layout of the pages: the pages as they were are kept for the undo step of the number, each
        /// page's work is made anew from the template's page designs, and the template makes the pages from now on.
        /// </summary>
        public virtual void ChangePageLayout(string layoutPath, int undoNumber, IList<string> imagePathList)
        {
            if (undoNumber > 0)
            {
                var before = ManagedData.Clone();
                before.DetailData = ManagedData.DetailData.Select(d => ManagedData.GetPageDetailData(d.PageId, true)).ToList();
                DataManager.UndoPageData[undoNumber] = new PageUndoData(before, DeletePageId);
            }
            DefaultLayoutPath = layoutPath;
            var designs = TemplateUtility.CreateDesignXmlList(layoutPath);
            IList<string> pageIds;
            WorkManager.GetExistPageIdList(ResultFolderPath, ManagedData.DetailData.Select((d, i) => designs[i % designs.Count]).ToList(), out pageIds);
            foreach (var detail in ManagedData.DetailData)
            {
                detail.PageLayout = Path.GetFileName(layoutPath);
            }
            if (CurrentPage != null)
            {
                ShowPage(CurrentPage.PageId);
            }
        }

        public void RedrawPageThumbnail(string pageId)
        {
        }

        public const int SVGPageThumbnailLongSize = 256;

        public const int SVGQualityLowLongSize = 1024;

        private object documentView;

        private object createPageView;

        public DocumentView DocumentView
        {
            get { return (DocumentView)documentView; }
            set { documentView = value; }
        }

        public CreatePageViewDelegate CreatePageView
        {
            get { return (CreatePageViewDelegate)createPageView; }
            set { createPageView = value; }
        }

        public Func<IList<string>, double, double, bool, double, bool> CreatePageDetailDataAndThumbnail { get; set; }

        public Func<int, bool> UpdateSavePageThumbnail { get; set; }

        public VAPaperSize PaperSize { get; set; }

        public Size PageSize { get; set; }

        public string ThumbnailPath { get; set; }

        public string DeletePageId { get; set; }

        public string CurrentPageLayoutName
        {
            get
            {
                var detail = CurrentPage == null ? null : ManagedData.GetPageDetailData(CurrentPage.PageId, false);
                return detail == null ? null : detail.PageLayout;
            }
        }

        public BackgroundSettingData GetBackgroundSettingData(string pageId)
        {
            return new BackgroundSettingData();
        }

        public virtual VAImage CreateThumbnail(params string[] pageId)
        {
            return null;
        }

        /// <summary>
        /// Writes the thumbnail as a PNG file.
        /// </summary>
        public CommonEditResult SavePageThumbnail(VAImage image, string path)
        {
            try
            {
                var visual = new DrawingVisual();
                using (var context = visual.RenderOpen())
                {
                    context.DrawImage(image.Source, new Rect(0, 0, image.Width, image.Height));
                }
                var bitmap = new RenderTargetBitmap((int)Math.Ceiling(image.Width), (int)Math.Ceiling(image.Height), 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(visual);
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var stream = File.Create(path))
                {
                    encoder.Save(stream);
                }
                return CommonEditResult.Success;
            }
            catch (Exception)
            {
                return CommonEditResult.Failure;
            }
        }

        public virtual PageView CreatePage(bool isQualityHigh, int decodePixelSize, params string[] pageId)
        {
            if (pageId == null || pageId.Length < 1)
            {
                return null;
            }
            var size = new Size(UnitConverter.ToPX(PageSize.Width), UnitConverter.ToPX(PageSize.Height));
            var page = CreatePageView != null ? CreatePageView(pageId[0], size) : new PageView();
            if (CreatePageView == null)
            {
                page.Initialize(this, pageId[0], size, GetBackgroundSettingData(pageId[0]));
            }
            if (WorkManager != null)
            {
                WorkManager.SetupPageLayoutDetail(ResultFolderPath, page, pageId[0], isQualityHigh, decodePixelSize);
            }
            return page;
        }

        public virtual bool RestorationCurrentPage(params string[] pageId)
        {
            CurrentPage = CreatePage(false, SVGQualityLowLongSize, pageId);
            return CurrentPage != null;
        }

        /// <summary>
        /// Makes the page the current page (the add-on's RestorationCurrentPage, which may make a spread of it) and
        /// puts it into the document view.
        /// </summary>
        public void ShowPage(string pageId)
        {
            if (!RestorationCurrentPage(pageId))
            {
                return;
            }
            ManagedData.CurrentPageId = CurrentPage.PageId;
            if (DocumentView != null && DocumentView.SetPage != null)
            {
                DocumentView.SetPage(CurrentPage);
            }
            else if (DocumentView != null)
            {
                DocumentView.PaperVisibleArea.Child = CurrentPage;
            }
        }

        public void UpdateThumbnail(string pageId, bool isAll)
        {
            if (UpdateSavePageThumbnail != null)
            {
                UpdateSavePageThumbnail(ManagedData.GetPageDetailDataIndex(pageId));
            }
        }

        public virtual void SetSlotAllowDrop(bool value)
        {
            if (CurrentPage != null)
            {
                foreach (var slot in CurrentPage.PictureSlotList)
                {
                    slot.AllowDrop = value;
                }
            }
        }

        /// <summary>
        /// Makes the page's work again from its layout (PageLayout), with the pictures, and redraws its thumbnail.
        /// </summary>
        public void SetPageLayout(string pageId, IList<string> imagePathList)
        {
            var detail = ManagedData.GetPageDetailData(pageId, false);
            if (detail != null && WorkManager != null)
            {
                WorkManager.ChangePageWork(detail.PageLayout, pageId, imagePathList, SelectCategory, Situation.AutoLayout, FlowType.None);
                UpdateThumbnail(pageId, false);
            }
        }

        public void SetRialControl(PageView page)
        {
        }

        public void ExecImageFixUIOff(PageView page, object imageCorrection)
        {
        }

        /// <summary>
        /// Lays the pictures out on the current page again (into its present work) and shows it.
        /// </summary>
        public virtual void ExecAutoFlow(IList<string> imagePathList, FlowType type)
        {
            var detail = CurrentPage == null ? null : ManagedData.GetPageDetailData(CurrentPage.PageId, false);
            if (detail != null && WorkManager != null && imagePathList != null && imagePathList.Count > 0)
            {
                WorkManager.ChangePageWork(null, detail.PageId, imagePathList, SelectCategory, Situation.AutoLayout, type);
                UpdateThumbnail(detail.PageId, false);
                ShowPage(detail.PageId);
            }
        }

        public virtual void UndoPageLayout(int undoNumber, int redoNumber)
        {
        }

        public virtual void RedoPageLayout(int undoNumber, int redoNumber)
        {
        }

        public virtual PageDataBase ExtractionData()
        {
            return ManagedData;
        }

        public virtual int CountPrintPage()
        {
            return ManagedData.DetailData.Count;
        }

        /// <summary>
        /// Keeps the pages' data as it was before a change: its undo command brings it back.
        /// </summary>
        public void StackUndoCommand(PageDataBase pageData, bool isRedo)
        {
            DataManager.StackUndoCommand(new UndoCommand { Number = DataManager.GetUndoNumber, UndoExecuteMethod = number => RestorePageData(pageData, true) }, isRedo);
        }

        /// <summary>
        /// Puts the kept page data back, stacks the present data for the opposite command and has the
        /// current page take the data (RestorationSetting).
        /// </summary>
        private void RestorePageData(PageDataBase pageData, bool isUndo)
        {
            var present = ExtractionData();
            ManagedData = pageData;
            if (isUndo)
            {
                DataManager.StackRedoCommand(new RedoCommand { Number = DataManager.GetRedoNumber, RedoExecuteMethod = number => RestorePageData(present, false) });
            }
            else
            {
                StackUndoCommand(present, true);
            }
            if (CurrentPage != null)
            {
                CurrentPage.RestorationSetting(PageUse.Edit);
                RedrawPageThumbnail(CurrentPage.PageId);
            }
        }
    }
}
