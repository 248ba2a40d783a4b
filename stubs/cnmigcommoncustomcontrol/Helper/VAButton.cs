// Stand-in for the host application: the host's image button (a plain Button here).
using System.Windows.Controls;

namespace Selnevel.VeinApp.Helper
{
    public class VAButton : Button
    {
    }
}
