// Stand-in for the host application: the header of a thumbnail group; it hands Loaded/Unloaded to the
// virtual handlers the add-ons override.
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class CommonHeaderControl : ContentControl
    {
        public CommonHeaderControl()
        {
            this.Loaded += (s, e) => this.OnLoaded(s, e);
            this.Unloaded += (s, e) => this.OnUnloaded(s, e);
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
