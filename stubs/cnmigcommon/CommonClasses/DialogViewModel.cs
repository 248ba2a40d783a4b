// Stand-in for the host application: the view model of a dialog the host shows; Close sets the result
// and raises Closed for the window that shows it.
using System;
using System.Windows;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class DialogViewModel : ViewModelBase
    {
        private object windowStyle;

        public event EventHandler Closed;

        public bool? DialogResult { get; set; }

        public bool AllowsTransparency { get; set; }

        public WindowStyle WindowStyle
        {
            get { return windowStyle == null ? WindowStyle.SingleBorderWindow : (WindowStyle)windowStyle; }
            set { windowStyle = value; }
        }

        public void Close()
        {
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }
    }
}
