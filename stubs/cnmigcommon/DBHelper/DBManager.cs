// Stand-in for the host application: the state of the host's background database work and its notices.
using System;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public static class DBManager
    {
        public static event EventHandler<RegisterDBSequenceEventArgs> RegisterDBSequenceEvent;

        public static bool IsBackgroundTask { get; set; }

        /// <summary>What hands a change of the library to the add-on (its DatabaseEventNotify); set by stubs/Host.</summary>
        public static Action<EventType, UpdatedCasperObjects> DatabaseEventNotifier { get; set; }

        internal static void Notify(EventType eventType, UpdatedCasperObjects updatedCasperObjects)
        {
            var notifier = DatabaseEventNotifier;
            if (notifier != null)
            {
                notifier(eventType, updatedCasperObjects);
            }
        }

        internal static void RaiseRegisterDBSequence(RegisterDBSequenceEventType eventType)
        {
            var handler = RegisterDBSequenceEvent;
            if (handler != null)
            {
                handler(null, new RegisterDBSequenceEventArgs { EventType = eventType });
            }
        }
    }
}
