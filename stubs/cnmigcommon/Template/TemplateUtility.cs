// Stand-in for the host application: template (cpx) helpers. Time slices are the cpx elements named "timeslice".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Selnevel.VeinApp.Helper.Template
{
    public static class TemplateUtility
    {
        public static IList<Dictionary<string, string>> GetTimeSliceList(string cpxFilePath)
        {
            if (string.IsNullOrEmpty(cpxFilePath) || !File.Exists(cpxFilePath))
            {
                return null;
            }
            return XDocument.Load(cpxFilePath).Descendants()
                .Where(e => string.Equals(e.Name.LocalName, "timeslice", StringComparison.OrdinalIgnoreCase))
                .Select(e => e.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value))
                .ToList();
        }

        public static Dictionary<string, string> ToLowerKeyString(Dictionary<string, string> dic)
        {
            return dic == null ? null : dic.ToDictionary(p => p.Key.ToLowerInvariant(), p => p.Value);
        }

        public static TimeFormat ConvertToTimeFormat(double days)
        {
            return ConvertToTimeFormat(days, 30);
        }

        public static TimeFormat ConvertToTimeFormat(double days, int daysOfMonth)
        {
            var span = TimeSpan.FromDays(days % daysOfMonth);
            return new TimeFormat(0, (int)(days / daysOfMonth), span.Days, span.Hours, span.Minutes, span.Seconds);
        }

        /// <summary>
        /// The page designs of a template: each "page" element of the template (cpx), or, when it has none, the
        /// template itself as the design of one page.
        /// </summary>
        public static IList<string> CreateDesignXmlList(string cpxFilePath)
        {
            if (string.IsNullOrEmpty(cpxFilePath) || !File.Exists(cpxFilePath))
            {
                throw new ArgumentException("template not found", "cpxFilePath");
            }
            var pages = XDocument.Load(cpxFilePath).Root.Elements("page").Select(e => e.ToString()).ToList();
            return pages.Count > 0 ? pages : new List<string> { File.ReadAllText(cpxFilePath) };
        }

        public static IList<string> CreateDesignXmlList(string cpxFilePath, Category category, Situation situation, FlowType flowType)
        {
            return CreateDesignXmlList(cpxFilePath);
        }
    }
}
