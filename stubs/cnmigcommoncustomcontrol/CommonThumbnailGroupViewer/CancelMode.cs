// Stand-in for the host application: what a cancelled rename puts back into the edit box caption.
namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public enum CancelMode
    {
        AllWithPrevName,
        OnlyEmptyWithPrevName,
    }
}
