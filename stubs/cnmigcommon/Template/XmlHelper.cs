// Stand-in for the host application: adds the time frame to a layout info XML.
using System.Xml.Linq;

namespace Selnevel.VeinApp.Helper.Template
{
    public static class XmlHelper
    {
        public static string AddTimeInfoToLayoutInfo(string layoutInfoXml, string cpxFilePath, TimeInfo timeInfo)
        {
            var doc = XDocument.Parse(layoutInfoXml);
            foreach (var item in timeInfo.Items)
            {
                doc.Root.Add(new XElement("timeinfo",
                    new XAttribute("base", item.Key),
                    new XAttribute("start", item.Value[0]),
                    new XAttribute("unit", item.Value[1])));
            }
            return doc.ToString();
        }
    }
}
