// Stand-in for the host application: the area that shows the current page, and the list of page thumbnails.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.VAImages;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class DocumentView
    {
        public DocumentView()
        {
            PaperVisibleArea = new Border();
            // The page list is one row of thumbnails, one thumbnail high: the add-ons size their thumbnails to it.
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            PageThumbnailList = new ListBox { Height = CommonEditConstants.PageThumbnailHeight, ItemsPanel = new ItemsPanelTemplate(row) };
        }

        public Border PaperVisibleArea { get; private set; }

        public ListBox PageThumbnailList { get; private set; }

        public SetPageDelegate SetPage { get; set; }

        /// <summary>
        /// Lists the page's thumbnail last; a page is listed once (AddPageWork lists the pages it adds, also while
        /// CreatePageEvent makes a new project's pages).
        /// </summary>
        public void AddThumbnail(string pageId, VAImage image)
        {
            DeleteThumbnail(pageId);
            InsertThumbnail(pageId, image, PageThumbnailList.Items.Count);
        }

        public void InsertThumbnail(string pageId, VAImage image, int index)
        {
            image.Tag = pageId;
            PageThumbnailList.Items.Insert(index, image);
        }

        public void DeleteThumbnail(string pageId)
        {
            foreach (var image in PageThumbnailList.Items.OfType<VAImage>().Where(i => (string)i.Tag == pageId).ToList())
            {
                PageThumbnailList.Items.Remove(image);
            }
        }
    }
}
