// Stand-in for the host application: the host's library database, kept in memory. It holds files, events
// (masters with their date ranges, files and cover) and answers the queries and changes the parts make.
// ImportFile does the host's import, which is what fills the library; ImportPictures imports pictures (GetPictures: a folder's).
// A change (import, removed file, rating, an event's files) is recorded and handed on as the host's notice
// (DBManager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CASPERUtility;
using Selnevel.VeinApp.Helper.DBHelper.CasperObjectExtender;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    public static class CasperHelper
    {
        private class MasterRecord
        {
            public EventMasterObject Master;
            public EventInfo Info;
            public FileObject Primary;
            public readonly List<FileObject> Files = new List<FileObject>();
            public readonly List<int> EventIds = new List<int>();
        }

        private static readonly object sync = new object();
        private static readonly List<FileObject> files = new List<FileObject>();
        private static readonly SortedDictionary<int, MasterRecord> masters = new SortedDictionary<int, MasterRecord>();
        private static readonly Dictionary<int, DateTime[]> eventDates = new Dictionary<int, DateTime[]>();
        private static int lastFileId;
        private static int lastMasterId;
        private static int lastEventId;
        private static int backgroundStops;

        public static FileObject ImportFile(string path, DateTime takenDateTime)
        {
            lock (sync)
            {
                var file = new FileObject
                {
                    FileId = ++lastFileId,
                    FileName = Path.GetFileName(path),
                    FolderPath = Path.GetDirectoryName(path),
                    TakenDateTime = takenDateTime,
                    FileType = TypeOf(Path.GetExtension(path)),
                };
                files.Add(file);
                return file;
            }
        }

        /// <summary>
        /// The pictures (JPEG, PNG, BMP) of a folder, by name.
        /// </summary>
        public static IList<string> GetPictures(string folder)
        {
            return Directory.GetFiles(folder).OrderBy(path => path, StringComparer.OrdinalIgnoreCase)
                .Where(path => new[] { FileType.JPEG, FileType.PNG, FileType.BMP }.Contains(TypeOf(Path.GetExtension(path)))).ToList();
        }

        /// <summary>
        /// The host's import of pictures (taken date: the file's time), inside the register sequence.
        /// </summary>
        public static void ImportPictures(IList<string> paths)
        {
            DBManager.RaiseRegisterDBSequence(RegisterDBSequenceEventType.RegisteringNotInterruptible);
            var changes = new UpdatedCasperObjects();
            foreach (var path in paths)
            {
                changes.AddUpdatedFile(ImportFile(path, File.GetLastWriteTime(path)), "FileName", "FolderPath", "TakenDateTime", "FileType");
            }
            DBManager.Notify(EventType.FileAdded, changes);
            DBManager.Notify(EventType.FileNumberChanged, changes);
            DBManager.RaiseRegisterDBSequence(RegisterDBSequenceEventType.RegisteringAfterImportEval);
        }

        internal static void RemoveFile(string path)
        {
            var changes = new UpdatedCasperObjects();
            lock (sync)
            {
                var file = GetFileObject(path);
                if (file == null)
                {
                    return;
                }
                changes.AddRemovedFile(file, GetLinkedEventMasterObjects(file).ToArray());
                files.Remove(file);
                foreach (var record in masters.Values)
                {
                    record.Files.Remove(file);
                    if (record.Primary == file)
                    {
                        record.Primary = null;
                    }
                }
            }
            DBManager.Notify(EventType.FileRemoved, changes);
        }

        private static FileType TypeOf(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return FileType.JPEG;
                case ".bmp":
                    return FileType.BMP;
                case ".png":
                    return FileType.PNG;
                case ".pdf":
                    return FileType.PDF;
                case ".mov":
                case ".mp4":
                case ".avi":
                case ".mts":
                    return FileType.Movie;
                default:
                    return FileType.Image;
            }
        }

        private static string FullPath(FileObject file)
        {
            return Path.Combine(file.FolderPath, file.FileName);
        }

        private static MasterRecord Record(EventMasterObject master)
        {
            MasterRecord record;
            return master != null && masters.TryGetValue(master.EventMasterId, out record) ? record : null;
        }

        private static EventObject EventOf(int eventId)
        {
            DateTime[] dates = eventDates[eventId];
            return new EventObject { EventId = eventId, StartDate = dates[0], EndDate = dates[1] };
        }

        private static EventMasterObject[] MastersWhere(Func<DateTime[], bool> covers)
        {
            lock (sync)
            {
                return masters.Values.Where(record => record.EventIds.Any(id => covers(eventDates[id])))
                    .Select(record => record.Master).ToArray();
            }
        }

        public static void StopBackgroundRegistering()
        {
            lock (sync)
            {
                backgroundStops++;
            }
        }

        public static void StartBackgroundRegistering()
        {
            lock (sync)
            {
                backgroundStops--;
            }
        }

        public static FileObject[] GetCalendarFileObjects()
        {
            lock (sync)
            {
                return files.ToArray();
            }
        }

        public static FileObject[] GetCalendarFileObjects(IEnumerable<FileObject> fileObjects)
        {
            lock (sync)
            {
                return fileObjects.Where(files.Contains).ToArray();
            }
        }

        public static FileObject GetFileObject(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            lock (sync)
            {
                return files.FirstOrDefault(file => string.Equals(FullPath(file), path, StringComparison.OrdinalIgnoreCase));
            }
        }

        public static FileObject[] GetFileObjects(IEnumerable<string> paths)
        {
            return paths.Select(GetFileObject).Where(file => file != null).ToArray();
        }

        public static FileInformation GetFileInformation(FileObject fileObject)
        {
            var info = new FileInformation
            {
                FileName = fileObject.FileName,
                TakenDateTime = fileObject.TakenDateTime,
                Rating = fileObject.Rating,
                EventName = string.Join(",", GetLinkedEventMasterObjects(fileObject).Select(master => master.EventName)),
                PersonName = string.Empty,
            };
            var fileInfo = new FileInfo(FullPath(fileObject));
            if (fileInfo.Exists)
            {
                info.FileSize = fileInfo.Length;
            }
            if (fileObject.FileType == FileType.PDF)
            {
                info.IsSecurityPdf = false;
            }
            return info;
        }

        public static bool SetRating(FileObject[] fileObjects, int rating)
        {
            var changes = new UpdatedCasperObjects();
            lock (sync)
            {
                foreach (var file in fileObjects)
                {
                    file.Rating = rating;
                    changes.AddUpdatedFile(file, "Rating");
                }
            }
            DBManager.Notify(EventType.FileUpdated, changes);
            return true;
        }

        internal static List<EventMasterObject> GetLinkedEventMasterObjects(FileObject fileObject)
        {
            lock (sync)
            {
                return masters.Values.Where(record => record.Files.Any(file => file.FileId == fileObject.FileId))
                    .Select(record => record.Master).ToList();
            }
        }

        internal static EventInfo GetEventInfo(EventMasterObject master)
        {
            lock (sync)
            {
                var record = Record(master);
                return record == null ? null : record.Info;
            }
        }

        public static EventMasterObject[] GetEventMasterObjects()
        {
            lock (sync)
            {
                return masters.Values.Select(record => record.Master).ToArray();
            }
        }

        public static EventMasterObject[] GetEventMasterObjects(IEnumerable<int> eventMasterIds)
        {
            lock (sync)
            {
                MasterRecord record;
                return eventMasterIds.Where(id => masters.TryGetValue(id, out record))
                    .Select(id => masters[id].Master).ToArray();
            }
        }

        public static EventMasterObject[] GetEventMasterObjects(int year, int month)
        {
            var first = new DateTime(year, month, 1);
            var last = first.AddMonths(1).AddDays(-1);
            return MastersWhere(dates => dates[0].Date <= last && dates[1].Date >= first);
        }

        public static EventMasterObject[] GetEventMasterObjects(int year, int month, int day)
        {
            var date = new DateTime(year, month, day);
            return MastersWhere(dates => dates[0].Date <= date && dates[1].Date >= date);
        }

        public static EventMasterObject RegisterEventMasterObject(int category, int subCategory, string name, EventInfo eventInfo)
        {
            lock (sync)
            {
                var master = new EventMasterObject
                {
                    EventMasterId = ++lastMasterId,
                    EventType = category,
                    EventSubType = subCategory,
                    EventName = name,
                };
                masters.Add(master.EventMasterId, new MasterRecord { Master = master, Info = eventInfo });
                return master;
            }
        }

        public static bool SetEventMasterProperties(EventMasterObject master, IntegerChanger category, IntegerChanger subCategory, StringChanger name, EventInfoChanger eventInfo)
        {
            lock (sync)
            {
                var record = Record(master);
                if (record == null)
                {
                    return false;
                }
                if (category != null)
                {
                    master.EventType = category.Value;
                }
                if (subCategory != null)
                {
                    master.EventSubType = subCategory.Value;
                }
                if (name != null)
                {
                    master.EventName = name.Value;
                }
                if (eventInfo != null)
                {
                    record.Info = eventInfo.Value;
                }
                return true;
            }
        }

        public static bool UnregisterEventMasterObject(EventMasterObject[] eventMasterObjects)
        {
            lock (sync)
            {
                foreach (var master in eventMasterObjects)
                {
                    var record = Record(master);
                    if (record != null)
                    {
                        record.EventIds.ForEach(id => eventDates.Remove(id));
                        masters.Remove(master.EventMasterId);
                    }
                }
                return true;
            }
        }

        public static FileObject[] GetEventFileObjects(EventMasterObject master)
        {
            lock (sync)
            {
                var record = Record(master);
                return record == null ? new FileObject[0] : record.Files.ToArray();
            }
        }

        public static bool RegisterEventFileObjects(EventMasterObject master, FileObject[] fileObjects)
        {
            var inserted = new List<FileObject>();
            lock (sync)
            {
                var record = Record(master);
                if (record == null)
                {
                    return false;
                }
                foreach (var file in fileObjects)
                {
                    if (!record.Files.Any(linked => linked.FileId == file.FileId))
                    {
                        record.Files.Add(file);
                        inserted.Add(file);
                    }
                }
            }
            NotifyEventFiles(master, inserted.ToArray(), new FileObject[0]);
            return true;
        }

        public static bool UnregisterEventFileObjects(EventMasterObject master, IList<FileObject> fileObjects)
        {
            FileObject[] deleted;
            lock (sync)
            {
                var record = Record(master);
                if (record == null)
                {
                    return false;
                }
                deleted = record.Files.Where(linked => fileObjects.Any(file => file.FileId == linked.FileId)).ToArray();
                record.Files.RemoveAll(deleted.Contains);
            }
            NotifyEventFiles(master, new FileObject[0], deleted);
            return true;
        }

        private static void NotifyEventFiles(EventMasterObject master, FileObject[] inserted, FileObject[] deleted)
        {
            if (inserted.Length + deleted.Length > 0)
            {
                var changes = new UpdatedCasperObjects();
                changes.AddEventFiles(master, inserted, deleted);
                DBManager.Notify(EventType.FileUpdated, changes);
            }
        }

        public static FileObject GetPrimaryFileObject(EventMasterObject master)
        {
            lock (sync)
            {
                var record = Record(master);
                return record == null ? null : record.Primary;
            }
        }

        public static bool RegisterPrimaryFileObject(EventMasterObject master, FileObject fileObject)
        {
            lock (sync)
            {
                var record = Record(master);
                if (record == null || fileObject == null)
                {
                    return false;
                }
                record.Primary = fileObject;
                return true;
            }
        }

        public static bool UnregisterPrimaryFileObject(EventMasterObject master)
        {
            lock (sync)
            {
                var record = Record(master);
                if (record == null)
                {
                    return false;
                }
                record.Primary = null;
                return true;
            }
        }

        public static EventObject[] GetEventObjects(EventMasterObject master)
        {
            lock (sync)
            {
                var record = Record(master);
                return record == null ? new EventObject[0] : record.EventIds.Select(EventOf).ToArray();
            }
        }

        public static EventObject RegisterEventObjectFromDate(EventMasterObject master, DateTime startDate, DateTime endDate)
        {
            lock (sync)
            {
                var record = Record(master);
                if (record == null)
                {
                    return null;
                }
                int id = ++lastEventId;
                eventDates[id] = new[] { startDate, endDate };
                record.EventIds.Add(id);
                return EventOf(id);
            }
        }

        public static bool RegisterEventObjects(EventMasterObject master, EventObject[] eventObjects)
        {
            lock (sync)
            {
                var record = Record(master);
                if (record == null)
                {
                    return false;
                }
                foreach (var eventObject in eventObjects ?? new EventObject[0])
                {
                    eventDates[eventObject.EventId] = new[] { eventObject.StartDate, eventObject.EndDate };
                    if (!record.EventIds.Contains(eventObject.EventId))
                    {
                        record.EventIds.Add(eventObject.EventId);
                    }
                }
                return true;
            }
        }

        public static bool UnregisterEventObjects(EventMasterObject master, EventObject[] eventObjects)
        {
            lock (sync)
            {
                var record = Record(master);
                if (record == null)
                {
                    return false;
                }
                foreach (var eventObject in eventObjects ?? new EventObject[0])
                {
                    record.EventIds.Remove(eventObject.EventId);
                }
                return true;
            }
        }

        public static bool SetEventProperties(EventObject eventObject, DateTimeChanger startDate, DateTimeChanger endDate)
        {
            lock (sync)
            {
                DateTime[] dates;
                if (!eventDates.TryGetValue(eventObject.EventId, out dates))
                {
                    return false;
                }
                if (startDate != null)
                {
                    dates[0] = startDate.Value;
                }
                if (endDate != null)
                {
                    dates[1] = endDate.Value;
                }
                return true;
            }
        }
    }
}
