/*
 * Loads the calendar's default settings from an embedded XML resource string. The string is
 * deserialized into a temporary EventCalendarResources, whose EventResources and CalendarResources
 * sections are then copied into this instance. The other classes are plain property holders shaped
 * for XmlSerializer, covering slider limits and increments, thumbnail size, the event name length
 * limit, default sort and the event bar's initial visibility.
 */
using System.IO;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.Calendar.CalendarRes;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Configurations
{
    /// <summary>
    /// イベントボードリソースクラスです。
    /// </summary>
    public class EventResources
    {
        /// <summary>
        /// スライダーの初期位置
        /// </summary>
        public int DefaultSliderPosition { get; set; }

        /// <summary>
        /// スライダーの最小位置
        /// </summary>
        public int MinSliderPosition { get; set; }

        /// <summary>
        /// スライダーの最大位置
        /// </summary>
        public int MaxSliderPosition { get; set; }

        /// <summary>
        /// サムネイル画像最大サイズ
        /// </summary>
        public int ThumbnailsImageSize { get; set; }

        /// <summary>
        /// シャトルリングの調整値 (サムネイル表示数の増減に使用、大きいほど1クリックあたりの調整幅が大きくなる)
        /// </summary>
        public double SliderReduction { get; set; }

        /// <summary>
        /// スライダーの増分
        /// </summary>
        public double SliderIncrement { get; set; }

        /// <summary>
        /// イベントカテゴリの文字数上限
        /// </summary>
        public int MaxEventNumberOfCharacters { get; set; }

        /// <summary>
        /// ソートタイプ初期値
        /// </summary>
        public SortType DefaultSortType { get; set; }

        /// <summary>
        /// ソートオーダー初期値
        /// </summary>
        public SortOrder DefaultSortOrder { get; set; }
    }

    /// <summary>
    /// カレンダーリソースクラスです。
    /// </summary>
    public class CalendarResources
    {
        /// <summary>
        /// カレンダー上部のEventBarの表示状態の初期値
        /// </summary>
        public EventBarVisibility DefaultEventBarVisibility { get; set; }
    }

    /// <summary>
    /// イベントボード設定クラスです。
    /// </summary>
    public class EventCalendarResources
    {
        /// <summary>
        /// イベントリソース
        /// </summary>
        public EventResources EventResources { get; set; }

        /// <summary>
        /// カレンダーリソース
        /// </summary>
        public CalendarResources CalendarResources { get; set; }

        /// <summary>
        /// リソースからイベントカレンダー設定を取得
        /// </summary>
        internal void LoadEventCalendarSettings()
        {
            // The XML text is read from the assembly's resources, so the defaults do not depend on
            // any file on disk.
            string resources = Resources.EventCalendarResources;

            // The serializer comes from a shared utility for this type instead of being built
            // here.
            XmlSerializer serializer = XmlUtilities.GetPrecompiledXmlSerializer<EventCalendarResources>();
            using (TextReader reader = new StringReader(resources))
            {
                // Malformed XML makes Deserialize throw, and nothing here catches it. A result of
                // another type gives null and leaves both properties unchanged.
                var temp = serializer.Deserialize(reader) as EventCalendarResources;
                if (temp != null)
                {
                    // The references are copied as deserialized, so a section missing from the XML
                    // becomes null here.
                    EventResources = temp.EventResources;
                    CalendarResources = temp.CalendarResources;
                }
            }
        }
    }
}
