// Stand-in for the host application: the host's font chooser, listing the system's font families.
// FontName and SelectedValue are one value: setting FontName selects that font.
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.CommonControl
{
    public class FontNameComboBox : ComboBox
    {
        public FontNameComboBox()
        {
            foreach (var name in Fonts.SystemFontFamilies.Select(f => f.Source).OrderBy(n => n))
            {
                Items.Add(name);
            }
        }

        public string FontName
        {
            get { return SelectedValue as string; }
            set
            {
                if (value != null && !Items.Contains(value))
                {
                    Items.Add(value);
                }
                SelectedItem = value;
            }
        }
    }
}
