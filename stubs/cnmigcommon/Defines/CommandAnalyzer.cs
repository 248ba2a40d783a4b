// Stand-in for the host application: the parsed command line handed to an add-on.
using System.Collections.Generic;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class CommandAnalyzer
    {
        public CommandAnalyzer()
        {
            Options = new Dictionary<string, string>();
        }

        public string OptionF { get; set; }

        public Dictionary<string, string> Options { get; set; }
    }
}
