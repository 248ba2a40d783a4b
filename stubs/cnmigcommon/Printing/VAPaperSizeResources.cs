// Stand-in for the host application: looks a paper size up by its name.
namespace Selnevel.VeinApp.Helper.Printing
{
    public static class VAPaperSizeResources
    {
        public static VAPaperSize GetPaperSize(string paperName)
        {
            return new VAPaperSize { PaperName = paperName };
        }
    }
}
