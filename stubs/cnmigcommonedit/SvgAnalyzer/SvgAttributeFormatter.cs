// Stand-in for the host application: reads SVG paint and style attribute values.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.SvgAnalyzer
{
    public static class SvgAttributeFormatter
    {
        public static Brush PaintBrushFromString(string paint, object context)
        {
            try
            {
                return string.IsNullOrEmpty(paint) ? null : new SolidColorBrush((Color)ColorConverter.ConvertFromString(paint.Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads "{name:value;name:value}" into its name and value pairs (quotes around values dropped).
        /// </summary>
        public static Dictionary<string, string> StyleListFromString(string style)
        {
            var result = new Dictionary<string, string>();
            foreach (var item in (style ?? string.Empty).Trim('{', '}', ' ').Split(';'))
            {
                var pair = item.Split(new[] { ':' }, 2);
                if (pair.Length == 2)
                {
                    result[pair[0].Trim()] = pair[1].Trim().Trim('\'', '"');
                }
            }
            return result;
        }
    }
}
