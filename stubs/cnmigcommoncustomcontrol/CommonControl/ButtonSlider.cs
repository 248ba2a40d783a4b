// Stand-in for the host application: the zoom slider of the control bar (a plain Slider here).
using System.Windows.Controls;

namespace Selnevel.VeinApp.Common.CommonControl
{
    public class ButtonSlider : Slider
    {
    }
}
