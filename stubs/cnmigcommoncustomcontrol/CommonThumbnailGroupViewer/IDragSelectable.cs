// Stand-in for the host application: marks a view model whose items can be selected by dragging.
namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public interface IDragSelectable
    {
    }
}
