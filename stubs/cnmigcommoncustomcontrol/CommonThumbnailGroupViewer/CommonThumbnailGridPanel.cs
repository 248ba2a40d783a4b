// Stand-in for the host application: a grid-based thumbnail panel that supports drag selection.
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class CommonThumbnailGridPanel : Grid, IDragSelectable
    {
    }
}
