// Stand-in for the host application: the operation buttons below a screen.
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class BottomView : UserControl
    {
    }
}
