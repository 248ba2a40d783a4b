// Stand-in for the host application: decodes an image file into its VAImage.
using System;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.Common.VAImages
{
    public class VAImageDecoder
    {
        private readonly VAImage image;

        internal VAImageDecoder(VAImage image)
        {
            this.image = image;
        }

        public void Decode(string path, int decodePixelHeight)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.DecodePixelHeight = decodePixelHeight;
            bitmap.UriSource = new Uri(path, UriKind.Absolute);
            bitmap.EndInit();
            image.Source = bitmap;
        }
    }
}
