// Stand-in for the host application: the alignment image shown behind a print preview, and how far it may move.
// The image is kept in an object field so that the class loads under Mono.
using System.Windows.Media;

namespace Selnevel.VeinApp.Helper.Printing
{
    public class PositioningInfo
    {
        private readonly object image;
        private readonly double[] range;

        public PositioningInfo(ImageSource image, double minX, double maxX, double minY, double maxY)
        {
            this.image = image;
            this.range = new[] { minX, maxX, minY, maxY };
        }

        public ImageSource Image
        {
            get { return (ImageSource)image; }
        }
    }
}
