/*
 * WPF user control code-behind whose constructor only loads the XAML layout.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main {
    using System.Windows.Controls;

    /// <summary>
    /// CalendarView
    /// </summary>
    public partial class CalendarView : UserControl {

        public CalendarView() {
            // Until this runs, named elements declared in the XAML are null.
            InitializeComponent();
        }
    }
}
