// Stand-in for the host application: the time frame of each time slice base for the auto layout.
using System.Collections.Generic;

namespace Selnevel.VeinApp.Helper.Template
{
    public class TimeInfo
    {
        internal readonly List<KeyValuePair<string, TimeFormat[]>> Items = new List<KeyValuePair<string, TimeFormat[]>>();

        public void AddTimeInfo(string baseName, TimeFormat start, TimeFormat unit)
        {
            Items.Add(new KeyValuePair<string, TimeFormat[]>(baseName, new[] { start, unit }));
        }
    }
}
