// Stand-in for the host application: a paper size.
namespace Selnevel.VeinApp.Helper.Printing
{
    public class VAPaperSize
    {
        public string PaperName { get; set; }

        public VALength Width { get; set; }

        public VALength Height { get; set; }
    }
}
