// Stand-in for the host application: the area that shows the current page, and the list of page thumbnails.
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class DocumentView
    {
        public DocumentView()
        {
            PaperVisibleArea = new Border();
            PageThumbnailList = new ListBox();
        }

        public Border PaperVisibleArea { get; private set; }

        public ListBox PageThumbnailList { get; private set; }

        public SetPageDelegate SetPage { get; set; }
    }
}
