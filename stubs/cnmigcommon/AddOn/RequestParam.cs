// Stand-in for the host application: one request of an add-on to the host (what, to whom, with what), and
// the host's answer.
using System;
using System.Collections.Generic;

namespace Selnevel.VeinApp.Common.AddOn
{
    public class RequestParam
    {
        public string TargetName { get; set; }

        public string ActionName { get; set; }

        public List<Tuple<Type, object>> InParams { get; set; }

        public object OutParam { get; set; }
    }
}
