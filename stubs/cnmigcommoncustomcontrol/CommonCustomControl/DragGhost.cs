// Stand-in for the host application: the small window that follows the mouse while thumbnails are
// dragged, showing how many are dragged. Its DataContext is a DragGhostViewModel.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

namespace Selnevel.VeinApp.CommonCustomControl
{
    public class DragGhost : Window
    {
        public DragGhost(DragGhostViewModel viewModel, Size size, int count)
        {
            this.WindowStyle = WindowStyle.None;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            this.IsHitTestVisible = false;
            this.Width = size.Width;
            this.Height = size.Height;
            this.Opacity = 0.5;
            this.Content = new TextBlock { Text = count.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            this.DataContext = viewModel;
            viewModel.PropertyChanged += this.OnViewModelPropertyChanged;
            this.Move(viewModel.GhostShowScreenPosition);
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Move(((DragGhostViewModel)sender).GhostShowScreenPosition);
        }

        private void Move(Point screenPosition)
        {
            this.Left = screenPosition.X;
            this.Top = screenPosition.Y;
        }
    }
}
