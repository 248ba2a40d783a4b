// Stand-in for the host application: the template analyser's writer of calendar texts. Each Analyze method
// returns a copy of the given cell element holding the text, with its font and colour as attributes.
using System.Windows.Media;
using System.Xml.Linq;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.SvgAnalyzer
{
    public class CpxElement
    {
        private const string AttrFill = "fill";

        public CpxElement()
        {
            AppParamInfo = new AppParamInfo();
        }

        public AppParamInfo AppParamInfo { get; private set; }

        public XElement AnalyzeYearStyleElement(XElement element, string text)
        {
            return Write(element, text, AppParamInfo.YearFont, AppParamInfo.YearColor, AppParamInfo.DefaultYearColor);
        }

        public XElement AnalyzeMonthStyleElement(XElement element, string text)
        {
            return Write(element, text, AppParamInfo.MonthFont, AppParamInfo.MonthColor, AppParamInfo.DefaultMonthColor);
        }

        public XElement AnalyzeDayStyleElement(XElement element, Brush color, bool isMatrix, string text, string defaultColor)
        {
            return Write(element, text, AppParamInfo.DayFont, color, defaultColor);
        }

        public XElement AnalyzeWeekStyleElement(XElement element, string defaultColor, string text, CpxElement cpxElement, Brush color)
        {
            return Write(element, text, cpxElement.AppParamInfo.WeekFont, color, defaultColor);
        }

        private static XElement Write(XElement element, string text, string font, Brush color, string defaultColor)
        {
            if (element == null)
            {
                return null;
            }
            var result = new XElement(element);
            result.Value = text ?? string.Empty;
            if (!string.IsNullOrEmpty(font))
            {
                result.SetAttributeValue(CpxName.AttrFontFamily, font);
            }
            result.SetAttributeValue(AttrFill, color != null ? color.ToString() : defaultColor);
            return result;
        }
    }
}
