// Stand-in for the host application: what a picture slot is used for.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot
{
    public enum SlotMode
    {
        Background,
    }
}
