// Stand-in for the host application: the "please wait" dialog an add-on asks the host to show.
using System;
using System.Threading;

namespace Selnevel.VeinApp.Common
{
    public class WaitDialogViewModel : IDisposable
    {
        private readonly ManualResetEvent shown = new ManualResetEvent(true);

        public string Title { get; set; }

        public string Message { get; set; }

        public bool IsCloseButtonEnabled { get; set; }

        public void WaitForDialogShow()
        {
            shown.WaitOne();
        }

        public void Close()
        {
        }

        public void Dispose()
        {
            Close();
            shown.Dispose();
        }
    }
}
