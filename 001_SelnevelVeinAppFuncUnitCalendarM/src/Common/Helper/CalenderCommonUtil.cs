/*
 * Decides whether a path names an existing movie file and computes the thumbnail size from the
 * slider position held in the shared add-on settings.
 */
using System.IO;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    internal static class CalenderCommonUtil
    {
        /// <summary>
        /// 引数に渡されたファイルが動画ファイルであるか判定する
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        internal static bool IsMovieFile(string filePath)
        {
            // A missing file returns false whatever its extension; upper-casing the extension lets
            // .mov and .Mp4 match too.
            if (File.Exists(filePath))
            {
                string ext = Path.GetExtension(filePath).ToUpperInvariant();

                if ((ext == ".MOV")
                  ||(ext == ".MP4"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// スライダバーの設定値からサムネイルサイズ取得
        /// </summary>
        /// <returns></returns>
        internal static Size GetThumbnailSize()
        {
            double sliderPosition = 0;
            if (CalendarAddOnMain.Settings.EventSettings.SliderPosition != null)
            {
                sliderPosition = (double)CalendarAddOnMain.Settings.EventSettings.SliderPosition;
            }

            Size baseSize = new Size(72d, 72d);

            // The slider value sets a power of two on the 72-pixel base: 50 gives rate 1.0 and 144
            // × 144, 100 gives 288 × 288, and a null setting counts as 0 and gives 72 × 72.
            double sliderRate = 2.0 * (sliderPosition / 100);

            Size size = new Size((baseSize.Width * System.Math.Pow(2.0, sliderRate)), (baseSize.Height * System.Math.Pow(2.0, sliderRate)));

            return size;
        }



    }
}
