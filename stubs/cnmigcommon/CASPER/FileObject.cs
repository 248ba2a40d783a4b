// Stand-in for the host application: one file of the host's library database (see CasperHelper).
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.Helper.DBHelper;

namespace CASPERUtility
{
    public class FileObject
    {
        public int FileId { get; internal set; }

        public string FileName { get; set; }

        public string FolderPath { get; set; }

        public DateTime TakenDateTime { get; set; }

        public FileType FileType { get; set; }

        public int Rating { get; set; }

        public int FileState { get; set; }

        public void GetEventMasterObjects(out List<EventMasterObject> eventMasterObjects)
        {
            eventMasterObjects = CasperHelper.GetLinkedEventMasterObjects(this);
        }
    }
}
