// Stand-in for the host application: the direction of the paper chosen in the page setup.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog
{
    public enum PaperDirection
    {
        Horizontal,
        Vertical,
    }
}
