// Stand-in for the host application: the rubber-band rectangle drawn while selecting by dragging.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class SelectionAdorner : Adorner
    {
        public SelectionAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            this.IsHitTestVisible = false;
        }

        public Point StartPosition { get; set; }

        public Point EndPosition { get; set; }

        public bool IsSelecting { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.IsSelecting)
            {
                drawingContext.DrawRectangle(null, new Pen(Brushes.Gray, 1), new Rect(this.StartPosition, this.EndPosition));
            }
        }
    }
}
