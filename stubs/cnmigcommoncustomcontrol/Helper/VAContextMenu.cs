// Stand-in for the host application: the host's context menu (a plain ContextMenu here).
using System.Windows.Controls;

namespace Selnevel.VeinApp.Helper
{
    public class VAContextMenu : ContextMenu
    {
    }
}
