// Stand-in for the host application: the thumbnail panel of a list; it lays its children out in rows
// of equal cells, as many per row as fit the width.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class CommonThumbnailPanel : Panel, IDragSelectable
    {
        public int ChildrenPerRow { get; private set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size cell = new Size();
            foreach (UIElement child in this.InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                cell.Width = Math.Max(cell.Width, child.DesiredSize.Width);
                cell.Height = Math.Max(cell.Height, child.DesiredSize.Height);
            }

            this.ChildrenPerRow = cell.Width <= 0 || double.IsInfinity(availableSize.Width)
                ? Math.Max(this.InternalChildren.Count, 1)
                : Math.Max((int)(availableSize.Width / cell.Width), 1);
            int rows = (this.InternalChildren.Count + this.ChildrenPerRow - 1) / this.ChildrenPerRow;
            return new Size(cell.Width * Math.Min(this.ChildrenPerRow, this.InternalChildren.Count), cell.Height * rows);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                UIElement child = this.InternalChildren[i];
                int perRow = Math.Max(this.ChildrenPerRow, 1);
                child.Arrange(new Rect(new Point((i % perRow) * child.DesiredSize.Width, (i / perRow) * child.DesiredSize.Height), child.DesiredSize));
            }

            return finalSize;
        }
    }
}
