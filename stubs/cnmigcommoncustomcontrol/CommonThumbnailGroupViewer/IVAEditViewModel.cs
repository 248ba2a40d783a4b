// Stand-in for the host application: a view model whose name can be edited in place.
namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public interface IVAEditViewModel
    {
        bool IsEditing { get; set; }

        bool HasFocus { get; }
    }
}
