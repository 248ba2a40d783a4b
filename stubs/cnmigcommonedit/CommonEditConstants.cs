// Stand-in for the host application: constants of the common edit framework.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public static class CommonEditConstants
    {
        public const string ProjectDataFileName = "ProjectData.xml";

        public const int PageThumbnailHeight = 96;

        public const int FilmPageHaveTwoPage = 2;
    }
}
