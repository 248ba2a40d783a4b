/*
 * Builds the name and value rows that the information view shows for a focused event group
 * thumbnail, and publishes them to the application data model. Any object may be passed in, but
 * only an EventGroupThumbnailItemViewModel produces rows; anything else publishes an empty list.
 * The rows come from the matching event master in the shared event group data: name, category,
 * sub-category, a comma-joined list of event dates or date ranges ordered by start date, and the
 * thumbnail's image count. The published list is replaced only when its contents differ from the
 * new one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.ViewModel;
using CalendarAddOnCommon = Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using CalendarAddOnEvent = Selnevel.VeinApp.FuncUnit.Calendar.Main.Event;
using CalendarAddOnEventGroup = Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup;
using CalendarAddOnEventModel = Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using CalendarAddOnProp = Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using CalendarAddOnHelper = Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using CalendarAddOnDataModel = Selnevel.VeinApp.FuncUnit.Calendar.Main.DataModel;
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.InternalClasses
{
    internal static class EventGroupDisplayInfoViewHelper
    {
        internal static void DisplayInfoView(object selectedItem)
        {
            IList<Tuple<string, object>> infoList;

            EventGroupThumbnailItemViewModel thumbnail = GetFocusedThumbnail(selectedItem);
            if (thumbnail != null)
            {
                infoList = CreateInfoDataList(thumbnail);
            }
            else
            {
                infoList = new List<Tuple<string, object>>();
            }

            IList<Tuple<string, object>> infoData = CalendarAddOnMain.ApplicationCurrentDataModel.InformationData;
            // SequenceEqual compares the tuples by value, so rebuilding identical rows leaves the
            // existing InformationData untouched.
            if (infoData == null || !infoData.SequenceEqual(infoList))
            {
                CalendarAddOnMain.ApplicationCurrentDataModel.InformationData = infoList;
            }
        }

        private static IList<System.Tuple<string, Object>> CreateInfoDataList(EventGroupThumbnailItemViewModel viewModel)
        {
            IList<Tuple<string, object>> info = new List<Tuple<string, object>>();


            // GetTargetEventMasterData takes the first match, so the thumbnail's ID must be
            // present in the loaded event group data.
            CalendarAddOnEventModel.EventMasterData eventMasterData = EventGroupUtil.GetTargetEventMasterData(viewModel.EventMasterId);
            info.Add(new System.Tuple<string, object>(CalendarAddOnProp.Resources.InformationViewEventName, eventMasterData.Name));

            var categoryDataViewModel = new CalendarAddOnEvent.ViewModel.CategoryDataViewModel(CalendarAddOnEventModel.EventDefinitions.Categories.ToArray());
            var mainCategory = categoryDataViewModel.GetCategory(eventMasterData.Category);
            info.Add(new System.Tuple<string, object>(CalendarAddOnProp.Resources.InformationViewCategory, mainCategory.Name));

            string subCategoryName = string.Empty;
            // The sub-category is looked up only when the main category has sub-categories;
            // otherwise its row holds an empty string.
            if (mainCategory.SubCategories.Count > 0)
            {
                var subCategory =
                    categoryDataViewModel.GetCategory(eventMasterData.SubCategory);
                subCategoryName = subCategory.Name;
            }
            info.Add(new System.Tuple<string, object>(CalendarAddOnProp.Resources.InformationViewSubCategory, subCategoryName));

            String caption = String.Empty;

            var eventData = GetSortedEventDataList(eventMasterData);

            if (eventData != null)
            {
                foreach (var item in eventData)
                {
                    // A comma goes before every entry except the first, so a single-day event
                    // followed by a range gives "date,range".
                    if (caption.Length > 0)
                    {
                        caption = caption + ",";
                    }
                    // Equal start and end dates show as one date; otherwise the
                    // InformationViewEventTerm format receives the start and end strings as its
                    // two arguments.
                    if (item.StartDate.Equals(item.EndDate))
                    {
                        caption = caption + CalendarAddOnHelper.DateUtil.GetDateString(item.StartDate);
                    }
                    else
                    {
                        caption = caption + string.Format(CultureInfo.InvariantCulture, CalendarAddOnProp.Resources.InformationViewEventTerm,
                                        CalendarAddOnHelper.DateUtil.GetDateString(item.StartDate),
                                        CalendarAddOnHelper.DateUtil.GetDateString(item.EndDate));
                    }
                }

            }

            info.Add(new System.Tuple<string, object>(CalendarAddOnProp.Resources.InformationViewEventTermTitle, caption));
            info.Add(new System.Tuple<string, object>(CalendarAddOnProp.Resources.InfomationNoOfImages, viewModel.EventGroupImageNumber.ToString(CultureInfo.InvariantCulture)));

            return info;
        }

        /// <summary>
        /// Sorts the list of start dates of event
        /// </summary>
        /// <param name="eventMasterData"></param>
        /// <returns></returns>
        private static CalendarAddOnEventModel.EventData[] GetSortedEventDataList(CalendarAddOnEventModel.EventMasterData eventMasterData)
        {
            //Validation for null..
            if (eventMasterData == null)
                return null;

            // A null or empty event list returns null, which leaves the term caption empty.
            if (eventMasterData.Events == null || eventMasterData.Events.Count <= 0)
                return null;

            //Create a new list to sort the event
            SortedList<DateTime, CalendarAddOnEventModel.EventData> events = new SortedList<DateTime, CalendarAddOnEventModel.EventData>();

            // SortedList orders the events by ascending StartDate, and its Add throws
            // ArgumentException if two events share the same start date; null entries are skipped.
            foreach (CalendarAddOnEventModel.EventData eventData in eventMasterData.Events)
            {
                if (eventData != null)
                    events.Add(eventData.StartDate, eventData);
            }

            return events.Values.ToArray();
        }

        private static CalendarAddOnEventGroup.ViewModel.EventGroupThumbnailItemViewModel GetFocusedThumbnail(object selectedItem)
        {
            // Null, or any object that is not a thumbnail view model, yields null.
            var viewModel = selectedItem as EventGroupThumbnailItemViewModel;
            if (viewModel != null)
            {
                return viewModel;
            }

            return null;
        }
    }
}
