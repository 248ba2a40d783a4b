namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }

        public static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }

        public static string ButtonEditEvent {
            get {
                return ResourceManager.GetString("ButtonEditEvent", resourceCulture);
            }
        }

        public static string ButtonEditEventToolTip {
            get {
                return ResourceManager.GetString("ButtonEditEventToolTip", resourceCulture);
            }
        }

        public static string ButtonOK {
            get {
                return ResourceManager.GetString("ButtonOK", resourceCulture);
            }
        }

        public static string ButtonPrint {
            get {
                return ResourceManager.GetString("ButtonPrint", resourceCulture);
            }
        }

        public static string ButtonPrintToolTip {
            get {
                return ResourceManager.GetString("ButtonPrintToolTip", resourceCulture);
            }
        }

        public static string ButtonRegistEvent {
            get {
                return ResourceManager.GetString("ButtonRegistEvent", resourceCulture);
            }
        }

        public static string ButtonRegistEventToolTip {
            get {
                return ResourceManager.GetString("ButtonRegistEventToolTip", resourceCulture);
            }
        }

        public static string ButtonRegistPerson {
            get {
                return ResourceManager.GetString("ButtonRegistPerson", resourceCulture);
            }
        }

        public static string ButtonRegistPersonToolTip {
            get {
                return ResourceManager.GetString("ButtonRegistPersonToolTip", resourceCulture);
            }
        }

        public static string ContextMenuCorrectEnhance {
            get {
                return ResourceManager.GetString("ContextMenuCorrectEnhance", resourceCulture);
            }
        }

        public static string ContextMenuDelete {
            get {
                return ResourceManager.GetString("ContextMenuDelete", resourceCulture);
            }
        }

        public static string ContextMenuEditEvent {
            get {
                return ResourceManager.GetString("ContextMenuEditEvent", resourceCulture);
            }
        }

        public static string ContextMenuEvent {
            get {
                return ResourceManager.GetString("ContextMenuEvent", resourceCulture);
            }
        }

        public static string ContextMenuFavoriteLevel {
            get {
                return ResourceManager.GetString("ContextMenuFavoriteLevel", resourceCulture);
            }
        }

        public static string ContextMenuHideEventBar {
            get {
                return ResourceManager.GetString("ContextMenuHideEventBar", resourceCulture);
            }
        }

        public static string ContextMenuOCR {
            get {
                return ResourceManager.GetString("ContextMenuOCR", resourceCulture);
            }
        }

        public static string ContextMenuOpen {
            get {
                return ResourceManager.GetString("ContextMenuOpen", resourceCulture);
            }
        }

        public static string ContextMenuOpenFileLocation {
            get {
                return ResourceManager.GetString("ContextMenuOpenFileLocation", resourceCulture);
            }
        }

        public static string ContextMenuPrint {
            get {
                return ResourceManager.GetString("ContextMenuPrint", resourceCulture);
            }
        }

        public static string ContextMenuRegisterEvent {
            get {
                return ResourceManager.GetString("ContextMenuRegisterEvent", resourceCulture);
            }
        }

        public static string ContextMenuRename {
            get {
                return ResourceManager.GetString("ContextMenuRename", resourceCulture);
            }
        }

        public static string ContextMenuSelectAll {
            get {
                return ResourceManager.GetString("ContextMenuSelectAll", resourceCulture);
            }
        }

        public static string ContextMenuShowEventBar {
            get {
                return ResourceManager.GetString("ContextMenuShowEventBar", resourceCulture);
            }
        }

        public static string ContextMenuSort {
            get {
                return ResourceManager.GetString("ContextMenuSort", resourceCulture);
            }
        }

        public static string ContextMenuSortAscending {
            get {
                return ResourceManager.GetString("ContextMenuSortAscending", resourceCulture);
            }
        }

        public static string ContextMenuSortDate {
            get {
                return ResourceManager.GetString("ContextMenuSortDate", resourceCulture);
            }
        }

        public static string ContextMenuSortDescending {
            get {
                return ResourceManager.GetString("ContextMenuSortDescending", resourceCulture);
            }
        }

        public static string ContextMenuSortName {
            get {
                return ResourceManager.GetString("ContextMenuSortName", resourceCulture);
            }
        }

        public static string ContextMenuSortType {
            get {
                return ResourceManager.GetString("ContextMenuSortType", resourceCulture);
            }
        }

        public static string ContextMenuSpecialFilters {
            get {
                return ResourceManager.GetString("ContextMenuSpecialFilters", resourceCulture);
            }
        }

        public static string EventCategoryAnniversary {
            get {
                return ResourceManager.GetString("EventCategoryAnniversary", resourceCulture);
            }
        }

        public static string EventCategoryAnniversaryBirthday {
            get {
                return ResourceManager.GetString("EventCategoryAnniversaryBirthday", resourceCulture);
            }
        }

        public static string EventCategoryAnniversaryBirthday_DefName {
            get {
                return ResourceManager.GetString("EventCategoryAnniversaryBirthday_DefName", resourceCulture);
            }
        }

        public static string EventCategoryAnniversaryOthers {
            get {
                return ResourceManager.GetString("EventCategoryAnniversaryOthers", resourceCulture);
            }
        }

        public static string EventCategoryAnniversaryOthers_DefName {
            get {
                return ResourceManager.GetString("EventCategoryAnniversaryOthers_DefName", resourceCulture);
            }
        }

        public static string EventCategoryAnniversaryWedding {
            get {
                return ResourceManager.GetString("EventCategoryAnniversaryWedding", resourceCulture);
            }
        }

        public static string EventCategoryAnniversaryWedding_DefName {
            get {
                return ResourceManager.GetString("EventCategoryAnniversaryWedding_DefName", resourceCulture);
            }
        }

        public static string EventCategoryHobby {
            get {
                return ResourceManager.GetString("EventCategoryHobby", resourceCulture);
            }
        }

        public static string EventCategoryHobby_DefName {
            get {
                return ResourceManager.GetString("EventCategoryHobby_DefName", resourceCulture);
            }
        }

        public static string EventCategoryKids {
            get {
                return ResourceManager.GetString("EventCategoryKids", resourceCulture);
            }
        }

        public static string EventCategoryKidsBirthday {
            get {
                return ResourceManager.GetString("EventCategoryKidsBirthday", resourceCulture);
            }
        }

        public static string EventCategoryKidsBirthday_DefName {
            get {
                return ResourceManager.GetString("EventCategoryKidsBirthday_DefName", resourceCulture);
            }
        }

        public static string EventCategoryKidsEntranceCeremony {
            get {
                return ResourceManager.GetString("EventCategoryKidsEntranceCeremony", resourceCulture);
            }
        }

        public static string EventCategoryKidsEntranceCeremony_DefName {
            get {
                return ResourceManager.GetString("EventCategoryKidsEntranceCeremony_DefName", resourceCulture);
            }
        }

        public static string EventCategoryKidsGraduation {
            get {
                return ResourceManager.GetString("EventCategoryKidsGraduation", resourceCulture);
            }
        }

        public static string EventCategoryKidsGraduation_DefName {
            get {
                return ResourceManager.GetString("EventCategoryKidsGraduation_DefName", resourceCulture);
            }
        }

        public static string EventCategoryKidsGrowthRecord {
            get {
                return ResourceManager.GetString("EventCategoryKidsGrowthRecord", resourceCulture);
            }
        }

        public static string EventCategoryKidsGrowthRecord_DefName {
            get {
                return ResourceManager.GetString("EventCategoryKidsGrowthRecord_DefName", resourceCulture);
            }
        }

        public static string EventCategoryKidsOthers {
            get {
                return ResourceManager.GetString("EventCategoryKidsOthers", resourceCulture);
            }
        }

        public static string EventCategoryKidsOthers_DefName {
            get {
                return ResourceManager.GetString("EventCategoryKidsOthers_DefName", resourceCulture);
            }
        }

        public static string EventCategoryKidsRecital {
            get {
                return ResourceManager.GetString("EventCategoryKidsRecital", resourceCulture);
            }
        }

        public static string EventCategoryKidsRecital_DefName {
            get {
                return ResourceManager.GetString("EventCategoryKidsRecital_DefName", resourceCulture);
            }
        }

        public static string EventCategoryKidsSportsDay {
            get {
                return ResourceManager.GetString("EventCategoryKidsSportsDay", resourceCulture);
            }
        }

        public static string EventCategoryKidsSportsDay_DefName {
            get {
                return ResourceManager.GetString("EventCategoryKidsSportsDay_DefName", resourceCulture);
            }
        }

        public static string EventCategoryLeisure {
            get {
                return ResourceManager.GetString("EventCategoryLeisure", resourceCulture);
            }
        }

        public static string EventCategoryLeisureOthers {
            get {
                return ResourceManager.GetString("EventCategoryLeisureOthers", resourceCulture);
            }
        }

        public static string EventCategoryLeisureOthers_DefName {
            get {
                return ResourceManager.GetString("EventCategoryLeisureOthers_DefName", resourceCulture);
            }
        }

        public static string EventCategoryLeisureTravel {
            get {
                return ResourceManager.GetString("EventCategoryLeisureTravel", resourceCulture);
            }
        }

        public static string EventCategoryLeisureTravel_DefName {
            get {
                return ResourceManager.GetString("EventCategoryLeisureTravel_DefName", resourceCulture);
            }
        }

        public static string EventCategoryOthers {
            get {
                return ResourceManager.GetString("EventCategoryOthers", resourceCulture);
            }
        }

        public static string EventCategoryOthers_DefName {
            get {
                return ResourceManager.GetString("EventCategoryOthers_DefName", resourceCulture);
            }
        }

        public static string EventEditViewCategory {
            get {
                return ResourceManager.GetString("EventEditViewCategory", resourceCulture);
            }
        }

        public static string EventEditViewEditTitle {
            get {
                return ResourceManager.GetString("EventEditViewEditTitle", resourceCulture);
            }
        }

        public static string EventEditViewEventName {
            get {
                return ResourceManager.GetString("EventEditViewEventName", resourceCulture);
            }
        }

        public static string EventEditViewRegisterAllImages {
            get {
                return ResourceManager.GetString("EventEditViewRegisterAllImages", resourceCulture);
            }
        }

        public static string EventEditViewTitle {
            get {
                return ResourceManager.GetString("EventEditViewTitle", resourceCulture);
            }
        }

        public static string ExpandDispChange {
            get {
                return ResourceManager.GetString("ExpandDispChange", resourceCulture);
            }
        }

        public static string FileMenuDelete {
            get {
                return ResourceManager.GetString("FileMenuDelete", resourceCulture);
            }
        }

        public static string FileMenuEdit {
            get {
                return ResourceManager.GetString("FileMenuEdit", resourceCulture);
            }
        }

        public static string FileMenuEvent {
            get {
                return ResourceManager.GetString("FileMenuEvent", resourceCulture);
            }
        }

        public static string FileMenuExit {
            get {
                return ResourceManager.GetString("FileMenuExit", resourceCulture);
            }
        }

        public static string FileMenuFavorite {
            get {
                return ResourceManager.GetString("FileMenuFavorite", resourceCulture);
            }
        }

        public static string FileMenuFile {
            get {
                return ResourceManager.GetString("FileMenuFile", resourceCulture);
            }
        }

        public static string FileMenuFunction {
            get {
                return ResourceManager.GetString("FileMenuFunction", resourceCulture);
            }
        }

        public static string FileMenuHideEventBar {
            get {
                return ResourceManager.GetString("FileMenuHideEventBar", resourceCulture);
            }
        }

        public static string FileMenuImage {
            get {
                return ResourceManager.GetString("FileMenuImage", resourceCulture);
            }
        }

        public static string FileMenuOcr {
            get {
                return ResourceManager.GetString("FileMenuOcr", resourceCulture);
            }
        }

        public static string FileMenuOpen {
            get {
                return ResourceManager.GetString("FileMenuOpen", resourceCulture);
            }
        }

        public static string FileMenuOpenFileLocation {
            get {
                return ResourceManager.GetString("FileMenuOpenFileLocation", resourceCulture);
            }
        }

        public static string FileMenuPrint {
            get {
                return ResourceManager.GetString("FileMenuPrint", resourceCulture);
            }
        }

        public static string FileMenuRename {
            get {
                return ResourceManager.GetString("FileMenuRename", resourceCulture);
            }
        }

        public static string FileMenuSelectAll {
            get {
                return ResourceManager.GetString("FileMenuSelectAll", resourceCulture);
            }
        }

        public static string FileMenuShowEventBar {
            get {
                return ResourceManager.GetString("FileMenuShowEventBar", resourceCulture);
            }
        }

        public static string FileMenuSort {
            get {
                return ResourceManager.GetString("FileMenuSort", resourceCulture);
            }
        }

        public static string FileMenuSortAscendingOrder {
            get {
                return ResourceManager.GetString("FileMenuSortAscendingOrder", resourceCulture);
            }
        }

        public static string FileMenuSortDate {
            get {
                return ResourceManager.GetString("FileMenuSortDate", resourceCulture);
            }
        }

        public static string FileMenuSortDescendingOrder {
            get {
                return ResourceManager.GetString("FileMenuSortDescendingOrder", resourceCulture);
            }
        }

        public static string FileMenuSortName {
            get {
                return ResourceManager.GetString("FileMenuSortName", resourceCulture);
            }
        }

        public static string FileMenuSortType {
            get {
                return ResourceManager.GetString("FileMenuSortType", resourceCulture);
            }
        }

        public static string FileMenuView {
            get {
                return ResourceManager.GetString("FileMenuView", resourceCulture);
            }
        }

        public static string FileNotFoundMessage {
            get {
                return ResourceManager.GetString("FileNotFoundMessage", resourceCulture);
            }
        }

        public static string GroupDispChange {
            get {
                return ResourceManager.GetString("GroupDispChange", resourceCulture);
            }
        }

        public static string GroupTitleFriday {
            get {
                return ResourceManager.GetString("GroupTitleFriday", resourceCulture);
            }
        }

        public static string GroupTitleMonday {
            get {
                return ResourceManager.GetString("GroupTitleMonday", resourceCulture);
            }
        }

        public static string GroupTitleSaturday {
            get {
                return ResourceManager.GetString("GroupTitleSaturday", resourceCulture);
            }
        }

        public static string GroupTitleSunday {
            get {
                return ResourceManager.GetString("GroupTitleSunday", resourceCulture);
            }
        }

        public static string GroupTitleThursday {
            get {
                return ResourceManager.GetString("GroupTitleThursday", resourceCulture);
            }
        }

        public static string GroupTitleTuesday {
            get {
                return ResourceManager.GetString("GroupTitleTuesday", resourceCulture);
            }
        }

        public static string GroupTitleWednesday {
            get {
                return ResourceManager.GetString("GroupTitleWednesday", resourceCulture);
            }
        }

        public static string InfomationNoOfImages {
            get {
                return ResourceManager.GetString("InfomationNoOfImages", resourceCulture);
            }
        }

        public static string InformationViewCategory {
            get {
                return ResourceManager.GetString("InformationViewCategory", resourceCulture);
            }
        }

        public static string InformationViewDateTime {
            get {
                return ResourceManager.GetString("InformationViewDateTime", resourceCulture);
            }
        }

        public static string InformationViewEvent {
            get {
                return ResourceManager.GetString("InformationViewEvent", resourceCulture);
            }
        }

        public static string InformationViewEventName {
            get {
                return ResourceManager.GetString("InformationViewEventName", resourceCulture);
            }
        }

        public static string InformationViewEventTerm {
            get {
                return ResourceManager.GetString("InformationViewEventTerm", resourceCulture);
            }
        }

        public static string InformationViewEventTermTitle {
            get {
                return ResourceManager.GetString("InformationViewEventTermTitle", resourceCulture);
            }
        }

        public static string InformationViewFavorite {
            get {
                return ResourceManager.GetString("InformationViewFavorite", resourceCulture);
            }
        }

        public static string InformationViewFileName {
            get {
                return ResourceManager.GetString("InformationViewFileName", resourceCulture);
            }
        }

        public static string InformationViewNotPasswordProtected {
            get {
                return ResourceManager.GetString("InformationViewNotPasswordProtected", resourceCulture);
            }
        }

        public static string InformationViewPasswordProtected {
            get {
                return ResourceManager.GetString("InformationViewPasswordProtected", resourceCulture);
            }
        }

        public static string InformationViewPersonName {
            get {
                return ResourceManager.GetString("InformationViewPersonName", resourceCulture);
            }
        }

        public static string InformationViewSecurity {
            get {
                return ResourceManager.GetString("InformationViewSecurity", resourceCulture);
            }
        }

        public static string InformationViewSize {
            get {
                return ResourceManager.GetString("InformationViewSize", resourceCulture);
            }
        }

        public static string InformationViewSubCategory {
            get {
                return ResourceManager.GetString("InformationViewSubCategory", resourceCulture);
            }
        }

        public static string InformationViewTime {
            get {
                return ResourceManager.GetString("InformationViewTime", resourceCulture);
            }
        }

        public static string JumpTitleDay {
            get {
                return ResourceManager.GetString("JumpTitleDay", resourceCulture);
            }
        }

        public static string JumpTitleMonth {
            get {
                return ResourceManager.GetString("JumpTitleMonth", resourceCulture);
            }
        }

        public static string JumpTitleYear {
            get {
                return ResourceManager.GetString("JumpTitleYear", resourceCulture);
            }
        }

        public static string OperationOfDelete {
            get {
                return ResourceManager.GetString("OperationOfDelete", resourceCulture);
            }
        }

        public static string ProcessingMessage {
            get {
                return ResourceManager.GetString("ProcessingMessage", resourceCulture);
            }
        }

        public static string TooltipDisplayEnlarge {
            get {
                return ResourceManager.GetString("TooltipDisplayEnlarge", resourceCulture);
            }
        }

        public static string TooltipDisplaySpecifiedSize {
            get {
                return ResourceManager.GetString("TooltipDisplaySpecifiedSize", resourceCulture);
            }
        }

        public static string TooltipDisplayThumbnail {
            get {
                return ResourceManager.GetString("TooltipDisplayThumbnail", resourceCulture);
            }
        }

        public static string TooltipEnlargeView {
            get {
                return ResourceManager.GetString("TooltipEnlargeView", resourceCulture);
            }
        }

        public static string TooltipFit {
            get {
                return ResourceManager.GetString("TooltipFit", resourceCulture);
            }
        }

        public static string TooltipReduceView {
            get {
                return ResourceManager.GetString("TooltipReduceView", resourceCulture);
            }
        }

        public static string WarningCannotChangeName {
            get {
                return ResourceManager.GetString("WarningCannotChangeName", resourceCulture);
            }
        }

        public static string WarningCannotPrintBecauseOfMixDiffrentImageFormat {
            get {
                return ResourceManager.GetString("WarningCannotPrintBecauseOfMixDiffrentImageFormat", resourceCulture);
            }
        }

        public static string WarningExitInsufficientDisk {
            get {
                return ResourceManager.GetString("WarningExitInsufficientDisk", resourceCulture);
            }
        }

        public static string WarningExitInsufficientMemory {
            get {
                return ResourceManager.GetString("WarningExitInsufficientMemory", resourceCulture);
            }
        }

        public static string WarningExitInternalError {
            get {
                return ResourceManager.GetString("WarningExitInternalError", resourceCulture);
            }
        }

        public static string WarningFileAlreadyExists {
            get {
                return ResourceManager.GetString("WarningFileAlreadyExists", resourceCulture);
            }
        }

        public static string WarningFileFormatIncorrect {
            get {
                return ResourceManager.GetString("WarningFileFormatIncorrect", resourceCulture);
            }
        }

        public static string WarningInsufficientDisk {
            get {
                return ResourceManager.GetString("WarningInsufficientDisk", resourceCulture);
            }
        }

        public static string WarningInsufficientMemory {
            get {
                return ResourceManager.GetString("WarningInsufficientMemory", resourceCulture);
            }
        }

        public static string WarningInternalError {
            get {
                return ResourceManager.GetString("WarningInternalError", resourceCulture);
            }
        }

        public static string WarningPasswordIncorrect {
            get {
                return ResourceManager.GetString("WarningPasswordIncorrect", resourceCulture);
            }
        }

        public static string WarningRequiredFileDeleteOrDamage {
            get {
                return ResourceManager.GetString("WarningRequiredFileDeleteOrDamage", resourceCulture);
            }
        }

        public static string WarningSelectedFileCannotPrint {
            get {
                return ResourceManager.GetString("WarningSelectedFileCannotPrint", resourceCulture);
            }
        }
    }
}
