// Stand-in for the host application: the view model of the drag ghost; the ghost window follows
// GhostShowScreenPosition.
using System.ComponentModel;
using System.Windows;

namespace Selnevel.VeinApp.CommonCustomControl.ViewModel
{
    public class DragGhostViewModel : INotifyPropertyChanged
    {
        private object ghostShowScreenPosition;

        public event PropertyChangedEventHandler PropertyChanged;

        public Point GhostShowScreenPosition
        {
            get
            {
                return this.ghostShowScreenPosition == null ? new Point() : (Point)this.ghostShowScreenPosition;
            }
            set
            {
                this.ghostShowScreenPosition = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("GhostShowScreenPosition"));
                }
            }
        }
    }
}
