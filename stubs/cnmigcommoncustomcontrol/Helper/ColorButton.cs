// Stand-in for the host application: the host's colour picker button; it shows and keeps the chosen brush.
using System.Windows.Controls;
using System.Windows.Media;

namespace Selnevel.VeinApp.Helper
{
    public class ColorButton : Button
    {
        public Brush Color
        {
            get { return Background; }
            set { Background = value; }
        }
    }
}
