namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.CalendarPrint.Main.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   「全部追加」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingButtonAdd {
            get {
                return ResourceManager.GetString("HolidaySettingButtonAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「選択削除」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingButtonDelete {
            get {
                return ResourceManager.GetString("HolidaySettingButtonDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「金」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarFriday {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarFriday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Fri」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarFridayEng {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarFridayEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarMonday {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarMonday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Mon」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarMondayEng {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarMondayEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「土」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarSaturday {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarSaturday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Sat」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarSaturdayEng {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarSaturdayEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarSunday {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarSunday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Sun」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarSundayEng {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarSundayEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「木」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarThursday {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarThursday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Thu」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarThursdayEng {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarThursdayEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「火」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarTuesday {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarTuesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Tue」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarTuesdayEng {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarTuesdayEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「水」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarWednesday {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarWednesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Wed」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingCalendarWednesdayEng {
            get {
                return ResourceManager.GetString("HolidaySettingCalendarWednesdayEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日付指定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingDateSpecification {
            get {
                return ResourceManager.GetString("HolidaySettingDateSpecification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingDay {
            get {
                return ResourceManager.GetString("HolidaySettingDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「毎月 --時」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingEveryMonth {
            get {
                return ResourceManager.GetString("HolidaySettingEveryMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「毎月 -日」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingEveryMonthDay {
            get {
                return ResourceManager.GetString("HolidaySettingEveryMonthDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「毎月 -第-週-曜日」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingEveryMonthWeek {
            get {
                return ResourceManager.GetString("HolidaySettingEveryMonthWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「第５」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingFifth {
            get {
                return ResourceManager.GetString("HolidaySettingFifth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「第１」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingFirst {
            get {
                return ResourceManager.GetString("HolidaySettingFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「第４」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingFourth {
            get {
                return ResourceManager.GetString("HolidaySettingFourth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「金」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingFriday {
            get {
                return ResourceManager.GetString("HolidaySettingFriday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日付」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingListDate {
            get {
                return ResourceManager.GetString("HolidaySettingListDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「祝日名（半角20字）」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingListHolidayName {
            get {
                return ResourceManager.GetString("HolidaySettingListHolidayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingMonday {
            get {
                return ResourceManager.GetString("HolidaySettingMonday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「土」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingSaturday {
            get {
                return ResourceManager.GetString("HolidaySettingSaturday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「第２」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingSecond {
            get {
                return ResourceManager.GetString("HolidaySettingSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingSunday {
            get {
                return ResourceManager.GetString("HolidaySettingSunday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「第３」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingThird {
            get {
                return ResourceManager.GetString("HolidaySettingThird", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「木」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingThursday {
            get {
                return ResourceManager.GetString("HolidaySettingThursday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「祝日設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingTitle {
            get {
                return ResourceManager.GetString("HolidaySettingTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日付設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingTitleDateSetting {
            get {
                return ResourceManager.GetString("HolidaySettingTitleDateSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingTitleDay {
            get {
                return ResourceManager.GetString("HolidaySettingTitleDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「祝日名」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingTitleHolidayName {
            get {
                return ResourceManager.GetString("HolidaySettingTitleHolidayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「火」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingTuesday {
            get {
                return ResourceManager.GetString("HolidaySettingTuesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「水」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingWednesday {
            get {
                return ResourceManager.GetString("HolidaySettingWednesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「曜日指定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingWeekSpecification {
            get {
                return ResourceManager.GetString("HolidaySettingWeekSpecification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年 --月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingYearMonth {
            get {
                return ResourceManager.GetString("HolidaySettingYearMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年 --月 -日」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingYearMonthDay {
            get {
                return ResourceManager.GetString("HolidaySettingYearMonthDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年 --月 -第-週 -曜日」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingYearMonthWeek {
            get {
                return ResourceManager.GetString("HolidaySettingYearMonthWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年--−年--」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HolidaySettingYearsPeriod {
            get {
                return ResourceManager.GetString("HolidaySettingYearsPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日付」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ListTitleHolidayDate {
            get {
                return ResourceManager.GetString("ListTitleHolidayDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「祝日名」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ListTitleHolidayName {
            get {
                return ResourceManager.GetString("ListTitleHolidayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「撮影」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NewProjectName {
            get {
                return ResourceManager.GetString("NewProjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「月間」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingDisplayFormMonth {
            get {
                return ResourceManager.GetString("PrintSettingDisplayFormMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年間」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingDisplayFormYear {
            get {
                return ResourceManager.GetString("PrintSettingDisplayFormYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「祝日色」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontColorHoliday {
            get {
                return ResourceManager.GetString("PrintSettingFontColorHoliday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「月の色」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontColorMonth {
            get {
                return ResourceManager.GetString("PrintSettingFontColorMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「土曜色」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontColorSaturday {
            get {
                return ResourceManager.GetString("PrintSettingFontColorSaturday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日曜色」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontColorSunday {
            get {
                return ResourceManager.GetString("PrintSettingFontColorSunday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「平日色」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontColorWeekday {
            get {
                return ResourceManager.GetString("PrintSettingFontColorWeekday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年の色」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontColorYear {
            get {
                return ResourceManager.GetString("PrintSettingFontColorYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日の書式」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontStyleDay {
            get {
                return ResourceManager.GetString("PrintSettingFontStyleDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「月の書式」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontStyleMonth {
            get {
                return ResourceManager.GetString("PrintSettingFontStyleMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「曜の書式」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontStyleWeek {
            get {
                return ResourceManager.GetString("PrintSettingFontStyleWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年の書式」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingFontStyleYear {
            get {
                return ResourceManager.GetString("PrintSettingFontStyleYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「祝日設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingHolidaySetting {
            get {
                return ResourceManager.GetString("PrintSettingHolidaySetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「英語」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingLanguageEnglish {
            get {
                return ResourceManager.GetString("PrintSettingLanguageEnglish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日本語」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingLanguageJapanese {
            get {
                return ResourceManager.GetString("PrintSettingLanguageJapanese", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「4月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthApril {
            get {
                return ResourceManager.GetString("PrintSettingMonthApril", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Apr」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthAprilEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthAprilEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「8月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthAugust {
            get {
                return ResourceManager.GetString("PrintSettingMonthAugust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Aug」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthAugustEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthAugustEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「12月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthDecember {
            get {
                return ResourceManager.GetString("PrintSettingMonthDecember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Dec」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthDecemberEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthDecemberEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「2月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthFebruary {
            get {
                return ResourceManager.GetString("PrintSettingMonthFebruary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Feb」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthFebruaryEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthFebruaryEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「1月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthJanuary {
            get {
                return ResourceManager.GetString("PrintSettingMonthJanuary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Jan」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthJanuaryEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthJanuaryEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「7月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthJuly {
            get {
                return ResourceManager.GetString("PrintSettingMonthJuly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Jul」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthJulyEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthJulyEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「6月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthJune {
            get {
                return ResourceManager.GetString("PrintSettingMonthJune", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Jun」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthJuneEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthJuneEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「3月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthMarch {
            get {
                return ResourceManager.GetString("PrintSettingMonthMarch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Mar」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthMarchEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthMarchEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「5月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthMay {
            get {
                return ResourceManager.GetString("PrintSettingMonthMay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「May」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthMayEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthMayEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「11月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthNovember {
            get {
                return ResourceManager.GetString("PrintSettingMonthNovember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Nov」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthNovemberEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthNovemberEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「10月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthOctober {
            get {
                return ResourceManager.GetString("PrintSettingMonthOctober", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Oct」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthOctoberEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthOctoberEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「9月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthSeptember {
            get {
                return ResourceManager.GetString("PrintSettingMonthSeptember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Sep」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingMonthSeptemberEng {
            get {
                return ResourceManager.GetString("PrintSettingMonthSeptemberEng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「カレンダー作成日付設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleCreateDateSetting {
            get {
                return ResourceManager.GetString("PrintSettingTitleCreateDateSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「作成月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleCreateMonth {
            get {
                return ResourceManager.GetString("PrintSettingTitleCreateMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「作成期間」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleCreatePeriod {
            get {
                return ResourceManager.GetString("PrintSettingTitleCreatePeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「作成の年」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleCreateYear {
            get {
                return ResourceManager.GetString("PrintSettingTitleCreateYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「作成年」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleCreateYears {
            get {
                return ResourceManager.GetString("PrintSettingTitleCreateYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「日の書式」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleDayStyle {
            get {
                return ResourceManager.GetString("PrintSettingTitleDayStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「表示形式」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleDisplayForm {
            get {
                return ResourceManager.GetString("PrintSettingTitleDisplayForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「祝日設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleHolidaySetting {
            get {
                return ResourceManager.GetString("PrintSettingTitleHolidaySetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「月の書式」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleMonthStyle {
            get {
                return ResourceManager.GetString("PrintSettingTitleMonthStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「作成月」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitlePeriodMonth {
            get {
                return ResourceManager.GetString("PrintSettingTitlePeriodMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「スタイル設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleSettingStyle {
            get {
                return ResourceManager.GetString("PrintSettingTitleSettingStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「週の始め」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleStartWeek {
            get {
                return ResourceManager.GetString("PrintSettingTitleStartWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「スタイル設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleStyleSetting {
            get {
                return ResourceManager.GetString("PrintSettingTitleStyleSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年の書式」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingTitleYearStyle {
            get {
                return ResourceManager.GetString("PrintSettingTitleYearStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「年」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingYear {
            get {
                return ResourceManager.GetString("PrintSettingYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「平成」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrintSettingYearEraHeisei {
            get {
                return ResourceManager.GetString("PrintSettingYearEraHeisei", resourceCulture);
            }
        }
    }
}
