// Stand-in for the host application: the host's image control.
using System.Windows.Controls;
using Selnevel.VeinApp.Imaging;

namespace Selnevel.VeinApp.Common.VAImages
{
    public class VAImage : Image
    {
        private readonly ImageDecoder decoder = new ImageDecoder();

        public ImageDecoder Decoder
        {
            get { return decoder; }
        }

        public Quality ImageQuality
        {
            get { return (Quality)GetValue(ImageQualityProperty); }
            set
            {
                SetValue(ImageQualityProperty, value);
                Source = decoder.GetImageSource(value);
            }
        }

        public static readonly System.Windows.DependencyProperty ImageQualityProperty =
            System.Windows.DependencyProperty.Register("ImageQuality", typeof(Quality), typeof(VAImage));
    }
}
