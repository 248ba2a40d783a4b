// Stand-in for the host application: the picture slots of the pages.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot
{
    public class PictureSlotManager : PageObjectManager
    {
    }
}
