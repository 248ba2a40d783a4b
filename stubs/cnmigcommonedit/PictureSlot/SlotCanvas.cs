// Stand-in for the host application: a picture slot of a page.
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot
{
    public class SlotCanvas : Canvas
    {
        public BackgroundSettingData BackgroundSetting { get; set; }

        public SlotMode Mode { get; set; }
    }
}
