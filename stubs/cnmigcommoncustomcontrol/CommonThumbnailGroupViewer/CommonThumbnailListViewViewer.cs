// Stand-in for the host application: a flat, scrolling thumbnail list (the event-group screen).
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class CommonThumbnailListViewViewer : ListView
    {
        public CommonThumbnailListViewViewer()
        {
            this.SelectionMode = SelectionMode.Extended;
        }

        /// <summary>The panel that holds the item containers; null before the template is applied.</summary>
        public Panel CommonPanel
        {
            get { return CommonListBoxGroupViewer.FindItemsHost(this); }
        }

        public void ScrollToTarget(object target)
        {
            if (target != null)
            {
                this.ScrollIntoView(target);
            }
        }

        /// <summary>Keeps the focused (or selected) item in view.</summary>
        public void UpdateScrollPosition(bool isBringIntoFocusItem)
        {
            if (isBringIntoFocusItem && this.SelectedItem != null)
            {
                this.ScrollIntoView(this.SelectedItem);
            }
        }

        protected virtual void SelectAllItem()
        {
            this.SelectAll();
        }
    }
}
