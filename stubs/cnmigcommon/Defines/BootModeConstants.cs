// Stand-in for the host application: the values of the command line's F option.
namespace Selnevel.VeinApp.Common.Defines
{
    public static class BootModeConstants
    {
        public const string LaunchOptionDisplayWorkshopCollage = "WorkshopCollage";
        public const string LaunchOptionDisplayImage = "DisplayImage";
        public const string LaunchOptionWorkshopCalendar = "WorkshopCalendar";
        public const string LaunchOptionWorkshopCard = "WorkshopCard";
        public const string LaunchOptionWorkshopCollage = "WorkshopCollage";
        public const string LaunchOptionWorkshopDiskLabel = "WorkshopDiskLabel";
        public const string LaunchOptionWorkshopLayout = "WorkshopLayout";
        public const string LaunchOptionWorkshopMovie = "WorkshopMovie";
        public const string LaunchOptionDisplayWorkshopCard = "WorkshopCard";

        public const string LaunchOptionDisplayWorkshopCalendar = "WorkshopCalendar";
    }
}
