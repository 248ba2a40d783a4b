/*
 * Code-behind for the event edit screen; all its controls come from the markup and carry no logic
 * here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event
{
    /// <summary>
    /// EventEditView.xaml の相互作用ロジック
    /// </summary>
    public partial class EventEditView : UserControl
    {
        public EventEditView()
        {
            InitializeComponent();
        }
    }

}
