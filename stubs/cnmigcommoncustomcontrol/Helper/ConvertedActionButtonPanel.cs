// Stand-in for the host application: the panel of action buttons shown in the detail view; it lists
// the buttons with the given template selector and runs the given command for a clicked button.
using System.Collections;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selnevel.VeinApp.Helper
{
    public class ConvertedActionButtonPanel : ItemsControl
    {
        public ConvertedActionButtonPanel(IEnumerable items, DataTemplateSelector itemTemplateSelector, ICommand command)
        {
            this.ItemsSource = items;
            this.ItemTemplateSelector = itemTemplateSelector;
            this.ItemsRelativeCommand = command;
            // The button templates bind DataContext.ItemsRelativeCommand of the list that shows them.
            this.DataContext = this;
        }

        public ICommand ItemsRelativeCommand { get; private set; }
    }
}
