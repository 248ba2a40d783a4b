/*
 * Supplies fixed size limits for disc labels in four layouts, 12 and 8 with a Small variant of
 * each. Each layout has a default, minimum and maximum for its outside and inside size, given once
 * in a metric scale and once in inches, and each layout has a paper-size name string. No logic is
 * here, so any range check on these values happens in the code that reads them.
 */
namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
    internal static class DiscLabelConstants
    {
        /// <summary>
        /// This value has no inch counterpart below. In the thousandths-of-a-millimetre scale used
        /// here it is 15 mm.
        /// </summary>
        internal const double DiscHoleSize = 15000;

        /// <summary>
        /// Metric values are millimetres times 1000: 116000 is 116 mm, which matches the 4.57 inch
        /// constant below that is commented as 116mm.
        /// </summary>
        internal const double DefaultOutsideSize12Small = 116000;
        internal const double MinOutsideSize12Small      = 106000;
        internal const double MaxOutsideSize12Small      = 118000;

        /// <summary>
        /// The Small layouts differ from their plain layouts only in the default inside size, 23000
        /// here against 43000. Their outside ranges and inside limits are the same.
        /// </summary>
        internal const double DefaultInsideSize12Small = 23000;
        internal const double MinInsideSize12Small     = 17000;
        internal const double MaxInsideSize12Small     = 53000;

        internal const double DefaultOutsideSize12     = 116000;
        internal const double MinOutsideSize12         = 106000;
        internal const double MaxOutsideSize12         = 118000;

        internal const double DefaultInsideSize12      = 43000;
        internal const double MinInsideSize12          = 17000;
        internal const double MaxInsideSize12          = 53000;

        /// <summary>
        /// The 8 layouts keep the same 12000 span below and above the default as the 12 layouts:
        /// 66000 to 78000 around 76000.
        /// </summary>
        internal const double DefaultOutsideSize8Small = 76000;
        internal const double MinOutsideSize8Small     = 66000;
        internal const double MaxOutsideSize8Small     = 78000;

        internal const double DefaultInsideSize8Small  = 23000;
        internal const double MinInsideSize8Small      = 17000;
        internal const double MaxInsideSize8Small      = 53000;

        internal const double DefaultOutsideSize8      = 76000;
        internal const double MinOutsideSize8          = 66000;
        internal const double MaxOutsideSize8          = 78000;

        internal const double DefaultInsideSize8       = 43000;
        internal const double MinInsideSize8           = 17000;
        internal const double MaxInsideSize8           = 53000;


        /// <summary>
        /// Each inch value is its millimetre figure divided by 25.4 and rounded to two places. For
        /// example, 106 / 25.4 = 4.173 gives 4.17, and 53 / 25.4 = 2.087 gives 2.09.
        /// </summary>
        internal const double DefaultOutsideSize12Small_Inches = 4.57; //116mm
        internal const double MinOutsideSize12Small_Inches     = 4.17;
        internal const double MaxOutsideSize12Small_Inches     = 4.65;

        internal const double DefaultInsideSize12Small_Inches  = 0.91; //23mm
        internal const double MinInsideSize12Small_Inches      = 0.67;
        internal const double MaxInsideSize12Small_Inches      = 2.09;

        internal const double DefaultOutsideSize12_Inches      = 4.57;
        internal const double MinOutsideSize12_Inches          = 4.17;
        internal const double MaxOutsideSize12_Inches          = 4.65;

        internal const double DefaultInsideSize12_Inches       = 1.69;//43mm
        internal const double MinInsideSize12_Inches           = 0.67; //17mm
        internal const double MaxInsideSize12_Inches           = 2.09;//53mm

        internal const double DefaultOutsideSize8Small_Inches  = 2.99;
        internal const double MinOutsideSize8Small_Inches      = 2.6;
        internal const double MaxOutsideSize8Small_Inches      = 3.07;

        internal const double DefaultInsideSize8Small_Inches   = 0.91;
        internal const double MinInsideSize8Small_Inches       = 0.67;// 17mm
        internal const double MaxInsideSize8Small_Inches       = 2.09;//53mm

        internal const double DefaultOutsideSize8_Inches       = 2.99;
        internal const double MinOutsideSize8_Inches           = 2.6;
        internal const double MaxOutsideSize8_Inches           = 3.07;

        internal const double DefaultInsideSize8_Inches        = 1.69;
        internal const double MinInsideSize8_Inches            = 0.67;
        internal const double MaxInsideSize8_Inches            = 2.09;


        /// <summary>
        /// These names match the four layouts above, one name per size set.
        /// </summary>
        internal const string PaperSize12Small = "Disc12cmSmall";
        internal const string PaperSize12      = "Disc12cm";
        internal const string PaperSize8Small  = "Disc8cmSmall";
        internal const string PaperSize8       = "Disc8cm";
    }
}
