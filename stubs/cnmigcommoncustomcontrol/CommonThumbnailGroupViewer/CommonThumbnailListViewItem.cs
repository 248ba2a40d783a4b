// Stand-in for the host application: the item container of a thumbnail list.
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class CommonThumbnailListViewItem : ListViewItem
    {
    }
}
