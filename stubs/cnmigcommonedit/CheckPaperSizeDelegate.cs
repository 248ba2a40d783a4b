// Stand-in for the host application: tells whether an add-on can edit on a paper size.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public delegate bool CheckPaperSizeDelegate(string paperSize);
}
