// Stand-in for the host application: the layout change dialog. It offers the layout files of the
// project's layout folder and hands back the chosen one's name on OK.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.AddOn.Defines;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog
{
    public class LayoutDialog : Window
    {
        public string LayoutFileName { get; private set; }

        public void Initialize(string layoutFolderPath, string paperSize, bool isPortrait, string layoutName)
        {
            LayoutFileName = layoutName;
            var list = new ListBox { Height = 200 };
            var folder = Path.Combine(layoutFolderPath ?? string.Empty, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Layout));
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder))
                {
                    list.Items.Add(Path.GetFileName(file));
                }
            }
            list.SelectedItem = layoutName;
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (sender, e) =>
            {
                LayoutFileName = list.SelectedItem as string;
                DialogResult = true;
            };
            var panel = new StackPanel();
            panel.Children.Add(list);
            panel.Children.Add(ok);
            Content = panel;
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
