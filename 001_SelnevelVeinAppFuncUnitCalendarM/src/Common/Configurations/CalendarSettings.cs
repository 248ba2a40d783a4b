using System;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Configurations
{
    /// <summary>
    /// カレンダー設定クラスです。
    /// </summary>
    public class CalendarSettings
    {
        /// <summary>
        /// スライダの位置情報
        /// 保存する場合の値
        /// </summary>
        public double? SliderPosition { get; set; }

        /// <summary>
        /// カレンダーのビューを年、年間隔、または連続１か月表示にするための情報です。
        /// </summary>
        public ViewType CalendarViewType { get; set; }

        /// <summary>
        /// JumpControlで表示する日付です。
        /// </summary>
        public DateTime? JumpControlViewDate { get; set; }

        /// <summary>
        /// 年月単位のカレンダーで表示する年月
        /// </summary>
        public DateTime? ViewYearMonth { get; set; }

        /// <summary>
        /// カレンダーの日単位で表示する日
        /// </summary>
        public DateTime? ViewDate { get; set; }

        /// <summary>
        /// カレンダー上部のEventBarの表示状態
        /// </summary>
        public EventBarVisibility EventBarVisibility { get; set; }

        /// <summary>
        /// ソートタイプ
        /// </summary>
        public SortType SortType { get; set; }

        /// <summary>
        /// ソートオーダー
        /// </summary>
        public SortOrder SortOrder { get; set; }
    }
}
