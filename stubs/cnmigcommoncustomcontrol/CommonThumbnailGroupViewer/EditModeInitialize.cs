// Stand-in for the host application: how an edit box starts editing (current name selected, or empty).
namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public enum EditModeInitialize
    {
        SelectAll,
        NewLine,
    }
}
