// Stand-in for the host application: the host's message box, shown here as the plain WPF one.
using System.Windows;

namespace Selnevel.VeinApp.Common.VAControls
{
    public static class VAMessageBox
    {
        public static MessageBoxResult Show(Window owner, string message, MessageBoxImage image)
        {
            return owner == null
                ? MessageBox.Show(message, string.Empty, MessageBoxButton.OK, image)
                : MessageBox.Show(owner, message, string.Empty, MessageBoxButton.OK, image);
        }

        public static MessageBoxResult Show(string message, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(message, string.Empty, button, image, defaultResult);
        }
    }
}
