// Stand-in for the host application: what the host's database tells about one file.
using System;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public class FileInformation
    {
        public string FileName { get; set; }

        public DateTime? TakenDateTime { get; set; }

        public long? FileSize { get; set; }

        public int Rating { get; set; }

        public string EventName { get; set; }

        public string PersonName { get; set; }

        public bool? IsSecurityPdf { get; set; }
    }
}
