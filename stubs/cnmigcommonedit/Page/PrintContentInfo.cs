// Stand-in for the host application: what is printed and on which paper.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PrintContentInfo
    {
        public PaperInfo PaperInfo { get; set; }

        public object ImageCorrection { get; set; }
    }
}
