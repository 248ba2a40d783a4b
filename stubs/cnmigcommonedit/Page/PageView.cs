// Stand-in for the host application: one page shown in the edit screen.
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageView : Canvas
    {
        public string PageId { get; set; }
    }
}
