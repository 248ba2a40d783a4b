// Stand-in for the host application: the extra data the host's database keeps for an event. The color is
// held as an object so that the class loads where WPF is absent.
using System.Windows.Media;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public class EventInfo
    {
        private object eventColor;

        public EventInfo()
        {
            PrimaryFileId = -1;
        }

        public Color EventColor
        {
            get { return eventColor == null ? new Color() : (Color)eventColor; }
            set { eventColor = value; }
        }

        public string PrimaryImageThumbnailPath { get; set; }

        public int PrimaryFileId { get; set; }
    }
}
