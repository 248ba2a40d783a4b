using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// CalendarGroupMonthView.xaml の相互作用ロジック: the grid of one month (day cells and
    /// event labels), shown for each CalendarGroupMonthViewModel of the month view.
    /// </summary>
    public partial class CalendarGroupMonthView : UserControl
    {
        public CalendarGroupMonthView()
        {
            InitializeComponent();
        }
    }
}
