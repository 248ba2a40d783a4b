/*
 * Holds the calendar unit's shared names, limits, resource paths and identifiers as constants,
 * plus two folder paths computed once at type initialization. The static constructor resolves the
 * unit's add-on folder from ApplicationEnvironment using UnitName and derives ThumbnailFolder
 * beneath it, so both are set before either property is first read. The private constructor keeps
 * the class from being instantiated.
 */
using System;
using System.Windows;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants
{
    public sealed class CalendarConstants
    {
        /// <summary>
        /// Also passed to ApplicationEnvironment in the static constructor, so changing it changes
        /// which add-on folder, and therefore which thumbnail folder, is used.
        /// </summary>
        public const string UnitName = "Calendar";

        public const string ViewName = "CalendarView";

        public const string EventViewName = "EventView";

        public const string EventGroupViewName = "EventGroupView";

        /// <summary>
        /// Months run from MinMonth 1 to MaxMonth 12; MinYear and MinDay give the lower bounds for
        /// years and days.
        /// </summary>
        public const int MaxMonth = 12;

        public const int MinMonth = 1;

        public const int MinYear = 1;

        public const int MinDay = 1;

        public const int MaxPathLength = 259;

        public const int MaxFileNameLength = 255;

        public const int EventRegistMax = 4;

        /// <summary>
        /// Pack URI into another assembly's resources; the image fails to load at runtime if that
        /// resource is moved or renamed.
        /// </summary>
        public const string EmptyEventImagePath = "pack://application:,,,/cnmigcalendarres;Component/EventGroup/EventGroupView_Thumbnail_EmptyEvent_N.png";

        public const string ActionButtonIdRegisterEvent = "ActionButtonIdRegisterEvent";

        /// <summary>
        /// Equals RateFive, the top of the 0 to 5 scale that the Rate constants spell out.
        /// </summary>
        public const int DefaultMaxRate = 5;

        public const int RateZero = 0;

        public const int RateOne = 1;

        public const int RateTwo = 2;

        public const int RateThree = 3;

        public const int RateFour = 4;

        public const int RateFive = 5;

        public const double FileIconAdjustSize = 10.0;

        public const string PdfIconFilePath = "pack://application:,,,/cnmigapplicationresource;Component/CommonParts/FolderView_Thumbnail_PDFIcon_N.png";

        public const string MovieIconFilePath = "pack://application:,,,/cnmigapplicationresource;Component/CommonParts/FolderView_Thumbnail_Movie_N.png";

        /// <summary>
        /// ドラッグ&ドロップの時に渡す DataFormat
        /// </summary>
        public const string DataFormatDataContext = "DataContext";

        /// <summary>
        /// ドラッグ&ドロップの時に渡す DataFormat
        /// </summary>
        public const string DataFormatPrimaryImage = "PrimaryImage";

        /// <summary>
        /// ドラッグ&ドロップの時に渡す DataFormat
        /// </summary>
        public const string DataFormatDragDropData = "DragDropData";

        /// <summary>
        /// ドラッグ&ドロップの時に渡す DataFormat
        /// </summary>
        public static readonly string DataFormatDragDropResult = "DragDropResult";

        /// <summary>
        /// ドラッグ&ドロップの時に渡す DataFormat
        /// </summary>
        public const string DataFormatMouseScreenPosition = "MouseScreenPosition";

        /// <summary>
        /// Thickness is a struct and cannot be const, so these borders are static readonly; both
        /// are zero on every side.
        /// </summary>
        public static readonly double DayCellBorderThickness = 1;

        public static readonly Thickness CalendarGroupThumbnailSelectBorder = new Thickness(0);

        public static readonly Thickness CalendarGroupThumbnailSelectInnerBorder = new Thickness(0);

        // 変更禁止
        public const string ActionButtonIdImageFix = "ImageFix";

        public const string ActionButtonIdEffect = "Effect";

        public const string ActionButtonIdMovieCaptureAddOnView = "MovieCaptureAddOnView";

        public const string ActionButtonIdPdfEditAddOnView = "PdfEditAddOnView";

        public const string ActionButtonIdEditView = "EditView";

        public const string PersonNodeId = "Person";

        /// <summary>
        /// カレンダー(彩り暦)用アイテムの横幅(最小値)
        /// </summary>
        public const double CalendarGroupMinItemWidth = 200;

        /// <summary>
        /// カレンダー(彩り暦)用アイテムの縦幅(最小値)
        /// </summary>
        public const double CalendarGroupMinItemHeight = 400;

        /// <summary>
        /// カレンダー(めくり)用アイテムの横幅(最小値)
        /// </summary>
        public const double CalendarExpandMinItemWidth = 200;

        /// <summary>
        /// カレンダー(めくり)用アイテムの縦幅(最小値)
        /// </summary>
        public const double CalendarExpandMinItemHeight = 25;

        // 起動させる仕上げ工房の AddOnID 
        public const string WorkShopAddonIdCollagePrint = "CollagePrint";

        /// <summary>
        /// Each string is an identifier compared as text, so changing one changes which add-on it
        /// names.
        /// </summary>
        public const string WorkShopAddonIdCalendarPrint = "CalendarPrint";

        public const string WorkShopAddonIdCardPrint = "CardPrint";

        public const string WorkShopAddonIdPhotoLayoutPrint = "PhotoLayoutPrint";

        public const string WorkShopAddonIdDiscLabelPrint = "DiscLabelPrint";

        public const string WorkShopAddonIdMovieLayoutPrint = "MovieLayoutPrint";

        public const string WorkShopAddonIdStickerPrint = "StickerPrint";

        public const string WorkShopAddonIdPaperCraftPrint = "PaperCraftPrint";

        // フォルダ構造
        public static string AddOnFolder { get; private set; }

        /// <summary>
        /// サムネイルフォルダ
        /// </summary>
        public static string ThumbnailFolder { get; private set; }

        // イベントのサムネイルファイル名フォーマット
        public const string EventThumbnailFileNameFormat_Normal = "{0}.png";

        /// <summary>
        /// The three formats differ only in suffix: with string.Format and a key "A", Normal gives
        /// "A.png", Selected gives "A_C.png" and MouseOver gives "A_R.png".
        /// </summary>
        public const string EventThumbnailFileNameFormat_Selected = "{0}_C.png";

        public const string EventThumbnailFileNameFormat_MouseOver = "{0}_R.png";

        /// <summary>
        /// アイコンの最大値(小さいサイズのアイコン)
        /// </summary>
        public const int IconMaxSizeThreshold = 288;

        private CalendarConstants()
        {
        }

        /// <summary>
        /// Exceptions are rethrown unchanged; thrown from a static constructor, they reach the
        /// first caller wrapped in TypeInitializationException, and the type stays unusable for the
        /// rest of the process.
        /// </summary>
        static CalendarConstants()
        {
            try
            {
                AddOnFolder = ApplicationEnvironment.GetLocalApplicationDataPath(
                    ApplicationEnvironment.FolderType.AddOnFolder, UnitName);

                // Path.Combine adds a separator as needed, so ThumbnailFolder is always the
                // Thumbnails subfolder of AddOnFolder.
                ThumbnailFolder = System.IO.Path.Combine(AddOnFolder, "Thumbnails");
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
