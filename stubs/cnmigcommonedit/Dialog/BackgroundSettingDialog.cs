// Stand-in for the host application: the background setting dialog. It keeps the setting it is given
// and answers OK or cancel.
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog
{
    public class BackgroundSettingDialog : Window
    {
        public BackgroundSettingData ManagedData { get; private set; }

        public void Initialize(BackgroundSettingData setting, string projectPath, string paperSize, bool isPortrait)
        {
            ManagedData = setting;
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (sender, e) => DialogResult = true;
            Content = ok;
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
