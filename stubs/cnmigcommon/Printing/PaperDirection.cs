// Stand-in for the host application: the direction of the paper.
namespace Selnevel.VeinApp.Helper.Printing
{
    public enum PaperDirection
    {
        Vertical,
    }
}
