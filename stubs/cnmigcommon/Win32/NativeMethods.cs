// Stand-in for the host application: calls into the Windows API.
using System.Runtime.InteropServices;

namespace Selnevel.VeinApp.Common.Win32
{
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern uint GetDoubleClickTime();
    }
}
