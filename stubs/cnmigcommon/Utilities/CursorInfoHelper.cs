// Stand-in for the host application: the mouse position on the screen.
using System.Runtime.InteropServices;
using System.Windows;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class CursorInfoHelper
    {
        public static Point? GetCursorPosition()
        {
            NativePoint point;
            return GetCursorPos(out point) ? new Point(point.X, point.Y) : (Point?)null;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out NativePoint point);

        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint
        {
            public int X;
            public int Y;
        }
    }
}
