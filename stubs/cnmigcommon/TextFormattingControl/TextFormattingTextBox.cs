// Stand-in for the host application: the host's text box (a plain TextBox here).
using System.Windows.Controls;

namespace Selnevel.VeinApp.Common.TextFormattingControl
{
    public class TextFormattingTextBox : TextBox
    {
    }
}
