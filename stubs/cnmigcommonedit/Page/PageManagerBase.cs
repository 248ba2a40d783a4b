// Stand-in for the host application: the pages of an edit screen.
// State of WPF types is kept in object fields so that derived classes load under Mono.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.Helper.Printing;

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

        public PageDataBase ManagedData { get; set; }

        public DataManagerBase DataManager { get; private set; }

        public string DefaultLayoutPath { get; set; }

        public WorkManager WorkManager { get; private set; }

        public Func<WorkManager> CreateWorkManager { get; set; }

        public virtual bool Initialize(DataManagerBase parent, string addOnPath)
        {
            DataManager = parent;
            if (CreateWorkManager != null)
            {
                WorkManager = CreateWorkManager();
            }
            return true;
        }

        public const int SVGPageThumbnailLongSize = 256;

        private object documentView;

        private object createPageView;

        private readonly Stack<PageDataBase> undoPageData = new Stack<PageDataBase>();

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

        public VAPaperSize PaperSize { get; set; }

        public BackgroundSettingData GetBackgroundSettingData(string pageId)
        {
            return new BackgroundSettingData();
        }

        public virtual VAImage CreateThumbnail(params string[] pageId)
        {
            return null;
        }

        /// <summary>
        /// Makes the view of a page, of the paper's size in pixels.
        /// </summary>
        public virtual PageView CreatePage(bool isQualityHigh, int decodePixelSize, params string[] pageId)
        {
            if (CreatePageView == null || PaperSize == null || pageId == null || pageId.Length < 1)
            {
                return null;
            }
            return CreatePageView(pageId[0], new Size(PaperSize.Width.PX, PaperSize.Height.PX));
        }

        /// <summary>
        /// Makes the page's thumbnail again and puts it into the thumbnail list in place of the old one.
        /// </summary>
        public void RedrawPageThumbnail(string pageId)
        {
            var image = CreateThumbnail(pageId);
            if (image == null || DocumentView == null)
            {
                return;
            }
            image.Tag = pageId;
            var items = DocumentView.PageThumbnailList.Items;
            var old = items.OfType<VAImage>().FirstOrDefault(i => (string)i.Tag == pageId);
            if (old != null)
            {
                items[items.IndexOf(old)] = image;
            }
            else
            {
                items.Add(image);
            }
        }

        /// <summary>
        /// Keeps the pages' data as it was before a change, for undo.
        /// </summary>
        public void StackUndoCommand(PageDataBase pageData, bool isRedo)
        {
            undoPageData.Push(pageData);
        }

        public void ExecImageFixUIOff(PageView page, object imageCorrection)
        {
        }

        public virtual PageDataBase ExtractionData()
        {
            return ManagedData;
        }
    }
}
