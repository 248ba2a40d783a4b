// Stand-in for the host application: a small modal window showing a message while work runs.
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.Common.VAControls
{
    public class MessageWindow : Window
    {
        private readonly TextBlock text = new TextBlock { Margin = new Thickness(16) };

        public MessageWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = text;
        }

        public string Message
        {
            get { return text.Text; }
            set { text.Text = value; }
        }
    }
}
