// Stand-in for the host application: layout constants of the thumbnail lists.
namespace Selnevel.VeinApp.CommonCustomControl.ViewModel
{
    public static class ThumbnailUtilities
    {
        /// <summary>The height of the name (edit box) line under a thumbnail.</summary>
        public static double ThumbnailEditBoxHeight
        {
            get { return 20; }
        }
    }
}
