// Stand-in for the host application: the edit screen's launcher buttons.
using System;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView
{
    [Flags]
    public enum LauncherButtonKinds
    {
        None = 0,
        Save = 1 << 0,
        SaveAs = 1 << 1,
        SavePaper = 1 << 2,
        UndoPageAll = 1 << 3,
        UndoAll = 1 << 4,
        UndoPage = 1 << 5,
        AddManual = 1 << 6,
        AddBG = 1 << 7,
        AddPic = 1 << 8,
        FloatBoxPic = 1 << 9,
        FloatBoxText = 1 << 10,
        AlignPic = 1 << 11,
        ImageAdjustment = 1 << 12,
        PrintPreview = 1 << 13,
        CarryOver = 1 << 14,
        WorkShop = 1 << 15,
        PageUpDown = 1 << 16,
        LayoutEdit = 1 << 17,
        PropertyEdit = 1 << 18,
        PageCopy = 1 << 19,
        PageAdd = 1 << 20,
        DetailSetting = 1 << 21,
    }
}
