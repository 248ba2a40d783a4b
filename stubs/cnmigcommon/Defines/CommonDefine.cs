// Stand-in for the host application: names and formats the host and its add-ons share.
namespace Selnevel.VeinApp.Common.Defines
{
    public static class CommonDefine
    {
        public const string AddOnThumbnailGroupViewTypeCalendar = "Calendar";
        public const string AddOnThumbnailGroupViewTypeCalendarExpand = "CalendarExpand";
        public const string AddOnThumbnailGroupViewTypeEvent = "Event";
        public const string AddOnThumbnailGroupViewTypeEventGroup = "EventGroup";
        public const string InfoViewTimeFormat = "HH:mm:ss";
        public const string InfoViewFileSizeUnit = " bytes";
    }
}
