// Stand-in for the host application: the cache of decoded thumbnails; nothing is cached here, so reset
// has nothing to empty.
namespace Selnevel.VeinApp.CommonCustomControl.CommonImage
{
    public class VAThumbnailImageManager
    {
        private static readonly VAThumbnailImageManager instance = new VAThumbnailImageManager();

        public static VAThumbnailImageManager Instance
        {
            get { return instance; }
        }

        public void reset()
        {
        }
    }
}
