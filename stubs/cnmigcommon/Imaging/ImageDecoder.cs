// Stand-in for the host application: the host's decoder for files whose picture WPF cannot read itself
// (PDF pages, movie frames). The stand-in has no such codecs and decodes only what WPF reads.
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.VAImages;

namespace Selnevel.VeinApp.Imaging
{
    public class ImageDecoder
    {
        private object thumbnail;
        private object picture;

        public ImageSource Thumbnail
        {
            get { return (ImageSource)thumbnail; }
        }

        public void Decode(string path, int maxSize)
        {
            picture = Decode(path);
            thumbnail = picture == null ? null : Decode(path, (int?)maxSize);
        }

        public ImageSource GetImageSource(Quality quality)
        {
            return (ImageSource)(quality == Quality.High ? picture : thumbnail);
        }

        public ImageSource Decode(string path)
        {
            return Decode(path, null);
        }

        private static ImageSource Decode(string path, int? maxSize)
        {
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.DecodePixelWidth = maxSize ?? 0;
                image.UriSource = new Uri(path, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }
    }
}
