// Stand-in for the host application: the state of the host's background database work and its notices.
using System;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public static class DBManager
    {
        public static event EventHandler<RegisterDBSequenceEventArgs> RegisterDBSequenceEvent;

        public static bool IsBackgroundTask { get; set; }
    }
}
