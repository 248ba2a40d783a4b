/*
 * Two layouts, thumbnails or details, with thumbnails as zero.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants
{
    public enum ViewMode
    {
        ThumbnailView=0,
        DetailView
    }
}
