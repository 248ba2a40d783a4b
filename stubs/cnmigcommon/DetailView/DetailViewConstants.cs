// Stand-in for the host application: the keys of the detail view's dictionaries.
namespace Selnevel.VeinApp.Helper.DetailView
{
    public static class DetailViewConstants
    {
        public const string DetailViewWorkshopViewKey = "WorkshopView";
        public const string DetailViewControlViewKey = "ControlView";
        public const string DetailViewFileFullPathKey = "FileFullPath";
        public const string DetailViewCurrentDictionaryKey = "CurrentDictionary";
        public const string DetailViewThumbnailButtonNormalImageKey = "ThumbnailButtonNormal";
        public const string DetailViewThumbnailButtonMouseOverImageKey = "ThumbnailButtonMouseOver";
        public const string DetailViewThumbnailButtonClickImageKey = "ThumbnailButtonClick";
        public const string DetailViewDetailButtonNormalImageKey = "DetailButtonNormal";
        public const string DetailViewDetailButtonClickImageKey = "DetailButtonClick";
    }
}
