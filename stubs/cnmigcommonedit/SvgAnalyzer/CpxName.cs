// Stand-in for the host application: the names of the template (cpx) format's elements, attributes and values.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.SvgAnalyzer
{
    public static class CpxName
    {
        public const string ElementParam = "param";
        public const string ElementEntry = "entry";
        public const string ElementFSText = "fstext";
        public const string ElementFCell = "fcell";

        public const string AttrKey = "key";
        public const string AttrValue = "value";
        public const string AttrDisplay = "display";
        public const string AttrFontFamily = "font-family";
        public const string AttrSrc = "src";
        public const string AttrName = "name";

        public const string ValueHide = "none";

        public const string KeyCalType = "cal-type";
        public const string KeyCalFont = "cal-font";
        public const string KeyCalTextColor = "cal-textcolor";
        public const string KeyCalMatrixBasisWeek = "cal-basisweek";
        public const string KeyCalBasisMonth = "cal-basismonth";
        public const string KeyCalEntryType = "cal-entrytype";

        public const string CalTypeStandard = "standard";
        public const string CalTypeMatrix = "matrix";

        public const string CalEntryTypeCell = "cell";
        public const string CalEntryTypeDay = "day";
        public const string CalEntryTypeYear = "year";
        public const string CalEntryTypeMonth = "month";
        public const string CalEntryTypewcell = "wcell";
        public const string CalEntryTypemcell = "mc";
        public const string CalEntryTypeWeek = "week";

        public const string FigureSrcToAppEntryXPathBase = "//entry";
        public const string FigureSrcToAppEntrySeparatorBase = "separator-";
    }
}
