// Stand-in for the host application: usage counters of an add-on.
using System.Collections.Generic;

namespace Selnevel.VeinApp.Helper.SurveyWrapper
{
    public class SurveyWrap
    {
        private readonly Dictionary<string, uint> counters = new Dictionary<string, uint>();

        public string ItemNameLaunchWS02 { get { return "LaunchWS02"; } }

        public void Initialize()
        {
        }

        public void InitializeCounterInfo(string counterFileName, object items, uint initialValue)
        {
        }

        public void IncrementCounterInfo(string itemName)
        {
            uint count;
            counters.TryGetValue(itemName, out count);
            counters[itemName] = count + 1;
        }

        public void WriteCounterInfo(string counterFileName)
        {
        }

        public void Terminate()
        {
            counters.Clear();
        }

        public string ItemNameLaunchWS01 { get { return "LaunchWS01"; } }

        public string ItemNameLaunchWS03 { get { return "LaunchWS03"; } }

        public string ItemNameLaunchWS06 { get { return "LaunchWS06"; } }
    }
}
