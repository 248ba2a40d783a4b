// Stand-in for the host application: the picture slots of the pages.
using System.Collections.Generic;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot
{
    public class PictureSlotManager : PageObjectManager
    {
        public void SetBackgroundSettings(IList<SlotCanvas> slotCanvasList, BackgroundSettingData setting)
        {
            foreach (var slotCanvas in slotCanvasList)
            {
                slotCanvas.BackgroundSetting = setting;
            }
        }

        public void DeletePictureSlotData(int number, bool isStack, string[] pageIds)
        {
            Delete(number, isStack, pageIds);
        }
    }
}
