// Stand-in for the host application: the paper sizes the host knows, looked up by their names.
using System.Collections.Generic;

namespace Selnevel.VeinApp.Helper.Printing
{
    public static class VAPaperSizeResources
    {
        /// <summary>Width and height in micrometres by paper name.</summary>
        private static readonly Dictionary<string, double[]> Sizes = new Dictionary<string, double[]>
        {
            { "A4", new double[] { 210000, 297000 } },
            { "L", new double[] { 89000, 127000 } },
            { "Postcard", new double[] { 100000, 148000 } },
            { "Disc12cm", new double[] { 120000, 120000 } },
            { "Disc12cmSmall", new double[] { 120000, 120000 } },
            { "Disc8cm", new double[] { 80000, 80000 } },
            { "Disc8cmSmall", new double[] { 80000, 80000 } },
        };

        public static IEnumerable<string> PaperNames
        {
            get { return Sizes.Keys; }
        }

        public static VAPaperSize GetPaperSize(string paperName)
        {
            double[] size;
            if (paperName == null || !Sizes.TryGetValue(paperName, out size))
            {
                size = new double[] { 0, 0 };
            }
            return new VAPaperSize { PaperName = paperName, Width = new VALength(size[0]), Height = new VALength(size[1]) };
        }
    }
}
