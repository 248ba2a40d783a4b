/*
 * Code-behind that loads the view's XAML and clears its DataContext when the control is unloaded.
 */
using System.Windows.Controls;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup
{
    /// <summary>
    /// Interaction logic for EventGroupView.xaml
    /// </summary>
    public partial class EventGroupView : UserControl
    {
        public EventGroupView()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Detaching first means this cleanup runs only on the first Unloaded, even if the
            // control is loaded again.
            this.Unloaded -= OnUnloaded;
            if (this.DataContext != null)
            {
                // クリアしないと蓄積してしまう
                this.DataContext = null;
            }
        }
    }
}
