using System.Xml.Serialization;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Configurations
{
    /// <summary>
    /// イベントスライダサムネイル設定クラスです。
    /// </summary>
    public class EventSettings
    {
        /// <summary>
        /// スライダーの最小位置
        /// </summary>
        [XmlIgnore]
        public int MinSliderPosition { get; set; }

        /// <summary>
        /// スライダーの最大位置
        /// </summary>
        [XmlIgnore]
        public int MaxSliderPosition { get; set; }

        /// <summary>
        /// サムネイル画像最大サイズ
        /// </summary>
        [XmlIgnore]
        public int ThumbnailsImageSize { get; set; }

        /// <summary>
        /// シャトルリングの調整値 (サムネイル表示数の増減に使用、大きいほど1クリックあたりの調整幅が大きくなる)
        /// </summary>
        [XmlIgnore]
        public double SliderReduction { get; set; }

        /// <summary>
        /// スライダーの増分
        /// </summary>
        [XmlIgnore]
        public double SliderIncrement { get; set; }

        /// <summary>
        /// イベントの文字数上限
        /// </summary>
        [XmlIgnore]
        public int MaxEventNumberOfCharacters { get; set; }

        /// <summary>
        /// スライダのポジション
        /// </summary>
        public double? SliderPosition { get; set; }

        /// <summary>
        /// ソートタイプ初期値
        /// </summary>
        public SortType SortType { get; set; }

        /// <summary>
        /// ソート順
        /// </summary>
        public SortOrder SortOrder { get; set; }
    }
}
