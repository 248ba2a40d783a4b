// Stand-in for the host application: the bounds of one thumbnail (whole item, image, caption), for drag selection.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class ListViewItemRect
    {
        public ListViewItemRect(Rect itemBounds, Rect imageBounds, Rect editBoxBounds)
        {
            this.ItemBounds = itemBounds;
            this.ImageBounds = imageBounds;
            this.EditBoxBounds = editBoxBounds;
        }

        public Rect ItemBounds { get; private set; }

        public Rect ImageBounds { get; private set; }

        public Rect EditBoxBounds { get; private set; }
    }
}
