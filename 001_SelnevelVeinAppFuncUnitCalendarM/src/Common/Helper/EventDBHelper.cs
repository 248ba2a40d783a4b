/*
 * Reads and writes calendar events through CasperHelper. An event master has a category,
 * subcategory, name, attached image files, an optional primary image and a set of date-range event
 * objects, and these methods map them to and from the EventMasterData, EventData and ImageData
 * models. Writes that change date ranges unregister a master's stored events, rebuild the list in
 * memory and register it again. The EventInfo stored on each master holds its color, primary file
 * id and icon path; GetEventInfo regenerates the three icon files named after the master id when
 * makeIcon is set. In the larger writers, CasperHelper failures are raised as EventDBException and
 * become a false or null result plus an internal-error message box, while other exceptions
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Helper.DBHelper.CasperObjectExtender;
using CASPERUtility;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    /// <summary>
    /// カレンダーイベント DB管理クラス
    /// </summary>
    internal static class EventDBHelper
    {
        /// <summary>
        /// 不正な ID
        /// </summary>
        private const int InvalidId = -1;

        #region EventMaster DB Helper.
        /// <summary>
        /// EventMaster を作成する
        /// </summary>
        /// <param name="eventMasterData">EventMaster情報</param>
        /// <returns>作成された EventMaster 情報</returns>
        internal static EventMasterData CreateEventMaster(EventMasterData eventMasterData)
        {
            // Builds the master in this order: register it with a color-only EventInfo, attach the
            // image files, link the primary image, register one event object per date range,
            // reload the master, then store a full EventInfo. The full EventInfo comes last
            // because its icon file names use the master id, which exists only after registration.
            // A null argument throws ArgumentNullException. Any EventDBException yields null and
            // an error dialog.
            if (eventMasterData == null)
            {
                throw new ArgumentNullException("eventMasterData");
            }

            EventMasterData result = null;

            try
            {
                bool success;
                Color eventColor = eventMasterData.GetsEventColor();

                var info = new EventInfo
                {
                    EventColor = eventColor,
                };

                // A null object means the register call failed. The EventDBException raised here
                // is caught below and turns into a null result.
                EventMasterObject eventMasterObject = CasperHelper.RegisterEventMasterObject(
                    category: eventMasterData.Category, subCategory: eventMasterData.SubCategory,
                    name: eventMasterData.Name, eventInfo: info);
                if (eventMasterObject == null)
                {
                    throw new EventDBException("CasperHelper.RegisterEventMasterObject");
                }

                List<string> imageFiles = eventMasterData.GetsImageFiles();

                // Only paths that CasperHelper resolves to FileObjects are attached. A null or
                // empty lookup result skips the attach call instead of counting as a failure.
                FileObject[] fileObjects = CasperHelper.GetFileObjects(imageFiles);

                if ((fileObjects != null) && (fileObjects.Length > 0))
                {
                    success = CasperHelper.RegisterEventFileObjects(eventMasterObject, fileObjects);
                    if (!success)
                    {
                        throw new EventDBException("CasperHelper.RegisterEventFileObjects");
                    }
                }

                string primaryImageFilePath = string.Empty;
                FileObject primaryFileObject = null;
                // The primary image is optional. With no flag, no path or no matching FileObject,
                // primaryFileObject stays null, and GetEventInfo later records InvalidId as the
                // primary file id and builds the icons from an empty source path.
                if (eventMasterData.HasPrimaryImage)
                {
                    primaryImageFilePath = eventMasterData.PrimaryImageFilePath;
                    if (!string.IsNullOrEmpty(primaryImageFilePath))
                    {
                        primaryFileObject = CasperHelper.GetFileObject(primaryImageFilePath);
                        if (primaryFileObject != null)
                        {
                            success = CasperHelper.RegisterPrimaryFileObject(eventMasterObject, primaryFileObject);
                            if (!success)
                            {
                                throw new EventDBException("CasperHelper.RegisterPrimaryFileObject");
                            }
                        }
                    }
                }

                // Reset before the loop because earlier steps assigned it. The &= accumulation
                // needs a true starting value, so one failed registration anywhere in the list
                // leaves it false. Every date range is still attempted after a failure, because
                // ForEach does not stop early.
                success = true;
                // The callback clears success when the register call returns null, which causes
                // the exception below.
                eventMasterData.Events.ForEach(eventData =>
                    {
                        EventObject eventObject =
                            CasperHelper.RegisterEventObjectFromDate(eventMasterObject,
                                eventData.StartDate, eventData.EndDate);
                        success &= (eventObject != null);
                    });
                if (!success)
                {
                    throw new EventDBException("CasperHelper.RegisterEventObjectFromDate");
                }

                // Reloading through GetEventMaster gives the result the id, images, events and
                // primary path as stored, instead of echoing the input object.
                result = GetEventMaster(eventMasterObject.EventMasterId);

                // makeIcon is true here, so the icon files for the new id are regenerated from the
                // primary image before the EventInfo is saved. Only the EventInfo changer is
                // passed to SetEventMasterProperties; the category, subcategory and name changers
                // are null.
                EventInfo info2 = GetEventInfo(result.Id, eventColor, primaryFileObject, true);
                EventInfoChanger infoChanger = EventInfoChanger.Updater(info2);

                success = CasperHelper.SetEventMasterProperties(eventMasterObject, null, null, null, infoChanger);
                if (!success)
                {
                    throw new EventDBException("CasperHelper.SetEventMasterProperties");
                }

                result.IconImagePath = info2.PrimaryImageThumbnailPath;

                // Same naming as in GetEventMasterData. For id 12 the selected icon is
                // ThumbnailFolder\12_C.png and the mouse-over icon is ThumbnailFolder\12_R.png.
                string imageName = string.Format(CultureInfo.InvariantCulture, "{0}_C.png", result.Id);
                result.IconImagePath_Selected = Path.Combine(CalendarConstants.ThumbnailFolder, imageName);
                result.IconImagePath_MouseOver = Path.Combine(CalendarConstants.ThumbnailFolder,
                    string.Format(CultureInfo.InvariantCulture, "{0}_R.png", result.Id));
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (EventDBException)
            {
                // Reached only for the EventDBExceptions thrown above. VAException,
                // OutOfMemoryException and every other exception are rethrown unchanged. No
                // rollback happens here, so whatever was registered before the failing step stays
                // registered.
                result = null;
            }
            catch (Exception)
            {
                throw;
            }

            // A null result at this point can only come from the EventDBException branch. If the
            // reload returned null, the following member access would throw, and that exception is
            // rethrown.
            if (result == null)
            {
                // 予期しないエラーが発生しました。
                Window window = CalendarAddOnHelper.GetCurrentMainWindow();
                // The caller still receives null after the dialog closes and must handle it.
                VAMessageBox.Show(window, Resources.WarningInternalError, MessageBoxImage.Error);
            }

            return result;
        }

        /// <summary>
        /// EventMasterID に指定する ID のイベントが存在するかどうかを調べます。<br />
        /// イベントが存在する場合、戻り値に true を返します。
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <returns>true の場合はイベントが存在する、false の場合はイベントが存在しない</returns>
        internal static bool ExistsEventMaster(int eventMasterId)
        {
            // Looks the id up directly, with no date restriction. The overload below only sees
            // masters that have an event on one day.
            EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
            if (eventMasterObject == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定した指定日に EventMasterID に指定する ID のイベントが存在するかどうかを調べます。<br />
        /// イベントが存在する場合、戻り値に true を返します。
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <param name="targetDate">対象日</param>
        /// <returns>true の場合はイベントが存在する、false の場合はイベントが存在しない</returns>
        internal static bool ExistsEventMaster(int eventMasterId, DateTime targetDate)
        {
            // Only masters returned for that year, month and day are checked, so the answer is
            // false when the master exists but has no event on targetDate. ContainsEventMaster
            // performs the same test and also checks the array and its elements for null.
            EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects(
                targetDate.Year, targetDate.Month, targetDate.Day);
            foreach (EventMasterObject element in eventMasterObjects)
            {
                if (element.EventMasterId == eventMasterId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 全ての EventMaster を取得する
        /// </summary>
        /// <returns>EventMaster の配列。 該当するレコードが存在しない場合、空の配列を返す。</returns>
        internal static EventMasterData[] GetEventMasters()
        {
            // Produces one EventMasterData per stored master. Each is fully loaded through
            // GetEventMasterData with images, primary path, events and icon paths, so the cost
            // grows with the number of masters and their files.
            List<EventMasterData> eventMasterDataList = new List<EventMasterData>();
            EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects();
            foreach (EventMasterObject element in eventMasterObjects)
            {
                EventMasterData eventMasterData = GetEventMasterData(element);
                eventMasterDataList.Add(eventMasterData);
            }
            return eventMasterDataList.ToArray();
        }

        /// <summary>
        /// 指定した ID の EventMaster を取得する
        /// </summary>
        /// <param name="id">EventMaster の ID</param>
        /// <returns>指定した EventMaster。 該当するレコードが存在しない場合、null を返す。</returns>
        internal static EventMasterData GetEventMaster(int id)
        {
            // Returns null for an unknown id instead of throwing. CreateEventMaster uses this
            // lookup to obtain the stored id after registering.
            EventMasterObject eventMasterObject = EventDBHelper.GetEventMasterObject(id);

            if (eventMasterObject == null)
            {
                return null;
            }

            EventMasterData result = GetEventMasterData(eventMasterObject);

            return result;
        }

        /// <summary>
        /// Reads the three related collections of a master and assembles an EventMasterData. Images
        /// are sorted by taken time, then file name, before conversion, so Images follows shooting
        /// order and skips unanalyzed files. PrimaryImageFilePath is set only for a moving, pseudo
        /// or still primary image. Events are ordered by start and end date. Icon paths are filled
        /// in only when the master carries an EventInfo.
        /// </summary>
        private static EventMasterData GetEventMasterData(EventMasterObject eventMasterObject)
        {
            FileObject[] fileObjects = CasperHelper.GetEventFileObjects(eventMasterObject);
            FileObject primaryFileObject = CasperHelper.GetPrimaryFileObject(eventMasterObject);
            EventObject[] eventObjects = CasperHelper.GetEventObjects(eventMasterObject);

            EventMasterData result = new EventMasterData(eventMasterObject);
            Array.Sort(fileObjects, CompareFileObjects);
            List<ImageData> imageDataList = ToImageDataList(fileObjects);
            result.Images.AddRange(imageDataList);
            if (primaryFileObject != null)
            {
                var primaryImageData = new ImageData(primaryFileObject);
                bool check = CheckEffectivePrimaryImage(primaryImageData);
                if (check)
                {
                    result.PrimaryImageFilePath = primaryImageData.FilePath;
                }
            }
            List<EventData> eventDataList = ToEventDataList(eventObjects);
            result.Events.AddRange(eventDataList);
            // Without an EventInfo, the three icon paths keep whatever values the EventMasterData
            // constructor gives them.
            EventInfo primaryInfo = eventMasterObject.GetEventInfo();
            if (primaryInfo != null)
            {
                result.IconImagePath = primaryInfo.PrimaryImageThumbnailPath;

                // The selected path points to the "_C" icon and the mouse-over path to the "_R"
                // icon.
                string imageName = string.Format(CultureInfo.InvariantCulture, "{0}_C.png", result.Id);
                result.IconImagePath_Selected = Path.Combine(CalendarConstants.ThumbnailFolder, imageName);
                result.IconImagePath_MouseOver = Path.Combine(CalendarConstants.ThumbnailFolder,
                    string.Format(CultureInfo.InvariantCulture, "{0}_R.png", result.Id));
            }

            return result;
        }

        /// <summary>
        /// Accepts exactly the Moving, Pseudo and Still file types. Any other FileType returns
        /// false, and GetEventMasterData then leaves PrimaryImageFilePath unset even though a
        /// primary file is linked.
        /// </summary>
        private static bool CheckEffectivePrimaryImage(ImageData primaryImageData)
        {
            if (primaryImageData.FileType == FileType.Moving)
            {
                return true;
            }

            if (primaryImageData.FileType == FileType.Pseudo)
            {
                return true;
            }

            if (primaryImageData.FileType == FileType.Still)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// EventMaster を更新する
        /// </summary>
        /// <param name="eventMasterData">更新する EventMaster 情報</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        internal static bool UpdateEventMaster(EventMasterData eventMasterData)
        {
            // A null argument or an unknown id returns false without a dialog. Only failures after
            // the master is found raise EventDBException and show the internal-error dialog. The
            // steps run in this order: properties, then event dates, then the primary image link.
            if (eventMasterData == null)
            {
                return false;
            }

            bool result = true;

            try
            {
                bool success;
                EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterData.Id);
                if (eventMasterObject == null)
                {
                    return false;
                }

                // now is the FileObject for the requested primary image. It stays null when the
                // data has no primary image or the path does not resolve. The new EventInfo
                // records it as primary file and uses it as the icon source.
                FileObject now = null;
                if (eventMasterData.HasPrimaryImage)
                {
                    string primaryImageFilePath = eventMasterData.PrimaryImageFilePath;
                    now = CasperHelper.GetFileObject(primaryImageFilePath);
                }

                FileObject current = null;
                eventMasterObject.GetPrimaryFileObject(out current);
                string currentFilePath = string.Empty;
                if (current != null)
                {
                    currentFilePath = Path.Combine(current.FolderPath, current.FileName);
                }

                // Detects a change of primary image by path, comparing the requested
                // PrimaryImageFilePath case-sensitively with the stored primary's folder plus file
                // name. Example: stored C:\a\1.jpg and requested C:\a\1.jpg give false. Any other
                // value, including an empty path while a primary is stored, gives true.
                bool primaryImageUpdated = false;
                if (eventMasterData.PrimaryImageFilePath != currentFilePath)
                {
                    primaryImageUpdated = true;
                }

                var categoryChanger = IntegerChanger.Updater(eventMasterData.Category);
                var subCategoryChanger = IntegerChanger.Updater(eventMasterData.SubCategory);
                var nameChanger = StringChanger.Updater(eventMasterData.Name);

                // primaryImageUpdated is passed as makeIcon, so the icon files are regenerated
                // only when the primary image path changed. The color comes from the data's
                // GetsEventColor.
                EventInfo eventInfo = GetEventInfo(eventMasterObject.EventMasterId, eventMasterData.GetsEventColor(), now, primaryImageUpdated);
                var eventInfoChanger = EventInfoChanger.Updater(eventInfo);

                // プロパティ情報を更新
                success = CasperHelper.SetEventMasterProperties(eventMasterObject, categoryChanger,
                    subCategoryChanger, nameChanger, eventInfoChanger);
                if (!success)
                {
                    throw new EventDBException("CasperHelper.SetEventMasterProperties");
                }

                // All stored events are unregistered before the updated set is registered again.
                // Because of this, a stored event whose id does not appear in the data is not
                // registered again.
                EventObject[] eventObjects = CasperHelper.GetEventObjects(eventMasterObject);
                success = CasperHelper.UnregisterEventObjects(eventMasterObject, eventObjects);
                if (!success)
                {
                    throw new EventDBException("CasperHelper.UnregisterEventObjects");
                }

                success = true;

                // Keeps only stored events whose EventId matches an Id in the data, with their
                // dates replaced. An EventData entry without a matching stored event produces no
                // object, so this step edits existing ranges but never adds new ones.
                eventObjects = UpdateEventObject(eventMasterData.Events.ToArray(), eventObjects);
                success = CasperHelper.RegisterEventObjects(eventMasterObject, eventObjects);
                if (!success)
                {
                    throw new EventDBException("CasperHelper.RegisterEventObjects");
                }

                // サムネイル画像に関する情報を更新
                if (eventMasterData.HasPrimaryImage)
                {
                    // Unlike the earlier lookup, a primary path that cannot be resolved counts as
                    // a failure here.
                    string primaryImageFilePath = eventMasterData.PrimaryImageFilePath;
                    FileObject primaryFileObject = CasperHelper.GetFileObject(primaryImageFilePath);
                    if (primaryFileObject == null)
                    {
                        throw new EventDBException("CasperHelper.GetFileObject");
                    }
                    success = CasperHelper.RegisterPrimaryFileObject(eventMasterObject, primaryFileObject);
                    if (!success)
                    {
                        throw new EventDBException("CasperHelper.RegisterPrimaryFileObject");
                    }
                }
                else
                {
                    // Without a requested primary image, the stored primary link is removed, and
                    // only if one exists.
                    FileObject primaryFileObject = CasperHelper.GetPrimaryFileObject(eventMasterObject);
                    if (primaryFileObject != null)
                    {
                        success = CasperHelper.UnregisterPrimaryFileObject(eventMasterObject);
                        if (!success)
                        {
                            throw new EventDBException("CasperHelper.UnregisterPrimaryFileObject");
                        }
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (EventDBException)
            {
                // Steps completed before the failure, such as the property update or the event
                // unregistration, are not undone here.
                result = false;
            }
            catch (Exception)
            {
                throw;
            }

            if (!result)
            {
                // 予期しないエラーが発生しました。
                Window window = CalendarAddOnHelper.GetCurrentMainWindow();
                VAMessageBox.Show(window, Resources.WarningInternalError, MessageBoxImage.Error);
            }

            return result;
        }

        /// <summary>
        /// EventMaster を削除する
        /// </summary>
        /// <param name="eventMasterId">削除する EventMaster の ID</param>
        /// <returns>true の場合は削除成功, false の場合は削除失敗 (対象データが存在しない場合を含む)</returns>
        internal static bool DeleteEventMaster(int eventMasterId)
        {
            // Looks the master up by key directly. An empty lookup result returns false without a
            // dialog.
            int[] keys = new int[] { eventMasterId };
            EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects(keys);
            if (eventMasterObjects.Length <= 0)
            {
                return false;
            }

            EventMasterObject eventMasterObject = eventMasterObjects[0];

            string primaryImageFilePath = string.Empty;
            // The thumbnail path is read from the EventInfo before the master is unregistered. It
            // stays empty without an EventInfo, and File.Exists on an empty path is false, so
            // nothing is deleted in that case.
            EventInfo primaryInfo = eventMasterObject.GetEventInfo();
            if (primaryInfo != null)
            {
                primaryImageFilePath = primaryInfo.PrimaryImageThumbnailPath;
            }

            bool result = CasperHelper.UnregisterEventMasterObject(eventMasterObjects);
            // The icon file is removed only after a successful unregister. An IOException while
            // deleting is ignored, and the method still returns the unregister result. Only the
            // path stored as PrimaryImageThumbnailPath is deleted here.
            if (result && File.Exists(primaryImageFilePath))
            {
                try
                {
                    File.Delete(primaryImageFilePath);
                }
                catch (IOException)
                {
                    // ここでエラーもしくは例外は無視
                }
            }
            return result;
        }

        /// <summary>
        /// 指定した日付に対象のイベントが存在するかを判定する。
        /// </summary>
        /// <param name="targetDay">指定日</param>
        /// <param name="eventMasterId">対象のイベントのId</param>
        /// <returns>true：存在する。false：存在しない。</returns>
        internal static bool ContainsEventMaster(DateTime targetDay, int eventMasterId)
        {
            // Performs the same test as the date overload of ExistsEventMaster, but tolerates a
            // null array and null elements. The loop stops at the first match.
            EventMasterObject[] eventMasterObjects =
                CasperHelper.GetEventMasterObjects(targetDay.Year, targetDay.Month, targetDay.Day);
            if (eventMasterObjects == null || eventMasterObjects.Length <= 0) 
            {
                return false;
            }

            bool result = false;
            foreach (var element in eventMasterObjects) 
            {
                if (element != null && element.EventMasterId == eventMasterId) 
                {
                    result = true;
                    break;
                }
            }
            
            return result;
        }

        /// <summary>
        /// サムネイル画像のファイルパスを返す。
        /// </summary>
        /// <param name="eventMasterId">イベントId</param>
        /// <returns>サムネイル画像のパス。</returns>
        internal static string GetPrimaryImageFilePath(int eventMasterId)
        {
            // Returns the primary image as folder plus file name. Returns an empty string when the
            // master or its primary link does not exist. Unlike GetEventMasterData, no file-type
            // check is made.
            string primaryImageFilePath = string.Empty;

            EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
            if (eventMasterObject != null)
            {
                FileObject primaryFileObject = CasperHelper.GetPrimaryFileObject(eventMasterObject);
                if (primaryFileObject != null)
                {
                    primaryImageFilePath = Path.Combine(primaryFileObject.FolderPath, primaryFileObject.FileName);
                }
            }

            return primaryImageFilePath;
        }

        /// <summary>
        /// EventMaster 全件の PrimaryImageFileObject を更新する
        /// </summary>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        internal static bool UpdateEventPrimaryImages()
        {
            // Starts false and ORs every per-master result. It is true if at least one master's
            // primary image was rebuilt, and false when every call declined or failed. Each
            // failing call can show its own error dialog, so many masters can produce many
            // dialogs.
            bool result = false;

            EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects();
            foreach (EventMasterObject element in eventMasterObjects)
            {
                result |= UpdateEventPrimaryImage(element);
            }

            return result;
        }

        /// <summary>
        /// 指定した ID の EventMaster の PrimaryImageFileObject を更新する
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        internal static bool UpdateEventPrimaryImage(int eventMasterId)
        {
            // An unknown id passes null on, and the overload turns that into false without a
            // dialog.
            EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
            bool result = UpdateEventPrimaryImage(eventMasterObject);
            return result;
        }

        /// <summary>
        /// 指定した ID の EventMaster の PrimaryImageFileObject を更新する
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <param name="primaryFilePath">カバー写真のファイルパス</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        internal static bool UpdateEventPrimaryImage(int eventMasterId, string primaryFilePath)
        {
            // Same null handling as above. The two-argument private overload replaces
            // primaryFilePath with the earliest attached file, so the value passed here does not
            // choose the image.
            EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
            bool result = UpdateEventPrimaryImage(eventMasterObject, primaryFilePath);
            return result;
        }

        /// <summary>
        /// 指定した EventMasterObject の PrimaryImageFileObject を更新する
        /// </summary>
        /// <param name="eventMasterObject">EventMasterObject</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        private static bool UpdateEventPrimaryImage(EventMasterObject eventMasterObject)
        {
            // Decides whether a master's primary image needs to be re-evaluated and, if so, hands
            // off to the two-argument overload. Returning false inside the try exits before the
            // dialog check, so the nothing-to-do cases are silent. The EventDBException cases show
            // the internal-error dialog.
            if (eventMasterObject == null)
            {
                return false;
            }

            bool result = true;

            try
            {
                // A master without an EventInfo counts as a failure, because the decisions below
                // compare against the stored PrimaryFileId.
                EventInfo eventInfo = eventMasterObject.GetEventInfo();
                if (eventInfo == null)
                {
                    throw new EventDBException("EventMasterObjectExtender.GetEventInfo");
                }

                FileObject primaryFileObject = null;
                primaryFileObject = CasperHelper.GetPrimaryFileObject(eventMasterObject);
                FileObject[] fileObjects = CasperHelper.GetEventFileObjects(eventMasterObject);

                string primaryFilePath = string.Empty;
                if (primaryFileObject != null)
                {
                    string currentPrimaryFilePath = Path.Combine(primaryFileObject.FolderPath, primaryFileObject.FileName);

                    // Checks whether the linked primary file is still among the master's attached
                    // files, by comparing combined folder and file paths.
                    var searchFileObjs = fileObjects.Where(fileObject =>
                    {
                        string eventFilePath = Path.Combine(fileObject.FolderPath, fileObject.FileName);
                        return (eventFilePath == currentPrimaryFilePath);
                    });

                    bool primaryImageExists = searchFileObjs.Count() > 0;
                    if (primaryImageExists)
                    {
                        // 更新されていないのでなにもしない
                        if (eventInfo.PrimaryFileId == primaryFileObject.FileId)
                        {
                            // Here the primary is still attached and the EventInfo already records
                            // its FileId, so false is returned without a dialog.
                            return false;    
                        }

                        primaryFilePath = currentPrimaryFilePath;
                    }
                    else
                    {
                        // A primary that is no longer attached still leads to a rebuild. In both
                        // branches the path is only informational, because the overload recomputes
                        // it.
                        primaryFilePath = currentPrimaryFilePath;
                    }                    
                }
                else
                {
                    // No primary link. With InvalidId stored and no attached files there is
                    // nothing to change. With files attached, or with a leftover PrimaryFileId, a
                    // rebuild follows so the overload can choose a primary or clear it.
                    if (eventInfo.PrimaryFileId == EventDBHelper.InvalidId)
                    {
                        if (fileObjects.Length > 0)
                        {
                            primaryFilePath = string.Empty;
                        }
                        else
                        {
                            // 現状維持
                            return false;
                        }
                    }
                    else
                    {
                        primaryFilePath = string.Empty;
                    }
                }

                result = UpdateEventPrimaryImage(eventMasterObject, primaryFilePath);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (EventDBException)
            {
                result = false;
            }
            catch (Exception)
            {
                throw;
            }

            if (!result)
            {
                // 予期しないエラーが発生しました。
                Window window = CalendarAddOnHelper.GetCurrentMainWindow();
                VAMessageBox.Show(window, Resources.WarningInternalError, MessageBoxImage.Error);
            }

            return result;
        }

        /// <summary>
        /// 指定した EventMasterObject の PrimaryImageFileObject を更新する
        /// </summary>
        /// <param name="eventMasterObject">EventMasterObject</param>
        /// <param name="primaryFilePath">カバー写真のファイルパス</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        private static bool UpdateEventPrimaryImage(EventMasterObject eventMasterObject, string primaryFilePath)
        {
            // Makes the earliest attached file the primary and refreshes the EventInfo and icons.
            // The primaryFilePath argument is replaced before use: with attached files it becomes
            // the path of the first file after sorting by taken time and then file name, otherwise
            // it is empty. Example: b.jpg at 10:00, c.jpg at 09:00 and a.jpg at 09:00 sort to
            // a.jpg, c.jpg, b.jpg, so a.jpg becomes the primary.
            if (eventMasterObject == null)
            {
                return false;
            }

            bool result = true;

            try
            {
                FileObject[] fileObjects = CasperHelper.GetEventFileObjects(eventMasterObject);
                if (fileObjects.Length > 0)
                {
                    Array.Sort(fileObjects, CompareFileObjects);
                    FileObject primaryFileObject = fileObjects[0];
                    if (primaryFileObject != null)
                    {
                        primaryFilePath = Path.Combine(
                            primaryFileObject.FolderPath, primaryFileObject.FileName);
                    }
                    else
                    {
                        throw new EventDBException("CasperHelper.GetEventFileObjects");
                    }
                }
                else
                {
                    primaryFilePath = string.Empty;
                }

                FileObject primaryFileObject2 = null;
                // When the chosen path yields no FileObject, the existing primary link is
                // unregistered instead of a new one being registered.
                primaryFileObject2 = CasperHelper.GetFileObject(primaryFilePath);
                if (primaryFileObject2 != null)
                {
                    result = CasperHelper.RegisterPrimaryFileObject(eventMasterObject, primaryFileObject2);
                    if (!result)
                    {
                        throw new EventDBException("CasperHelper.RegisterPrimaryFileObject");
                    }
                }
                else
                {
                    result = CasperHelper.UnregisterPrimaryFileObject(eventMasterObject);
                }

                // CreateEventInfo recomputes the color from the master's category. It rebuilds all
                // three icons from the new primary, or from an empty path when there is none.
                EventInfo info2 = CreateEventInfo(eventMasterObject, primaryFileObject2);
                if (info2 == null)
                {
                    throw new EventDBException("EventDBHelper.CreateEventInfo");
                }

                EventInfoChanger infoChanger = EventInfoChanger.Updater(info2);
                result = CasperHelper.SetEventMasterProperties(eventMasterObject, null, null, null, infoChanger);
                if (!result)
                {
                    throw new EventDBException("CasperHelper.SetEventMasterProperties");
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (EventDBException)
            {
                result = false;
            }
            catch (Exception)
            {
                throw;
            }

            if (!result)
            {
                // 予期しないエラーが発生しました。
                Window window = CalendarAddOnHelper.GetCurrentMainWindow();
                VAMessageBox.Show(window, Resources.WarningInternalError, MessageBoxImage.Error);
            }

            return result;
        }

        /// <summary>
        /// Compares two <see cref="FileObject"/> objects.
        /// </summary>
        /// <param name="file1">First <see cref="FileObject"/> object.</param>
        /// <param name="file2">Second <see cref="FileObject"/> object.</param>
        /// <returns><para>0, or Positive number : if the first object is later than the second object</para>
        /// <para>Negative number : if the first object is earlier than the second object.</para>
        /// </returns>
        private static int CompareFileObjects(FileObject file1, FileObject file2)
        {
            // Null entries sort before any file, and two nulls compare equal.
            if (file1 == null)
            {
                return (file2 == null) ? 0 : -1;
            }
            else
            {
                if (file2 == null)
                {
                    return 1;
                }
            }

            // Files are ordered by TakenDateTime, with an ordinal file-name comparison as
            // tie-break. Example: IMG_2.jpg sorts before img_1.jpg at the same time, because
            // uppercase letters have lower code points.
            int result = DateTime.Compare(file1.TakenDateTime, file2.TakenDateTime);
            if (result == 0)
            {
                result = string.Compare(file1.FileName, file2.FileName, StringComparison.Ordinal);
            }
            return result;
        }

        /// <summary>
        /// EventData 情報を元に EventObject の情報を更新する。
        /// </summary>
        /// <param name="eventDataObjects"></param>
        /// <param name="eventObjects"></param>
        private static EventObject[] UpdateEventObject(EventData[] eventDataObjects, EventObject[] eventObjects)
        {
            // Pairs stored EventObjects with EventData by id. It copies the data's dates onto each
            // match, both through SetEventProperties and on the in-memory object, which the caller
            // then registers. A null or empty input on either side returns null, not an empty
            // array.
            if (eventDataObjects == null || eventDataObjects.Length <= 0)
            {
                return null;
            }
            if (eventObjects == null || eventObjects.Length <= 0)
            {
                return null;
            }

            List<EventObject> list = new List<EventObject>();
            foreach (EventObject eventObject in eventObjects)
            {
                if (eventObject != null)
                {
                    foreach (EventData eventData in eventDataObjects)
                    {
                        if (eventData != null)
                        {
                            if (eventObject.EventId.Equals(eventData.Id))
                            {
                                CasperHelper.SetEventProperties(eventObject,
                                    DateTimeChanger.Updater(eventData.StartDate),
                                    DateTimeChanger.Updater(eventData.EndDate));
                                eventObject.StartDate = eventData.StartDate;
                                eventObject.EndDate = eventData.EndDate;
                                list.Add(eventObject);
                            }
                        }
                    }
                }
            }
            return list.ToArray();
        }
        #endregion

        #region Event DB Helper.

        /// <summary>
        /// イベント情報を削除する
        /// </summary>
        /// <param name="eventMasterId">削除対象のイベントマスター Id</param>
        /// <param name="eventDataId">削除対象のイベントデータ Id</param>
        /// <returns>true の場合は削除成功, false の場合は削除失敗 (対象データが存在しない場合を含む)</returns>
        internal static bool DeleteEventObject(int eventMasterId, int eventDataId)
        {
            // Removes one date range from a master. It unregisters all of the master's events and
            // registers back those whose EventId differs from eventDataId. When none remain, the
            // whole master is deleted through DeleteEventMaster, which also removes its stored
            // icon. An unknown master returns false without a dialog; EventDBException failures
            // show the internal-error dialog.
            bool result = true;

            try
            {
                EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
                if (eventMasterObject == null)
                {
                    return false;
                }

                EventObject[] eventObjects = CasperHelper.GetEventObjects(eventMasterObject);
                result = CasperHelper.UnregisterEventObjects(eventMasterObject, eventObjects);
                if (!result)
                {
                    throw new EventDBException("CasperHelper.UnregisterEventObjects");
                }

                result = true;

                // If no event has that id, every event is registered back unchanged and the call
                // still returns true.
                eventObjects = DeleteEventObject(eventObjects, eventDataId);
                if (eventObjects.Length > 0)
                {
                    result = CasperHelper.RegisterEventObjects(eventMasterObject, eventObjects);
                    if (!result)
                    {
                        throw new EventDBException("CasperHelper.RegisterEventObjects");
                    }
                }
                else
                {
                    // StartDate が一件も無い場合は EventMaster を含めて削除する
                    result = EventDBHelper.DeleteEventMaster(eventMasterId);
                    if (!result)
                    {
                        throw new EventDBException("EventDBHelper.DeleteEventMaster");
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (EventDBException)
            {
                result = false;
            }
            catch (Exception)
            {
                throw;
            }

            if (!result)
            {
                // 予期しないエラーが発生しました。
                Window window = CalendarAddOnHelper.GetCurrentMainWindow();
                VAMessageBox.Show(window, Resources.WarningInternalError, MessageBoxImage.Error);
            }

            return result;
        }

        /// <summary>
        /// 指定した Id のイベントデータを除いた EventObject の配列を返す。
        /// </summary>
        /// <param name="eventObjects">イベントデータの配列</param>
        /// <param name="removeId">削除する Id</param>
        /// <returns>更新されたイベントデータの配列</returns>
        private static EventObject[] DeleteEventObject(EventObject[] eventObjects, int removeId)
        {
            // Returns a new array without nulls and without any event whose EventId equals
            // removeId. A null or empty input returns null.
            if (eventObjects == null || eventObjects.Length <= 0)
            {
                return null;
            }

            List<EventObject> list = new List<EventObject>();
            foreach (EventObject eventObject in eventObjects)
            {
                if (eventObject != null && eventObject.EventId != removeId)
                {
                    list.Add(eventObject);
                }
            }
            return list.ToArray();
        }
        #endregion

        /// <summary>
        /// 指定された日付にイベントが登録できるか。
        /// </summary>
        /// <param name="targetDay">対象日</param>
        /// <returns>true:登録できる、falseできない。</returns>
        internal static bool CanRegistEvent(DateTime targetDay)
        {
            // Allows a new event on targetDay while fewer than four masters have an event covering
            // it. Each master counts at most once, because the inner loop breaks on its first
            // covering event. The scan stops as soon as the count reaches the limit. Example: four
            // masters whose ranges contain the day give a count of 4 and false; three such masters
            // give true.
            bool result = true;

            const int EVENT_COUNT_MAX = 4;

            EventMasterObject[] masterObjects =
                CasperHelper.GetEventMasterObjects(targetDay.Year, targetDay.Month, targetDay.Day);
            if (masterObjects == null || masterObjects.Length <= 0)
            {
                return true;
            }

            int counter = 0;
            EventObject[] eventObjects;
            foreach (EventMasterObject masterObject in masterObjects)
            {
                if (masterObject != null)
                {
                    eventObjects = CasperHelper.GetEventObjects(masterObject);
                    if (eventObjects != null && eventObjects.Length > 0)
                    {
                        foreach (EventObject eventObject in eventObjects)
                        {
                            // The range test is inclusive at both ends and compares full DateTime
                            // values, time of day included.
                            if (eventObject != null &&
                                targetDay.CompareTo(eventObject.StartDate) >= 0 &&
                                targetDay.CompareTo(eventObject.EndDate) <= 0)
                            {
                                counter++;
                                break;
                            }
                        }
                    
                        // The limit check sits inside the branch for masters that have events, so
                        // masters without events neither add to the count nor trigger the check.
                        if (counter >= EVENT_COUNT_MAX)
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 指定した EventMaster に登録されているイベントファイルを取得する
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <returns>イベントファイルの配列</returns>
        internal static List<ImageData> GetEventFiles(int eventMasterId)
        {
            // An unknown id gives an empty list, not null. Files are converted in the order
            // CasperHelper returns them, unlike GetEventMasterData, which sorts them first.
            // Unanalyzed files are skipped.
            List<ImageData> eventFileList = new List<ImageData>();
            int[] keys = new int[] { eventMasterId };
            EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects(keys);
            if (eventMasterObjects.Length > 0)
            {
                EventMasterObject eventMasterObject = eventMasterObjects[0];
                FileObject[] fileObjects = CasperHelper.GetEventFileObjects(eventMasterObject);
                eventFileList = ToImageDataList(fileObjects);
            }
            return eventFileList;
        }

        /// <summary>
        /// 指定した ID の EventMaster に指定したファイルを登録する
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <param name="filePath">登録するファイルのフルパス</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        internal static bool RegisterEventFile(int eventMasterId, string filePath)
        {
            EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
            if (eventMasterObject == null)
            {
                return false;
            }

            bool result = RegisterEventFile(eventMasterObject, filePath);
            return result;
        }

        /// <summary>
        /// EventMaster に指定したファイルを登録する
        /// </summary>
        /// <param name="eventMasterObject">EventMasterObject</param>
        /// <param name="filePath">登録するファイルのフルパス</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        private static bool RegisterEventFile(EventMasterObject eventMasterObject, string filePath)
        {
            if (eventMasterObject == null)
            {
                return false;
            }

            // A path that does not resolve to a FileObject is not attached and returns false.
            // Attaching is one call with a one-element array.
            FileObject fileObject = CasperHelper.GetFileObject(filePath);
            if (fileObject == null)
            {
                return false;
            }

            FileObject[] fileObjects = new FileObject[] { fileObject };
            bool result = CasperHelper.RegisterEventFileObjects(eventMasterObject, fileObjects);
            return result;
        }

        /// <summary>
        /// 指定した ID の EventMaster に指定したファイルを登録する
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <param name="filePathList">登録するファイルのフルパスの配列</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        internal static bool RegisterEventFiles(int eventMasterId, IList<string> filePathList)
        {
            // Attaches files one at a time and stops at the first failure, leaving earlier files
            // attached. An empty list returns false because result starts false and the loop never
            // runs. A null list or an unknown master also returns false.
            bool result = false;

            if (filePathList == null)
            {
                return result;
            }

            EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
            if (eventMasterObject == null)
            {
                return result;
            }

            foreach (string filePath in filePathList)
            {
                result = RegisterEventFile(eventMasterObject, filePath);
                if (!result)
                {
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Extends a master's date ranges to cover the taken dates of the given files. The taken
        /// times become sorted unique timestamps, then runs of consecutive days. CreateEventObjects
        /// merges these runs with the master's stored events, sorted by start date. Each step
        /// returns false on empty input, including a master with no stored events, and no dialog is
        /// shown.
        /// </summary>
        internal static bool RegisterEventDateFromEventFile(int eventMasterId, IList<string> fileList)
        {
            if (fileList == null || fileList.Count <= 0)
            {
                return false;
            }

            // Unique かつソート済みの日付情報
            DateTime[] dateTimeList = CreateTokenDateTimeList(fileList);
            if (dateTimeList == null || dateTimeList.Length <= 0)
            {
                return false;
            }

            EventData[] eventDataList = CreateEventDateList(dateTimeList);
            if (eventDataList == null || eventDataList.Length <= 0)
            {
                return false;
            }

            EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
            if (eventMasterObject == null)
            {
                return false;
            }

            EventObject[] eventObjects = GetSortedEventObjectList(eventMasterObject);
            if (eventObjects == null || eventObjects.Length <= 0)
            {
                return false;
            }

            // All stored events are unregistered first, and the merged list is registered
            // afterwards. A failed unregister step returns false before anything is registered.
            bool result = CasperHelper.UnregisterEventObjects(eventMasterObject, eventObjects);
            if (!result)
            {
                return false;
            }
            // The merged array holds widened stored events plus new objects for date runs that no
            // stored event covered. The result of the final register call is returned.
            EventObject[] updateEventObjects = CreateEventObjects(eventDataList, eventObjects, eventMasterObject);
            result = CasperHelper.RegisterEventObjects(eventMasterObject, updateEventObjects);

            return result;
        }

        /// <summary>
        /// Merges new date ranges into stored events in three passes. First, each stored event
        /// absorbs every unused range that overlaps it or touches it on an adjacent day; a range
        /// equal to the event is only marked used. Second, stored events that now overlap or touch
        /// are folded into the one processed first, and the absorbed events are dropped from the
        /// output. Third, each range that no stored event absorbed becomes a new EventObject. Empty
        /// inputs return null.
        /// </summary>
        private static EventObject[] CreateEventObjects(
            EventData[] eventDataList, EventObject[] eventObjects, EventMasterObject eventMasterObject)
        {
            if (eventDataList == null || eventDataList.Length <= 0)
            {
                return null;
            }
            if (eventObjects == null || eventObjects.Length <= 0)
            {
                return null;
            }

            List<EventObject> list = new List<EventObject>();
            List<EventData> usedEventData = new List<EventData>();
            foreach (EventObject eventObject in eventObjects)
            {
                if (eventObject != null)
                {
                    bool joined = false;
                    
                    DateTime newStartDate = eventObject.StartDate;
                    DateTime newEndDate = eventObject.EndDate;

                    foreach (EventData eventData in eventDataList)
                    {
                        if (eventData != null && !usedEventData.Contains(eventData))
                        {
                            if (eventData.StartDate.CompareTo(newStartDate) == 0 &&
                                eventData.EndDate.CompareTo(newEndDate) == 0)
                            {
                                usedEventData.Add(eventData);
                                continue;
                            }

                            // Two ranges join when they overlap or have no gap day between them.
                            // If DecrementDays and IncrementDays move by one day: stored 3/3–3/5
                            // with data 3/6–3/6 gives pre 3/5 and post 3/7. Since 3/3 <= 3/7 and
                            // 3/5 >= 3/5, the event becomes 3/3–3/6. Data 3/8 gives pre 3/7, and
                            // 3/5 >= 3/7 fails, so that range stays unused.
                            var preLimitDay = DateUtil.DecrementDays(eventData.StartDate);
                            var postLimitDay = DateUtil.IncrementDays(eventData.EndDate);
                            bool join =
                                (newStartDate.CompareTo(postLimitDay) <= 0) &&
                                (newEndDate.CompareTo(preLimitDay) >= 0);
                            if (join)
                            {
                                joined = true;
                                if (eventData.StartDate.CompareTo(newStartDate) <= 0)
                                {
                                    newStartDate = eventData.StartDate;
                                }
                                if (eventData.EndDate.CompareTo(newEndDate) >= 0)
                                {
                                    newEndDate = eventData.EndDate;
                                }
                                usedEventData.Add(eventData);
                            }
                        }
                    }
                    // Only widened events are written back. The in-memory dates are updated too,
                    // because the second pass and the caller read them.
                    if (joined)
                    {
                        CasperHelper.SetEventProperties(eventObject, 
                            DateTimeChanger.Updater(newStartDate), 
                            DateTimeChanger.Updater(newEndDate));
                        eventObject.StartDate = newStartDate;
                        eventObject.EndDate = newEndDate;
                    }
                }
            }

            {
                // usedEventObjects holds events already folded into another event; they are
                // skipped as objectA and left out of list. Example: stored 3/1–3/3 and 3/5–3/7
                // with new date 3/4. The first pass widens only the first event, to 3/1–3/4,
                // because 3/4 is then marked used. Here 3/1–3/4 touches 3/5–3/7, so the first
                // event becomes 3/1–3/7 and the second is dropped.
                List<EventObject> usedEventObjects = new List<EventObject>();
                foreach (EventObject objectA in eventObjects)
                {
                    if (objectA != null && !usedEventObjects.Contains(objectA))
                    {
                        bool joined = false;
                        
                        DateTime newStartDate = objectA.StartDate;
                        DateTime newEndDate = objectA.EndDate;
                        foreach (EventObject objectB in eventObjects)
                        {
                            if (!objectA.Equals(objectB))
                            {
                                var preLimitDay = DateUtil.DecrementDays(objectB.StartDate);
                                var postLimitDay = DateUtil.IncrementDays(objectB.EndDate);
                                bool join =
                                    (newStartDate.CompareTo(postLimitDay) <= 0) &&
                                    (newEndDate.CompareTo(preLimitDay) >= 0);
                                if (join)
                                {
                                    joined = true;
                                    if (objectB.StartDate.CompareTo(newStartDate) <= 0)
                                    {
                                        newStartDate = objectB.StartDate;
                                    }
                                    if (objectB.EndDate.CompareTo(newEndDate) >= 0)
                                    {
                                        newEndDate = objectB.EndDate;
                                    }
                                    usedEventObjects.Add(objectB);
                                }
                            }
                        }
                        if (joined)
                        {
                            CasperHelper.SetEventProperties(objectA, 
                                DateTimeChanger.Updater(newStartDate), 
                                DateTimeChanger.Updater(newEndDate));
                            objectA.StartDate = newStartDate;
                            objectA.EndDate = newEndDate;
                        }
                        EventObject updatedEventObject = objectA;
                        list.Add(updatedEventObject);
                    }
                }
            }

            // Each range that no stored event absorbed becomes a new object. It is created with
            // RegisterEventObjectFromDate and immediately unregistered, and the object goes into
            // the list for the caller's RegisterEventObjects call.
            foreach (EventData eventData in eventDataList)
            {
                if (eventData != null && !usedEventData.Contains(eventData))
                {
                    EventObject eventObject =
                        CasperHelper.RegisterEventObjectFromDate(eventMasterObject, eventData.StartDate, eventData.EndDate);     
                    CasperHelper.UnregisterEventObjects(eventMasterObject, new EventObject[] { eventObject });
                    list.Add(eventObject);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 指定した EventMaster に登録されている EventObject を StartDate 順に並べ替えて返す
        /// </summary>
        /// <param name="eventMasterObject">EventMaster</param>
        /// <returns>EventObject 配列 (引数が null の場合、または EventObject が無い場合は null を返す)</returns>
        private static EventObject[] GetSortedEventObjectList(EventMasterObject eventMasterObject)
        {
            if (eventMasterObject == null)
            {
                return null;
            }

            EventObject[] eventObjects = CasperHelper.GetEventObjects(eventMasterObject);
            if (eventObjects == null || eventObjects.Length <= 0)
            {
                return null;
            }

            // Orders events by StartDate through a SortedList. Its keys must be unique, so two
            // stored events with the same StartDate make Add throw ArgumentException.
            SortedList<DateTime, EventObject> sortedEventMasterList = new SortedList<DateTime, EventObject>();
            foreach (EventObject no in eventObjects)
            {
                if (no != null)
                {
                    sortedEventMasterList.Add(no.StartDate, no);
                }
            }

            EventObject[] sortedEventObjects = sortedEventMasterList.Values.ToArray();
            return sortedEventObjects;
        }

        /// <summary>
        /// 指定したイベントファイルのリストから TokenDate リストを作成する
        /// </summary>
        /// <param name="fileList">イベントファイルのリスト</param>
        /// <returns>TokenDate リスト</returns>
        private static DateTime[] CreateTokenDateTimeList(IList<string> fileList)
        {
            if (fileList == null || fileList.Count <= 0)
            {
                return null;
            }

            // Keyed by the exact TakenDateTime, so only identical timestamps are merged. Two
            // photos from the same day at different times both stay, and CreateEventDateList
            // collapses them later. Paths without a FileObject are skipped.
            SortedList<DateTime, DateTime> hashSet = new SortedList<DateTime, DateTime>();
            foreach (string element in fileList)
            {
                FileObject fileObject = CasperHelper.GetFileObject(element);
                if (fileObject != null)
                {
                    if (!hashSet.ContainsKey(fileObject.TakenDateTime))
                    {
                        hashSet.Add(fileObject.TakenDateTime, fileObject.TakenDateTime);
                    }
                }
            }

            DateTime[] result = hashSet.Values.ToArray();
            return result;
        }

        /// <summary>
        /// ソートされた TokenDateTime のリストから EventData リストを作成する
        /// </summary>
        /// <param name="sortedDateList">ソートされた TokenDateTime のリスト</param>
        /// <returns>EventData リスト</returns>
        private static EventData[] CreateEventDateList(DateTime[] sortedDateList)
        {
            if (sortedDateList == null || sortedDateList.Length <= 0)
            {
                return null;
            }

            // Builds runs of consecutive days from the sorted timestamps. Only previous, the last
            // range added, is extended, so the input must be sorted. Example, if IncrementDays
            // adds one day: 3/1 10:00, 3/2 09:00, 3/2 15:00 and 3/5 give 3/1–3/2 and 3/5–3/5. The
            // second 3/2 equals previous.EndDate and is skipped.
            List<EventData> list = new List<EventData>();
            EventData previous = null;
            foreach (DateTime element in sortedDateList)
            {
                // 時間の部分を捨てる
                DateTime startDate = new DateTime(element.Year, element.Month, element.Day);

                EventData current = new EventData(startDate, startDate);
                if (previous != null)
                {
                    if (previous.EndDate.CompareTo(startDate) != 0)
                    {
                        if (startDate.CompareTo(DateUtil.IncrementDays(previous.EndDate)) == 0)
                        {
                            // This changes the object already held in list, so the list sees the
                            // extended range.
                            previous.EndDate = startDate;
                        }
                        else
                        {
                            list.Add(current);
                            previous = current;
                        }
                    }
                }
                else
                {
                    list.Add(current);
                    previous = current;
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// 指定した ID の EventMaster にから指定したファイルを登録解除する
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <param name="filePathList">登録解除するファイルのフルパスの配列</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        internal static bool UnregisterEventFiles(int eventMasterId, IList<string> filePathList)
        {
            // Detaches each given file from the master with eventMasterId, found through the
            // file's own list of masters. It also clears the master's primary link when the
            // detached file was the primary. Only a null list returns false; otherwise true is
            // returned whatever the individual unregister calls report. The EventInfo and icons
            // are not rebuilt here.
            if (filePathList == null)
            {
                return false;
            }

            FileObject[] fileObjects = CasperHelper.GetFileObjects(filePathList);
            foreach (FileObject element in fileObjects)
            {
                string filePath = Path.Combine(element.FolderPath, element.FileName);

                List<EventMasterObject> eventMasterObjects = null;
                element.GetEventMasterObjects(out eventMasterObjects);
                if ((eventMasterObjects != null) && (eventMasterObjects.Count > 0))
                {
                    foreach (EventMasterObject master in eventMasterObjects)
                    {
                        if (master.EventMasterId == eventMasterId)
                        {
                            List<FileObject> filelist = new List<FileObject>() { element };
                            var success = CasperHelper.UnregisterEventFileObjects(master, filelist);

                            if (success)
                            {
                                // The primary is compared by combined path after detaching. A
                                // failed detach leaves both the file and the primary link in
                                // place.
                                var primaryFileObject = CasperHelper.GetPrimaryFileObject(master);
                                if(primaryFileObject != null)
                                {
                                    var primaryFilePath = Path.Combine(primaryFileObject.FolderPath, primaryFileObject.FileName);
                                    if (filePath == primaryFilePath)
                                    {
                                        CasperHelper.UnregisterPrimaryFileObject(master);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// 指定した ID の EventMaster にから指定したファイルを登録解除する
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <param name="filePath">登録解除するファイルのフルパス</param>
        /// <returns>true の場合は更新成功, false の場合は更新失敗</returns>
        internal static bool UnregisterEventFile(int eventMasterId, string filePath)
        {
            // Detaches a single file without touching the primary link, unlike
            // UnregisterEventFiles. An unknown master or an unresolved path returns false.
            EventMasterObject eventMasterObject = GetEventMasterObject(eventMasterId);
            if (eventMasterObject == null)
            {
                return false;
            }

            FileObject fileObject = CasperHelper.GetFileObject(filePath);
            if (fileObject == null)
            {
                return false;
            }

            FileObject[] fileObjects = new FileObject[] { fileObject };
            bool result = CasperHelper.UnregisterEventFileObjects(eventMasterObject, fileObjects);
            return result;
        }

        /// <summary>
        /// イベントファイルの名前を変更し、リネーム後のファイル名を返す。
        /// </summary> 
        /// <param name="directory">対象ファイルのディレクトリ</param>
        /// <param name="oldFileName">変更前のファイル名</param>
        /// <param name="newFileName">変更後のファイル名</param>
        /// <param name="actualFileName">変更後のファイル名</param>
        internal static bool RenameFile(string directory, string oldFileName, string newFileName, out string actualFileName)
        {
            // actualFileName stays empty when the rename fails or reports no resulting path; in
            // the latter case true is still returned. The name comes from the first path
            // RenameOperation reports, not from newFileName.
            actualFileName = string.Empty;
                
            string fileName = Path.Combine(directory, oldFileName);
            List<string> fileList = new List<string>();
            fileList.Add(fileName);

            IList<string> actualFileList = new List<string>();

            bool result = CalendarDBHelper.RenameOperation(fileList, newFileName, out actualFileList);
            if (!result)
            {
                return false;
            }

            if (actualFileList != null && actualFileList.Count > 0)
            {   
                actualFileName = Path.GetFileName(actualFileList[0]);
            }

            return true;
        }

        /// <summary>
        /// 指定されたファイルに登録済みの FileObject が含まれている場合はtrue、それ以外はfalseを返す
        /// </summary>
        /// <param name="filePathList">ファイルパス（フルパス）</param>
        /// <returns>Possible Values; True, False</returns>
        internal static bool ContainsRegisterdFile(string[] filePathList)
        {
            // True as soon as any of the paths resolves to a FileObject.
            FileObject[] fileObjects = CasperHelper.GetFileObjects(filePathList);
            bool result = (fileObjects.Length > 0);

            return result;
        }

        /// <summary>
        /// Method to get list of FileTakenDateTime from list of File Names.
        /// </summary>
        /// <param name="filePathList">File path name list.</param>
        /// <returns>List of Date.</returns>
        internal static List<DateTime> GetFileDate(IList<string> filePathList)
        {
            // Produces one date per resolved file with the time of day dropped, in lookup order,
            // keeping duplicates. Example: files taken 3/2 09:00 and 3/2 18:00 both give 3/2.
            List<DateTime> dateList = new List<DateTime>();

            FileObject[] fileObjects = CasperHelper.GetFileObjects(filePathList);
  
            foreach (FileObject element in fileObjects)
            {
                DateTime takenDate = element.TakenDateTime;
                DateTime date = new DateTime(takenDate.Year, element.TakenDateTime.Month, element.TakenDateTime.Day);

                dateList.Add(date);
            }

            return dateList;
        }

        /// <summary>
        /// 指定した ID の EventMasterObject を取得する
        /// </summary>
        /// <param name="eventMasterId">EventMaster の ID</param>
        /// <returns>指定した EventMasterObject。 該当するレコードが存在しない場合、null を返す。</returns>
        private static EventMasterObject GetEventMasterObject(int eventMasterId)
        {
            // Returns the first element of a single-key lookup. Callers depend on the null result
            // for a missing id.
            int[] keys = new int[] { eventMasterId };
            EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects(keys);
            if (eventMasterObjects.Length <= 0)
            {
                return null;
            }

            EventMasterObject result = eventMasterObjects[0];

            return result;
        }

        /// <summary>
        /// 指定した EventMasterObject と FileObject から EventInfo を作成する。
        /// </summary>
        /// <param name="eventMasterObject">EventMasterObject</param>
        /// <param name="primaryFileObject">FileObject</param>
        /// <returns>指定した EventInfo。 引数が null の場合は null を返す。</returns>
        private static EventInfo CreateEventInfo(EventMasterObject eventMasterObject, FileObject primaryFileObject) 
        {
            if (eventMasterObject == null)
            {
                return null;
            }

            // The color key is the category, falling back to the subcategory when the category is
            // negative. Example: EventType -1 with EventSubType 7 gives key 7; EventType 3 gives
            // key 3 whatever the subtype.
            int category = eventMasterObject.EventType;
            int subCategory = eventMasterObject.EventSubType;

            int eventMasterKey = category;
            if (eventMasterKey < 0)
            {
                eventMasterKey = subCategory;
            }

            Color eventColor = EventDefinitions.GetEventColor(eventMasterKey);

            EventInfo result = GetEventInfo(eventMasterObject.EventMasterId, eventColor, 
                primaryFileObject, true);

            return result;
        }

        /// <summary>
        /// EventInfo を作成する。
        /// </summary>
        /// <returns>指定した EventInfo。</returns>
        private static EventInfo GetEventInfo(int eventMasterId, Color eventColor, FileObject primaryFileObject, bool makeIcon = true)
        {
            // Icon names come from the master id. Id 12 gives 12.png for the normal icon, 12_R.png
            // for mouse-over and 12_C.png for selected, each resolved through
            // ImageHelper.GetIconImageFilePath.
            string iconImageFileName = string.Format(
                CultureInfo.InvariantCulture, "{0}.png", eventMasterId);

            string mouseOverIconImageFileName = string.Format(
                CultureInfo.InvariantCulture, "{0}_R.png", eventMasterId);
            string selectedIconImageFileName = string.Format(
                CultureInfo.InvariantCulture, "{0}_C.png", eventMasterId);

            string iconImagePath = ImageHelper.GetIconImageFilePath(iconImageFileName);
            string mouseOverIconImagePath = ImageHelper.GetIconImageFilePath(mouseOverIconImageFileName);
            string selectedIconImagePath = ImageHelper.GetIconImageFilePath(selectedIconImageFileName);

            // Without a primary file, PrimaryFileId is InvalidId and the icons are built from an
            // empty source path. UpdateEventPrimaryImage reads InvalidId as no primary recorded.
            int primaryFileId = InvalidId;
            string primaryImageFilePath = string.Empty;
            if (primaryFileObject != null)
            {
                primaryFileId = primaryFileObject.FileId;
                primaryImageFilePath = Path.Combine(
                    primaryFileObject.FolderPath,
                    primaryFileObject.FileName);
            }

            // With makeIcon false, existing icon files are left as they are and only the EventInfo
            // values are computed. The normal icon path is recorded as PrimaryImageThumbnailPath
            // in both cases.
            if (makeIcon)
            {
                CreateIcon(primaryImageFilePath, iconImagePath, CommonEventGlobalMenuIconType.Normal);
                CreateIcon(primaryImageFilePath, mouseOverIconImagePath, CommonEventGlobalMenuIconType.Mouseover);
                CreateIcon(primaryImageFilePath, selectedIconImagePath, CommonEventGlobalMenuIconType.Selected);
            }

            var result = new EventInfo
            {
                EventColor = eventColor,
                PrimaryImageThumbnailPath = iconImagePath,
                PrimaryFileId = primaryFileId,
            };

            return result;
        }

        #region 型変換系メソッド
        /// <summary>
        /// Converts <see cref="FileObject"/> array to <see cref="ImageData"/> list.
        /// </summary>
        /// <param name="fileObjects"><see cref="FileObject"/> to be converted.</param>
        /// <returns>Converted <see cref="ImageData"/> object instance.</returns>
        private static List<ImageData> ToImageDataList(FileObject[] fileObjects)
        {
            // FileObjects whose FileState equals DBDefines.FileStateUnanalyzed are left out, so
            // the result can be shorter than the attached file list.
            var list = new List<ImageData>();
            Array.ForEach(fileObjects, item =>
                {
                    if (item.FileState != DBDefines.FileStateUnanalyzed)
                    {
                        var data = new ImageData(item);
                        list.Add(data);
                    }
                });
            return list;
        }

        /// <summary>
        /// Converts <see cref="EventObject"/> array to <see cref="EventData"/> list.
        /// </summary>
        /// <param name="eventObjects"><see cref="EventObject"/> to be converted.</param>
        /// <returns>Converted <see cref="EventData"/> object instance.</returns>
        private static List<EventData> ToEventDataList(EventObject[] eventObjects)
        {
            // Each EventObject becomes an EventData. The list is ordered by StartDate, then
            // EndDate, with nulls first.
            var list = new List<EventData>(eventObjects.Length);
            Array.ForEach(eventObjects, item => list.Add(new EventData(item)));
            list.Sort((event1, event2) =>
                {
                    int result = 0;
                    if (event1 == null)
                    {
                        result = (event2 == null) ? 0 : -1;
                    }
                    else
                    {
                        if (event2 == null)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = event1.StartDate.CompareTo(event2.StartDate);
                            if (result == 0)
                            {
                                result = event1.EndDate.CompareTo(event2.EndDate);
                            }
                        }
                    }
                    return result;
                });
            return list;
        }
        #endregion
        /// <summary>
        /// 一ファイルずつアイコンファイルを作成する
        /// </summary>
        /// <param name="originalFilePath">元となるファイルのパス</param>
        /// <param name="iconFilePath">イベントアイコンのパス</param>
        /// <param name="type">アイコンの種類</param>
        public static void CreateIcon(string originalFilePath, string iconFilePath, CommonEventGlobalMenuIconType type)
        {
            // The thumbnail folder is created before any icon is written. CreateDirectory also
            // creates any missing parent folders.
            if (!Directory.Exists(CalendarConstants.ThumbnailFolder))
            {
                // フォルダ作る
                Directory.CreateDirectory(CalendarConstants.ThumbnailFolder);
            }

            // ファイル作ったらいかなる場合も作り直す
            if (File.Exists(iconFilePath))
            {
                // The existing file is deleted before ImageHelper.CreateIconImageFile writes the
                // icon of the requested type from originalFilePath.
                File.Delete(iconFilePath);
            }

            // イベントアイコンファイルの作成
            ImageHelper.CreateIconImageFile(originalFilePath, iconFilePath, type);
        }
    }
}
