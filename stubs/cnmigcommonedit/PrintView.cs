// Stand-in for the host application: the print preview screen.
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class PrintView : UserControl
    {
    }
}
