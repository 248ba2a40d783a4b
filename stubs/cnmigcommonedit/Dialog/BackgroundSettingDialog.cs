// Stand-in for the host application: the background setting dialog.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog
{
    public class BackgroundSettingDialog : Window
    {
        public BackgroundSettingData ManagedData { get; private set; }

        public void Initialize(BackgroundSettingData setting, string projectPath, string paperSize, bool isPortrait)
        {
            ManagedData = setting;
        }
    }
}
