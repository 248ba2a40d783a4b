/*
 * Gathers the calendar unit's library and file operations on top of DBHelper.CasperHelper and
 * FileOperationManager. The GetImageDatas overloads read every calendar file object, wrap each in
 * ImageData and keep only JPEG, BMP and PNG files: either all of them, or those shot on given
 * days. The remaining methods look up file details, rename, delete, set ratings and average them.
 * Results are reported as booleans or numbers, and a warning is shown over the current main window
 * where an operation fails.
 */
using System.Collections.Generic;
using System.Linq;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.Helper.DBHelper;
using CASPERUtility;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using System.Windows;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    internal static class CalendarDBHelper
    {
        /// <summary>
        /// Results are ordered by shooting time, with file name breaking ties; two photos taken at
        /// the same moment therefore appear in file-name order.
        /// </summary>
        internal static ImageData[] GetImageDatas()
        {
            var items = new List<ImageData>();
            foreach (FileObject obj in CasperHelper.GetCalendarFileObjects())
            {
                var info = CreateImageData(obj);
                // imagedataをリストにいれる
                if (info != null && (
                                       info.FileType == FileType.JPEG ||
                                       info.FileType == FileType.BMP ||
                                       info.FileType == FileType.PNG))
                {
                    items.Add(info);
                }
            }

            // The secondary key is read by casting each item to ThumbnailViewItemDataModel, which
            // exposes FileName.
            items = items.OrderBy(item => item.TakenDateTime).ThenBy(item => ((ThumbnailViewItemDataModel)item).FileName).ToList();

            return items.ToArray();
        }

        /// <summary>
        /// Keeps files whose shooting date falls on any of targetDays, comparing year and day of
        /// year so the time of day is ignored. Unlike the parameterless overload, the result keeps
        /// the library's order. An empty targetDays yields an empty array.
        /// </summary>
        internal static ImageData[] GetImageDatas(System.DateTime[] targetDays)
        {
            var items = new List<ImageData>();
            foreach (FileObject item in CasperHelper.GetCalendarFileObjects())
            {
                bool isHit = false;

                foreach (var day in targetDays)
                {
                    // yearが異なる場合対象外
                    if (day.Year != item.TakenDateTime.Year)
                    {
                        continue;
                    }

                    // 通算日が異なる場合対象外
                    if (day.DayOfYear != item.TakenDateTime.DayOfYear)
                    {
                        continue;
                    }

                    isHit = true;
                    break;
                }

                if (isHit == false)
                {
                    continue;
                }

                var info = CreateImageData(item);

                // imagedataをリストにいれる
                if (info != null && (
                                       info.FileType == FileType.JPEG ||
                                       info.FileType == FileType.BMP ||
                                       info.FileType == FileType.PNG))
                {
                        items.Add(info);
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Returns null when the path has no file object in the library.
        /// </summary>
        internal static FileInformation GetFileInformation(string path)
        {
            FileInformation fileInfo = null;
            var fileObject = CasperHelper.GetFileObject(path);

            if (fileObject != null)
            {
                fileInfo = CasperHelper.GetFileInformation(fileObject);
            }

            return fileInfo;
        }

        /// <summary>
        /// renamedPathList is assigned before the call so it is set on every path, and the
        /// manager's out value replaces it. OK returns true, Cancel returns false silently, and any
        /// other result shows the cannot-change-name warning and returns false.
        /// </summary>
        internal static bool RenameOperation(IList<string> targetPathList, string newFileName, out IList<string> renamedPathList)
        {
            var topWindow = CalendarAddOnHelper.GetCurrentMainWindow();
            renamedPathList = null;
            switch (FileOperationManager.RenameOperation(targetPathList, newFileName, topWindow, out renamedPathList))
            {
                case FileOperationResult.OK:
                    return true;
                case FileOperationResult.Cancel:
                    break;
                default:
                    VAMessageBox.Show(topWindow, Resources.WarningCannotChangeName, MessageBoxImage.Warning);
                    break;
            }

            return false;
        }

        /// <summary>
        /// Any result other than OK, including a cancel, returns false without a message.
        /// </summary>
        internal static bool DeleteOperation(IList<string> targetPathList)
        {
            var topWindow = CalendarAddOnHelper.GetCurrentMainWindow();
            var deleteResult = FileOperationManager.DeleteOperation(targetPathList, topWindow);

            if (deleteResult != FileOperationResult.OK)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false with no message when none of the paths resolve to file objects; a failed
        /// SetRating shows the internal-error warning before returning false.
        /// </summary>
        internal static bool ChangeRating(IList<string> targetPathList, int rate)
        {
            var fileObjects = CasperHelper.GetFileObjects(targetPathList);
            if (fileObjects == null || fileObjects.Length <= 0)
            {
                return false;
            }
            var topWindow = CalendarAddOnHelper.GetCurrentMainWindow();
            var isSucceeded = CasperHelper.SetRating(fileObjects, rate);
            if (!isSucceeded)
            {
                VAMessageBox.Show(topWindow, Resources.WarningInternalError, MessageBoxImage.Hand);
            }
            return isSucceeded;
        }

        /// <summary>
        /// Uses integer division, which drops the fraction: ratings 5, 4 and 4 total 13 and give 4.
        /// An empty lookup gives -1, which stays distinct from an average of 0.
        /// </summary>
        internal static int GetFileAverageRate(List<string> filePathList)
        {
            int value = 0;
            int totalRate = 0;
            var fileObjects = CasperHelper.GetFileObjects(filePathList);
            foreach (FileObject obj in fileObjects)
            {
                totalRate += obj.Rating;
            }
            if (fileObjects.Length > 0)
            {
                value = totalRate / fileObjects.Length;
            }
            else
            {
                value = -1;
            }
            return value;
        }


        /// <summary>
        /// Every file object is wrapped as it is; filtering by file type happens in the
        /// GetImageDatas callers.
        /// </summary>
        private static ImageData CreateImageData(FileObject fileObject)
        {
            var ret = new ImageData(fileObject);

            return ret;
        }
    }
}
