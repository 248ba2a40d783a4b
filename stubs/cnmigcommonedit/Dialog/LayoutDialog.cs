// Stand-in for the host application: the layout change dialog.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog
{
    public class LayoutDialog : Window
    {
        public string LayoutFileName { get; private set; }

        public void Initialize(string layoutFolderPath, string paperSize, bool isPortrait, string layoutName)
        {
            LayoutFileName = layoutName;
        }
    }
}
