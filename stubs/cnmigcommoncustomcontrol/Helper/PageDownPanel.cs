// Stand-in for the host application: the host's page selector under an image, a plain previous/next
// with the current number (1 to Count), which it changes.
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.Helper
{
    public class PageDownPanel : UserControl
    {
        public static readonly DependencyProperty CurrentNoProperty = DependencyProperty.Register("CurrentNo", typeof(int), typeof(PageDownPanel),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (sender, e) => ((PageDownPanel)sender).ShowNumber()));

        public static readonly DependencyProperty CountProperty = DependencyProperty.Register("Count", typeof(int), typeof(PageDownPanel),
            new PropertyMetadata(0, (sender, e) => ((PageDownPanel)sender).ShowNumber()));

        private readonly TextBlock number = new TextBlock();

        public PageDownPanel()
        {
            var previous = new Button { Content = "<" };
            var next = new Button { Content = ">" };
            previous.Click += (sender, e) => { if (CurrentNo > 1) { CurrentNo--; } };
            next.Click += (sender, e) => { if (CurrentNo < Count) { CurrentNo++; } };
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(previous);
            panel.Children.Add(number);
            panel.Children.Add(next);
            Content = panel;
        }

        public int CurrentNo
        {
            get { return (int)GetValue(CurrentNoProperty); }
            set { SetValue(CurrentNoProperty, value); }
        }

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        private void ShowNumber()
        {
            number.Text = CurrentNo + " / " + Count;
        }
    }
}
