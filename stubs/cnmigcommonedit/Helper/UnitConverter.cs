// Stand-in for the host application: converts micrometres to pixels at 96 dpi.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Helper
{
    public static class UnitConverter
    {
        public static double ToPX(double micrometre)
        {
            return micrometre * 96.0 / 25400.0;
        }

        public static Size ToPixels(Size micrometre)
        {
            return new Size(ToPX(micrometre.Width), ToPX(micrometre.Height));
        }
    }
}
