/*
 * Static helpers for event group data. GetEventMasterDatat loads every event master through
 * EventDBHelper into a new EventGroupData on the shared current data model, and
 * GetTargetEventMasterData later searches that list by ID, so the load must come first. The other
 * helpers turn image data into file paths ordered by taken time or into an average rating, collect
 * the file paths of selected thumbnails with optional de-duplication, and report whether an event
 * master's name, categories or primary image path have changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using CalendarAddOnCommon = Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using CalendarAddOnController = Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarController;
using CalendarAddOnDataModel = Selnevel.VeinApp.FuncUnit.Calendar.Main.DataModel;
using CalendarAddOnEventGroup = Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup;
using CalendarAddOnProp = Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.InternalClasses
{
    internal static class EventGroupUtil
    {
        #region Fields

        #endregion

        #region methods

        internal static void GetEventMasterDatat()
        {
            // The masters are copied into a new list, and EventGroupData is replaced as a whole,
            // so code still holding the previous instance keeps the old list.
            List<EventMasterData> eventMasterList = new List<EventMasterData>(EventDBHelper.GetEventMasters());
            EventGroupData eventGroupData = new EventGroupData(eventMasterList);
            CalendarAddOnMain.CurrentDataModel.EventGroupData = eventGroupData;
        }

        internal static EventMasterData GetTargetEventMasterData(int eventMasterId)
        {
            IList<EventMasterData> eventMasterList = CalendarAddOnMain.CurrentDataModel.EventGroupData.EventMasterDataList;

            // ToList()[0] throws ArgumentOutOfRangeException when no master has the ID; if several
            // match, the first in list order is returned.
            EventMasterData eventMasterData = (from m in eventMasterList
                                     where m.Id == eventMasterId
                                     select m).ToList()[0];

            return eventMasterData;
        }

        internal static List<String> GetEventFilePathList(List<ImageData> imageDataList)
        {
            List<String> filePathList = new List<String>();

            // OrderBy is a stable sort, so images with equal TakenDateTime keep their input order.
            List<ImageData> imageDatas = imageDataList.OrderBy(o => o.TakenDateTime).ToList();

            foreach (ImageData imageData in imageDatas)
            {
                string path = imageData.FilePath;
                filePathList.Add(path);
            }
            return filePathList;
        }

        internal static int GetEventFileFavorite(List<ImageData> imageDataList)
        {
            int favorite = 0;
            int totalRatings = 0;

            foreach (var imageData in imageDataList)
            {
                // The checked context makes an overflowing sum throw OverflowException instead of
                // wrapping around.
                totalRatings = checked(totalRatings + imageData.Rating);
            }

            if (imageDataList.Count > 0)
            {
                // Integer division truncates, so ratings 3, 4 and 4 sum to 11, and 11 / 3 gives 3.
                favorite = totalRatings / imageDataList.Count;
            }
            else
            {
                // An empty list returns -1, which keeps it distinct from an average of 0.
                favorite = -1;
            }
            return favorite;
        }

        internal static List<String> GetSelectedEventFilePathList(IList selectedThumbnailList, bool isDistinct)
        {
            List<String> fullPathList = new List<String>();

            if (selectedThumbnailList != null)
            {
                // Entries that are not EventGroupThumbnailItemViewModel are skipped.
                foreach (var x in selectedThumbnailList)
                {
                    var eventGroupThumbnailItem = x as EventGroupThumbnailItemViewModel;
                    if (eventGroupThumbnailItem != null)
                    {
                        fullPathList.AddRange(eventGroupThumbnailItem.EventGroupFileList);
                    }
                }
            }

            if (isDistinct)
            {
                // Distinct keeps the first occurrence of each path in its original order and
                // compares paths with case-sensitive string equality.
                fullPathList = fullPathList.Distinct().ToList();
            }

            return fullPathList;
        }

        internal static List<String> GetSelectedEventFilePathList(ObservableCollection<EventGroupThumbnailItemViewModel> ThumbnailViewItemViewModels, bool isDistinct)
        {
            List<EventGroupThumbnailItemViewModel> selectedThumbnails = new List<EventGroupThumbnailItemViewModel>();

            foreach (EventGroupThumbnailItemViewModel thumbnailViewItemViewModel in ThumbnailViewItemViewModels)
            {
                // Only thumbnails with IsSelected set are gathered and handed to the IList
                // overload, which List<T> satisfies.
                if (thumbnailViewItemViewModel.IsSelected)
                {
                    selectedThumbnails.Add(thumbnailViewItemViewModel);
                }
            }

            return GetSelectedEventFilePathList(selectedThumbnails, isDistinct);
        }

        /// <summary>
        /// Check whether event master data is changed or not. 
        /// This method is implemented to lower unneccesary database transactions.
        /// </summary>
        /// <param name="oldData">Target event master data in database.</param>
        /// <param name="newData">Changed event master data. This might be included in one or more than changes in the content.</param>
        /// <returns>boolean</returns>
        internal static bool CheckChangeEventMasterData(EventMasterData oldData, EventMasterData newData) 
        {
            // The first differing field returns true. Only these four fields are compared, so a
            // change in, for example, the event list alone returns false.
            if (oldData.Name != newData.Name) 
            {
                return true;
            }

            if (oldData.Category != newData.Category)
            {
                return true;
            };

            if (oldData.SubCategory != newData.SubCategory)
            {
                return true;
            };

            if (oldData.PrimaryImageFilePath != newData.PrimaryImageFilePath) 
            { 
                return true; 
            }

            return false;
        }

        #endregion
    }
}
