// Stand-in for the host application: the "please wait" dialog an add-on asks the host to show. The host
// shows it modally until Close and reports when it is shown; WaitForDialogShow waits for that.
using System;
using System.Threading;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.Common
{
    public class WaitDialogViewModel : DialogViewModel, IDisposable
    {
        private readonly ManualResetEvent shown = new ManualResetEvent(false);

        public string Title { get; set; }

        public string Message { get; set; }

        public bool IsCloseButtonEnabled { get; set; }

        public void WaitForDialogShow()
        {
            shown.WaitOne();
        }

        /// <summary>Called by the host once the dialog is on screen.</summary>
        public void OnShown()
        {
            shown.Set();
        }

        public void Dispose()
        {
            Close();
            shown.Dispose();
        }
    }
}
