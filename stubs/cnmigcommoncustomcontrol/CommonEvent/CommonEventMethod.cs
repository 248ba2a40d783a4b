// Stand-in for the host application: draws the icons of the host's navigation tree (a photo, an empty
// frame, or a question mark when the photo cannot be read).
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses
{
    public static class CommonEventMethod
    {
        private const int IconSize = 16;

        public static ImageSource CreateTreeNodeIcon(ImageSource image, CommonEventGlobalMenuIconType type)
        {
            return Render(type, context => context.DrawImage(image, new Rect(1, 1, IconSize - 2, IconSize - 2)));
        }

        public static ImageSource CreateEmptyTreeNodeIcon(CommonEventGlobalMenuIconType type)
        {
            return Render(type, context => { });
        }

        public static ImageSource CreateQuestionTreeNodeIcon(CommonEventGlobalMenuIconType type)
        {
            return Render(type, context => context.DrawText(
                new FormattedText("?", CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Arial"), IconSize - 4, Brushes.Black),
                new Point(4, 0)));
        }

        private static ImageSource Render(CommonEventGlobalMenuIconType type, System.Action<DrawingContext> draw)
        {
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                Brush frame = type == CommonEventGlobalMenuIconType.Select ? Brushes.Orange
                    : type == CommonEventGlobalMenuIconType.MouseOver ? Brushes.LightBlue : Brushes.Gray;
                context.DrawRectangle(Brushes.White, new Pen(frame, 1), new Rect(0.5, 0.5, IconSize - 1, IconSize - 1));
                draw(context);
            }
            var bitmap = new RenderTargetBitmap(IconSize, IconSize, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
