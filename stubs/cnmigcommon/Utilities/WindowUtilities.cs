// Stand-in for the host application: the window that dialogs should belong to.
using System.Linq;
using System.Windows;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class WindowUtilities
    {
        /// <summary>The active window of the application, else its main window.</summary>
        public static Window GetTopModalWindow()
        {
            if (Application.Current == null)
            {
                return null;
            }

            return Application.Current.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive) ?? Application.Current.MainWindow;
        }
    }
}
