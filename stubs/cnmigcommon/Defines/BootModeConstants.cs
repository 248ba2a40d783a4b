// Stand-in for the host application: the values of the command line's F option.
namespace Selnevel.VeinApp.Common.Defines
{
    public static class BootModeConstants
    {
        public const string LaunchOptionDisplayWorkshopCollage = "WorkshopCollage";

        public const string LaunchOptionDisplayWorkshopCard = "WorkshopCard";
    }
}
