// Stand-in for the host application: what a background worker carries: its message window, its input
// and its result.
namespace Selnevel.VeinApp.Common.VAControls
{
    public class MessageWindowWorker
    {
        private object messageWindow;

        public MessageWindow MessageWindow
        {
            get { return (MessageWindow)messageWindow; }
            set { messageWindow = value; }
        }

        public object WorkerParam { get; set; }

        public object Result { get; set; }
    }
}
