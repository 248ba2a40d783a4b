// Stand-in for the host application: one event (name, category, sub-category) of the host's library
// database. The database hands out the same object for one id.
using Selnevel.VeinApp.Helper.DBHelper;

namespace CASPERUtility
{
    public class EventMasterObject
    {
        public int EventMasterId { get; internal set; }

        public string EventName { get; internal set; }

        public int EventType { get; internal set; }

        public int EventSubType { get; internal set; }

        public EventInfo GetEventInfo()
        {
            return CasperHelper.GetEventInfo(this);
        }

        public void GetPrimaryFileObject(out FileObject fileObject)
        {
            fileObject = CasperHelper.GetPrimaryFileObject(this);
        }
    }
}
