// Stand-in for the host application: decodes the picture of a library file for a thumbnail.
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.CommonCustomControl.CommonImage
{
    public class VAThumbnailImage
    {
        public ImageSource DecodeForDBRegistFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(path, UriKind.Absolute);
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
