// Stand-in for the host application: the notice the host's database sends while it registers files.
using System;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public class RegisterDBSequenceEventArgs : EventArgs
    {
        public RegisterDBSequenceEventType EventType { get; set; }
    }
}
