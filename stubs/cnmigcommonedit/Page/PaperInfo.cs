// Stand-in for the host application: the printer's paper, its areas in micrometres.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PaperInfo
    {
        public int Resolution { get; set; }

        public Rect ImageableArea { get; set; }

        public Rect PaperArea { get; set; }
    }
}
