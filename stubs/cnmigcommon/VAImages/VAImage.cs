// Stand-in for the host application: the host's image control.
using System.Windows.Controls;

namespace Selnevel.VeinApp.Common.VAImages
{
    public class VAImage : Image
    {
        public VAImage()
        {
            Decoder = new VAImageDecoder(this);
        }

        public VAImageDecoder Decoder { get; private set; }

        public Quality ImageQuality { get; set; }
    }
}
