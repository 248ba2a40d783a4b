// Stand-in for the host application: the host's page selector under an image (a plain Control here).
using System.Windows.Controls;

namespace Selnevel.VeinApp.Helper
{
    public class PageDownPanel : Control
    {
    }
}
