// Stand-in for the host application: creates the drag ghost shown while thumbnails are dragged.
using System.Windows;
using Selnevel.VeinApp.CommonCustomControl;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses
{
    public static class CommonEventFoctory
    {
        public static DragGhost CreateDragGhost(Point mouseScreenPosition, object primaryItem, Size thumbnailSize, int count)
        {
            var viewModel = new DragGhostViewModel { GhostShowScreenPosition = mouseScreenPosition };
            return new DragGhost(viewModel, thumbnailSize, count);
        }
    }
}
