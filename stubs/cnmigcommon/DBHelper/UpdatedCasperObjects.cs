// Stand-in for the host application: the objects a database change touched, handed to an add-on with the
// notice. The stand-in records no property or relation changes, so the queries answer empty arrays.
using System.Collections.Generic;
using CASPERUtility;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public class UpdatedCasperObjects
    {
        public UpdatedCasperObjects()
        {
            UpdatedFileObjects = new List<FileObject>();
            RemovedFileObjects = new List<FileObject>();
            UpdatedEventMasterObjects = new List<EventMasterObject>();
        }

        public List<FileObject> UpdatedFileObjects { get; private set; }

        public List<FileObject> RemovedFileObjects { get; private set; }

        public List<EventMasterObject> UpdatedEventMasterObjects { get; private set; }

        public void QueryChangedProperties(FileObject fileObject, ref string[] fileProperties, ref string[] imageProperties, ref string[] userProperties)
        {
            fileProperties = new string[0];
            imageProperties = new string[0];
            userProperties = new string[0];
        }

        public void QueryChangedProperties(EventMasterObject eventMasterObject, out string[] properties)
        {
            properties = new string[0];
        }

        public void QueryChangedRelativeObjects(FileObject fileObject, ref FaceObject[] addedFaces, ref FaceObject[] removedFaces, ref EventMasterObject[] addedEventMasters, ref EventMasterObject[] removedEventMasters)
        {
            addedFaces = new FaceObject[0];
            removedFaces = new FaceObject[0];
            addedEventMasters = new EventMasterObject[0];
            removedEventMasters = new EventMasterObject[0];
        }

        public void QueryChangedRelativeObjects(EventMasterObject eventMasterObject, out FileObject[] insertedFiles, out FileObject[] deletedFiles, out EventObject[] insertedEvents, out EventObject[] deletedEvents, out FileObject designatedFile, out FileObject replacedFile)
        {
            insertedFiles = new FileObject[0];
            deletedFiles = new FileObject[0];
            insertedEvents = new EventObject[0];
            deletedEvents = new EventObject[0];
            designatedFile = null;
            replacedFile = null;
        }
    }
}
