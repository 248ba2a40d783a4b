/*
 * Binding converter that crops a bitmap to a centered square for a calendar day cell. Convert
 * accepts an ImageSource, passes a DrawingImage through untouched and wraps any BitmapSource in a
 * CroppedBitmap. GetRect computes the crop rectangle from the pixel size and a square frame of
 * IconMaxSizeThreshold. A value that is not an ImageSource yields null, other image sources and
 * failures yield UnsetValue, and ConvertBack returns its input.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Converter
{
    [ValueConversion(typeof(double), typeof(double))]
    public class CalendarDayImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                ImageSource image = null;
                var source = value as ImageSource;

                if (source != null)
                {
                    image = GetImage(source);
                    if (image == null)
                    {
                        return DependencyProperty.UnsetValue;
                    }

                    // GetImage returns the same instance for a DrawingImage, so the original value
                    // is returned unchanged.
                    if (image == source)
                    {
                        return value;
                    }
                }

                return image;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                // Any other exception, such as one thrown while initializing the crop, produces
                // UnsetValue so the binding target falls back to its default.
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TwoWay指定の場合呼ばれます
            return value;
        }

        private static ImageSource GetImage(ImageSource image)
        {
            // GetRect uses only the frame's proportions, so with a square frame the crop is always
            // square and the image is never scaled to 288 pixels.
            var frameSize = new Rect(0, 0, CalendarConstants.IconMaxSizeThreshold, CalendarConstants.IconMaxSizeThreshold);

            // image の変換
            if (image is DrawingImage)
            {
                // DrawingImage のままでHigh解像度で扱うために、元の image を返す事とする。
                return image;
            }

            var bitmap = image as BitmapSource;
            if (bitmap == null)
            {
                return null;
            }

            // BeginInit and EndInit bracket the settings so the crop is applied once, after both
            // Source and SourceRect are set.
            var imageSource = new CroppedBitmap(); //元画像を扱いしやすくサイズ調整をするヘルパー
            imageSource.BeginInit();
            imageSource.Source = bitmap;
            if (imageSource.Source != null)
            {
                var rect = GetRect(new Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight), frameSize);
                // Casting to int truncates fractions; for example, a 301x200 bitmap gives X 50.5,
                // stored as 50.
                imageSource.SourceRect = new Int32Rect((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            }

            imageSource.EndInit();

            return imageSource;
        }

        private static VAImage GetNewVAImage(VAImage image)
        {
            var frameSize = new Rect(0, 0, CalendarConstants.IconMaxSizeThreshold, CalendarConstants.IconMaxSizeThreshold);

            var source = image.Decoder.GetImageSource(Quality.High);

            var bitmap = source as BitmapSource;
            if (bitmap == null)
            {
                return null;
            }

            var imageSource = new CroppedBitmap(); //元画像を扱いしやすくサイズ調整をするヘルパー
            imageSource.BeginInit();
            imageSource.Source = bitmap;
            if (imageSource.Source != null)
            {
                var rect = GetRect(new Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight), frameSize);
                imageSource.SourceRect = new Int32Rect((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            }

            imageSource.EndInit();

            return new VAImage { Source = imageSource };
        }

        /// <summary>
        /// Returns the largest centered region with the frame's aspect ratio. Example with the
        /// 288x288 frame: a 400x300 image gives X 50, Y 0, 300x300; a 300x500 image gives X 0, Y
        /// 100, 300x300; a square image is returned whole.
        /// </summary>
        private static Rect GetRect(Rect imageSize, Rect frameSize)
        {
            // imageの縦横比がframeSizeの縦横比よりも大きい場合
            if (imageSize.Height > imageSize.Width * frameSize.Height / frameSize.Width)
            {
                return new Rect(0, (imageSize.Height - imageSize.Width * frameSize.Height / frameSize.Width) / 2, imageSize.Width, imageSize.Width * frameSize.Height / frameSize.Width);
            }

            // imageの縦横比がframeSizeの縦横比よりも小さい場合
            if (imageSize.Height < imageSize.Width * frameSize.Height / frameSize.Width)
            {
                return new Rect((imageSize.Width - imageSize.Height * frameSize.Width / frameSize.Height) / 2, 0, imageSize.Height * frameSize.Width / frameSize.Height, imageSize.Height);
            }

            // imageサイズが正方であれば補正の必要なし
            return new Rect(0, 0, imageSize.Width, imageSize.Height);
        }
    }
}
