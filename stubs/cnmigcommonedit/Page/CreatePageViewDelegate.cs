// Stand-in for the host application: creates the view of a page.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public delegate PageView CreatePageViewDelegate(string pageId, Size pageSize);
}
