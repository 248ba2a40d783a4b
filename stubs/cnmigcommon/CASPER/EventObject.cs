// Stand-in for the host application: one date range of an event in the host's library database. The
// object is a copy: CasperHelper.SetEventProperties changes the stored range, not this object.
using System;

namespace CASPERUtility
{
    public class EventObject
    {
        public int EventId { get; internal set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
