// Stand-in for the host application: the host's combo box (a plain ComboBox here).
using System.Windows.Controls;

namespace Selnevel.VeinApp.Helper
{
    public class BaseComboBox : ComboBox
    {
    }
}
