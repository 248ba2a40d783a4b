/*
 * Data model for an event category, read from and written to XML through the XmlSerializer
 * attributes on its properties. Categories nest: each carries a collection of sub-categories of
 * the same type. The color is stored as a comma-separated string and turned into a WPF Color by
 * TryParseColor whenever ColorRgb is read.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    /// <summary>
    /// カテゴリー用データモデル
    /// </summary>
    public class Category
    {
        #region 定数
        /// <summary>
        /// 不明なカテゴリーを示す Id
        /// </summary>
        public const int UnknownCategoryId = -1;
        #endregion 定数

        #region フィールド
        /// <summary>
        /// Created with the instance and exposed only through the get-only SubCategories property.
        /// XmlSerializer fills such a collection by adding items to the existing instance, so the
        /// field must not be null.
        /// </summary>
        internal Collection<Category> _subCategories = new Collection<Category>();
        #endregion フィールド


        #region プロパティ
        /// <summary>
        /// カテゴリー Id を取得する
        /// </summary>
        [XmlAttribute("id")]
        public int Id { get; set; }

        /// <summary>
        /// カテゴリー名を取得する
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// カテゴリーの色を取得する
        /// </summary>
        [XmlAttribute("color")]
        public string Color { get; set; }

        /// <summary>
        /// ビュー用の色情報を取得する
        /// </summary>
        public System.Windows.Media.Color ColorRgb
        {
            get
            {
                System.Windows.Media.Color color;
                // A string that does not parse gives transparent black (all four channels 0), so
                // such a category draws nothing visible.
                if (TryParseColor(Color, out color) == false)
                {
                    return System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
                }
                return color;
            }
        }

        /// <summary>
        /// カテゴリーの色情報が登録されているかどうかを取得する
        /// </summary>
        public bool NoColor
        {
            get
            {
                System.Windows.Media.Color color;
                return TryParseColor(Color, out color);
            }
        }

        /// <summary>
        /// 大カテゴリーの初期イベント名を取得する
        /// </summary>
        [XmlAttribute("defaultName")]
        public string DefaultEventName { get; set; }

        /// <summary>
        /// 大カテゴリーの初期イベント名が設定されているかどうかを取得する
        /// </summary>
        [XmlIgnore]
        public bool HasDefaultEventName
        {
            get
            {
                // An empty string counts the same as a missing name.
                return string.IsNullOrEmpty(DefaultEventName) == false;
            }
        }

        /// <summary>
        /// 大カテゴリーに対して、初期化時使用するイベント種別かどうかを示す値。
        /// </summary>
        [XmlAttribute("default")]
        public bool IsDefault { get; set; }

        /// <summary>
        /// 小カテゴリー一覧を取得する
        /// </summary>
        [XmlArrayItem("Category")]
        public Collection<Category> SubCategories
        {
            get
            {
                return _subCategories;
            }
        }
        #endregion プロパティ


        #region ローカルヘルパーメソッド
        /// <summary>
        /// 文字列データから RGB 情報を取り出します。
        /// </summary>
        /// <param name="str">文字列データ</param>
        /// <param name="color">実際に取得した色データ</param>
        /// <returns>成功した場合は true を、失敗した場合は false を返します。</returns>
        private static bool TryParseColor(string str, out System.Windows.Media.Color color)
        {
            // The format is "R,G,B" or "R,G,B,A" with decimal byte values. "255,128,0" yields an
            // opaque color with alpha 255, and "255,128,0,64" sets alpha to 64; parts after the
            // fourth are ignored.
            string[] cn = (str ?? string.Empty).Split(',');
            if (cn.Length >= 3)
            {
                bool result = true;
                byte r = 0;
                result = Byte.TryParse(cn[0], out r);
                byte g = 0;
                result &= Byte.TryParse(cn[1], out g);
                byte b = 0;
                result &= Byte.TryParse(cn[2], out b);
                // Alpha defaults to fully opaque when only three parts are given.
                byte a = 0xff;
                if (cn.Length > 3)
                {
                    result &= Byte.TryParse(cn[3], out a);
                }
                color = System.Windows.Media.Color.FromArgb(a, r, g, b);
                return result;
            }
            // Fewer than three parts, such as "255,128", return false with transparent black.
            color = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
            return false;
        }
        #endregion ローカルヘルパーメソッド
    }
}
