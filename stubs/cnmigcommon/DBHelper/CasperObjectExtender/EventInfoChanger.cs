// Stand-in for the host application: a new value for one property of a database object.
using System;

namespace Selnevel.VeinApp.Helper.DBHelper.CasperObjectExtender
{
    public class EventInfoChanger
    {
        private EventInfoChanger(EventInfo value)
        {
            Value = value;
        }

        internal EventInfo Value { get; private set; }

        public static EventInfoChanger Updater(EventInfo value)
        {
            return new EventInfoChanger(value);
        }
    }
}
