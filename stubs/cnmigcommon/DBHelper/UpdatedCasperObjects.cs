// Stand-in for the host application: the objects a database change touched, handed to an add-on with the
// notice. The store (CasperHelper) records here the changed properties of a file and the events a file joined
// or left; the queries answer from that record, and with empty arrays for what it did not change.
using System.Collections.Generic;
using CASPERUtility;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public class UpdatedCasperObjects
    {
        private static readonly FileObject[] NoFiles = new FileObject[0];
        private static readonly EventMasterObject[] NoEventMasters = new EventMasterObject[0];
        private readonly Dictionary<FileObject, string[]> fileProperties = new Dictionary<FileObject, string[]>();
        private readonly Dictionary<FileObject, EventMasterObject[][]> fileEventMasters = new Dictionary<FileObject, EventMasterObject[][]>();
        private readonly Dictionary<EventMasterObject, FileObject[][]> eventMasterFiles = new Dictionary<EventMasterObject, FileObject[][]>();

        public UpdatedCasperObjects()
        {
            UpdatedFileObjects = new List<FileObject>();
            RemovedFileObjects = new List<FileObject>();
            UpdatedEventMasterObjects = new List<EventMasterObject>();
        }

        public List<FileObject> UpdatedFileObjects { get; private set; }

        public List<FileObject> RemovedFileObjects { get; private set; }

        public List<EventMasterObject> UpdatedEventMasterObjects { get; private set; }

        // A file whose properties (names as FileObject spells them) changed: an added or updated file.
        internal void AddUpdatedFile(FileObject fileObject, params string[] properties)
        {
            if (!UpdatedFileObjects.Contains(fileObject))
            {
                UpdatedFileObjects.Add(fileObject);
            }
            fileProperties[fileObject] = properties;
        }

        // A file that left the library, and the events it belonged to.
        internal void AddRemovedFile(FileObject fileObject, EventMasterObject[] eventMasters)
        {
            RemovedFileObjects.Add(fileObject);
            fileEventMasters[fileObject] = new[] { NoEventMasters, eventMasters };
        }

        // Files that joined (inserted) or left an event: the event and each file record the other.
        internal void AddEventFiles(EventMasterObject eventMaster, FileObject[] inserted, FileObject[] deleted)
        {
            UpdatedEventMasterObjects.Add(eventMaster);
            eventMasterFiles[eventMaster] = new[] { inserted, deleted };
            foreach (var fileObject in inserted)
            {
                AddUpdatedFile(fileObject);
                fileEventMasters[fileObject] = new[] { new[] { eventMaster }, NoEventMasters };
            }
            foreach (var fileObject in deleted)
            {
                AddUpdatedFile(fileObject);
                fileEventMasters[fileObject] = new[] { NoEventMasters, new[] { eventMaster } };
            }
        }

        public void QueryChangedProperties(FileObject fileObject, ref string[] fileProperties, ref string[] imageProperties, ref string[] userProperties)
        {
            string[] properties;
            fileProperties = this.fileProperties.TryGetValue(fileObject, out properties) ? properties : new string[0];
            imageProperties = new string[0];
            userProperties = new string[0];
        }

        public void QueryChangedProperties(EventMasterObject eventMasterObject, out string[] properties)
        {
            properties = new string[0];
        }

        public void QueryChangedRelativeObjects(FileObject fileObject, ref FaceObject[] addedFaces, ref FaceObject[] removedFaces, ref EventMasterObject[] addedEventMasters, ref EventMasterObject[] removedEventMasters)
        {
            EventMasterObject[][] eventMasters;
            fileEventMasters.TryGetValue(fileObject, out eventMasters);
            addedFaces = new FaceObject[0];
            removedFaces = new FaceObject[0];
            addedEventMasters = eventMasters == null ? NoEventMasters : eventMasters[0];
            removedEventMasters = eventMasters == null ? NoEventMasters : eventMasters[1];
        }

        public void QueryChangedRelativeObjects(EventMasterObject eventMasterObject, out FileObject[] insertedFiles, out FileObject[] deletedFiles, out EventObject[] insertedEvents, out EventObject[] deletedEvents, out FileObject designatedFile, out FileObject replacedFile)
        {
            FileObject[][] files;
            eventMasterFiles.TryGetValue(eventMasterObject, out files);
            insertedFiles = files == null ? NoFiles : files[0];
            deletedFiles = files == null ? NoFiles : files[1];
            insertedEvents = new EventObject[0];
            deletedEvents = new EventObject[0];
            designatedFile = null;
            replacedFile = null;
        }
    }
}
