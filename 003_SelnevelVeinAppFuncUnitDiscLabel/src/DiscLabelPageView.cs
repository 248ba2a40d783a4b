/*
 * Shows one disc label page as a ring. The page's Clip keeps only the area between an outer and an
 * inner circle, and a silver CarpetPanel canvas of the same size gets a ring clip of its own for
 * preview and print. The diameters are held in micrometres. They start from per-paper defaults in
 * Initialize and are replaced from PageData in RestorationSetting. Each accepted change, and each
 * size change of the page, recomputes both clips through SetClip. CreateClipGeometry builds the
 * ring from sizes already converted to pixels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;

namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
    /// <summary>
    /// 1枚のページを表す基になるビューコントロール
    /// </summary>
    /// <remarks></remarks>
    /// <acceptable_values></acceptable_values>
    public class DiscLabelPageView : PageView
    {
        #region プロパティ
        /// <summary>
        /// カーペットを印刷したキャンバスを取得します。
        /// </summary>
        public Canvas CarpetPanel { get; private set; }

        /// <summary>外周サイズ</summary>
        private double _OutsideSize;

        /// <summary>外周サイズ（単位μm）</summary>
        public double OutsideSize
        {
            get
            {
                return this._OutsideSize;
            }
            set
            {
                // Zero, negative and NaN values are all rejected, since 0 < NaN is false; the clip
                // is only rebuilt when a value is accepted.
                if (0 < value)  // 0以下の場合は設定しない
                {
                    this._OutsideSize = value;
                    this.SetClip();
                }
            }
        }

        /// <summary>内周サイズ</summary>
        private double _InsideSize;

        /// <summary>内周サイズ（単位μm）</summary>
        public double InsideSize
        {
            get
            {
                return this._InsideSize;
            }
            set
            {
                if (0 < value)  // 0以下の場合は設定しない
                {
                    this._InsideSize = value;
                    this.SetClip();
                }
            }
        }
        #endregion

        #region DefaultOutsideSize
        /// <summary>
        /// DefaultOutsideSizeのゲッタ
        /// </summary>
        /// <acceptable_values>物理サイズ</acceptable_values>
        /// <value>物理サイズ</value>
        public double DefaultOutsideSize
        {
            get
            {
                // Unknown paper names give NaN, which CreateClipGeometry turns into a null clip,
                // so such a page is shown uncut.
                double defaultSize = double.NaN;
                if ("Disc12cm".Equals(this.Manager.DataManager.SelectPaperSize))
                {
                    defaultSize = 116000; // 116mm
                }
                else if ("Disc12cmSmall".Equals(this.Manager.DataManager.SelectPaperSize))
                {
                    defaultSize = 116000; // 116mm
                }
                else if ("Disc8cm".Equals(this.Manager.DataManager.SelectPaperSize))
                {
                    defaultSize = 76000; // 76mm
                }
                else if ("Disc8cmSmall".Equals(this.Manager.DataManager.SelectPaperSize))
                {
                    defaultSize = 76000; // 76mm
                }

                return defaultSize;
            }
        }
        #endregion
        #region DefaultInsideSize
        /// <summary>
        /// DefaultInsideSizeのゲッタ
        /// </summary>
        /// <acceptable_values>物理サイズ</acceptable_values>
        /// <value>物理サイズ</value>
        public double DefaultInsideSize
        {
            get
            {
                // Inner defaults are 43000 for Disc12cm and Disc8cm and 23000 for the Small
                // variants; any other name gives NaN.
                double defaultSize = double.NaN;
                if ("Disc12cm".Equals(this.Manager.DataManager.SelectPaperSize))
                {
                    defaultSize = 43000; // 43mm
                }
                else if ("Disc12cmSmall".Equals(this.Manager.DataManager.SelectPaperSize))
                {
                    defaultSize = 23000; // 23mm
                }
                else if ("Disc8cm".Equals(this.Manager.DataManager.SelectPaperSize))
                {
                    defaultSize = 43000; // 43mm
                }
                else if ("Disc8cmSmall".Equals(this.Manager.DataManager.SelectPaperSize))
                {
                    defaultSize = 23000; // 23mm
                }

                return defaultSize;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="parent">ページマネージャクラス</param>
        /// <param name="pageId">ページID</param>
        /// <param name="pageSize">表示ページサイズ</param>
        /// <param name="backgroundSettings">ページ背景設定情報</param>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override void Initialize(PageManagerBase parent, string pageId, Size pageSize, BackgroundSettingData backgroundSettings)
        {
            base.Initialize(parent, pageId, pageSize, backgroundSettings);

            // The backing fields are set directly, bypassing the setters, so no clip is computed
            // before CarpetPanel exists; NaN defaults also get in here unfiltered.
            this._OutsideSize = this.DefaultOutsideSize;
            this._InsideSize = this.DefaultInsideSize;

            this.CarpetPanel = new Canvas();

            this.CarpetPanel.Background = Brushes.Silver;

            // Recomputing on SizeChanged keeps both clips matched to the page's current Width and
            // Height.
            this.SizeChanged += new SizeChangedEventHandler(DiscLabelPageView_SizeChanged);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void Uninitialize()
        {
            // The carpet is emptied before it is released, which detaches a page view that
            // MakePrintPreview put into it.
            this.CarpetPanel.Children.Clear();
            this.CarpetPanel.UpdateLayout();
            this.CarpetPanel = null;

            base.Uninitialize();
        }

        /// <summary>
        /// 用紙設定を反映する。
        /// </summary>
        /// <param name="use">設定情報</param>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override void RestorationSetting(PageUse use)
        {
            base.RestorationSetting(use);

            PageData pd = this.Manager.ManagedData as PageData;
            if (null == pd)
            {
                return;
            }

            // Going through the setters means values of 0 or below from PageData leave the earlier
            // sizes in place, and each accepted value rebuilds the clip.
            this.OutsideSize = pd.OutsideSize;
            this.InsideSize = pd.InsideSize;
        }
        #endregion

        #region その他
        /// <summary>
        /// 外周と内周から切り取り領域を作成します。
        /// </summary>
        /// <param name="outsideSize">外周サイズ</param>
        /// <param name="insideSize">内周サイズ</param>
        /// <param name="discSize">指定したサイズ</param>
        /// <returns>生成したGeometryGroup</returns>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        internal static GeometryGroup CreateClipGeometry(
            double outsideSize,
            double insideSize,
            double discSize)
        {
            // Returns null for a NaN or non-positive diameter, which removes any clip where the
            // result is assigned.
            if (double.IsNaN(outsideSize) || 0 >= outsideSize
            ||  double.IsNaN(insideSize) || 0 >= insideSize)
            {
                return null;
            }

            // Both circles share the centre of a square with side discSize. For outsideSize 400,
            // insideSize 100 and discSize 500, the centre is (250, 250) with radii 200 and 50, and
            // EvenOdd fills only the ring between them, leaving the hole uncovered.
            Point center = new Point(discSize / 2, discSize / 2);

            // 外周、内周から切り取り領域を作成
            GeometryGroup clip = new GeometryGroup()
            {
                Children = 
                {
                    new EllipseGeometry(center, outsideSize / 2, outsideSize / 2),
                    new EllipseGeometry(center, insideSize / 2, insideSize / 2),
                },
                FillRule = FillRule.EvenOdd
            };

            return clip;
        }

        /// <summary>
        /// 枠に合わせて切り取る
        /// </summary>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        internal void SetClip()
        {
            // Does nothing until CarpetPanel, the manager and its paper size all exist, which also
            // covers calls from the setters during setup.
            if (OutsideSize <= 0 || InsideSize <= 0 || null == this.CarpetPanel || null == this.Manager || null == this.Manager.PaperSize)
            {
                return;
            }

            // 外周と内周の指定サイズを、ピクセルに変換する
            double outsideSize = UnitConverter.ToPX(this.OutsideSize);
            double insideSize = UnitConverter.ToPX(this.InsideSize);
            // 15000 is converted the same way as the diameters and is used as the inner diameter
            // of the carpet's ring.
            double printAreaSize = UnitConverter.ToPX(15000);

            // 内周外周を切り取る
            this.Clip = CreateClipGeometry(outsideSize, insideSize, this.Manager.PaperSize.Width.PX);

            // Width, Height を設定する
            this.CarpetPanel.Width = this.Width;
            // The carpet copies the page's size before its ring is built; the ring's outer
            // diameter is the page width itself, already in pixels, so it is passed without
            // conversion.
            this.CarpetPanel.Height = this.Height;

            // 印刷領域分だけを表示する
            this.CarpetPanel.Clip = CreateClipGeometry(this.Width, printAreaSize, this.Manager.PaperSize.Width.PX);
        }

        /// <summary>
        /// DiscLabelPageView サイズ変更の発生
        /// </summary>
        /// <param name="sender">イベントの発行先</param>
        /// <param name="e">SizeChangedのイベント引数</param>
        private void DiscLabelPageView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetClip();
        }
        #endregion
    }
}
