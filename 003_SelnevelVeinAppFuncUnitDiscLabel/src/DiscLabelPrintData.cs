/*
 * Builds the disc label's print preview and print page. MakePrintPreview takes the page element
 * the base creates and, when it is a DiscLabelPageView, puts it into its silver CarpetPanel,
 * reclips it and hands back the carpet. MakePage calls MakePrintPreview, makes the carpet
 * transparent, applies any image correction to the page view, and nests the result in an
 * imageable-area canvas inside a full paper-area canvas. Both methods turn OutOfMemoryException
 * into an out-of-memory result code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.Helper.Printing;

namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
    /// <summary>
    /// ディスクレーベル編集 印刷時のデータを格納するクラス
    /// </summary>
    /// <remarks></remarks>
    /// <acceptable_values></acceptable_values>
    public class DiscLabelPrintData : PrintData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="contentInfo">印刷コンテンツ情報</param>
        /// <param name="pageManager">ページマネージャ</param>
        public DiscLabelPrintData(PrintContentInfo contentInfo, PageManagerBase pageManager)
            : base(contentInfo, pageManager)
        {
        }

        /// <summary>
        /// 印刷用プレビューを作成
        /// </summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="longSideSize">長辺のサイズ（０ならばデフォルトで表示）</param>
        /// <param name="printPreview">プレビューコンテナ</param>
        /// <returns>VAResultCode結果</returns>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override uint MakePrintPreview(int pageNumber, int longSideSize, out FrameworkElement printPreview)
        {
            printPreview = null;

            // Starts as success, but the base result replaces it, so a failing base code is still
            // returned, with printPreview left null.
            uint result = VAResultCode.Success((VAResultCode.Module)PUCommonResult.ModuleCode, (VAResultCode.Result)SubErrorCode.Success);
            FrameworkElement element = null;

            try
            {
                result = base.MakePrintPreview(pageNumber, longSideSize, out element);

                DiscLabelPageView pageView = element as DiscLabelPageView;
                if (null != pageView)
                {
                    // Clearing first leaves the page view as the carpet's only child, which
                    // MakePage depends on when it takes Children[0].
                    if (pageView.CarpetPanel.Children.Count > 0)
                    {
                        pageView.CarpetPanel.Children.Clear();
                    }

                    pageView.CarpetPanel.Children.Add(pageView);
                    // SetClip runs again once the page is inside the carpet, so both rings match
                    // the page's current size.
                    pageView.SetClip();
                    // When the element is not a DiscLabelPageView, printPreview stays null even
                    // though the base result is returned.
                    printPreview = pageView.CarpetPanel;
                }
            }
            catch (OutOfMemoryException)
            {
                result = VAResultCode.Error((VAResultCode.Module)PUCommonResult.ModuleCode, (VAResultCode.Result)SubErrorCode.OutOfMemory);
            }
            finally
            {
                element = null;
            }

            return result;
        }

        /// <summary>
        /// 印刷ページを作成し、印刷可能領域の中央に位置調整する。
        /// </summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="printPage">プレビューコンテナ</param>
        /// <returns>VAResultCode結果</returns>
        /// <remarks></remarks>
        /// <acceptable_values></acceptable_values>
        public override uint MakePage(int pageNumber, out FrameworkElement printPage)
        {
            printPage = null;

            uint result = VAResultCode.Success((VAResultCode.Module)PUCommonResult.ModuleCode, (VAResultCode.Result)SubErrorCode.Success);
            FrameworkElement element = null;

            try
            {
                if (null != this.PageManager)
                {
                    if (null != this.PageManager.DataManager)
                    {
                        // The printer's resolution is passed to the data manager before the
                        // preview is built.
                        this.PageManager.DataManager.Resolution = this.PrintInfo.PaperInfo.Resolution;
                    }
                }

                // Passing 0 for the long side asks for the default size; a failing result is
                // returned at once, with printPage still null.
                result = this.MakePrintPreview(pageNumber, 0, out element);
                if (!VAResultCode.IsSuccess(result))
                {
                    return result;
                }

                // 背景の透過処理を行う。
                if (element is Canvas)
                {
                    (element as Canvas).Background = Brushes.Transparent;
                    // The silver carpet background has just been made transparent for printing.
                    // Image correction runs only when PrintInfo carries one, and it is applied to
                    // the page view that MakePrintPreview placed at Children[0].
                    if (this.PrintInfo.ImageCorrection != null)
                    {
                        DiscLabelPageView view = (element as Canvas).Children[0] as DiscLabelPageView;
                        if (null != view)
                        {
                            this.PageManager.ExecImageFixUIOff(view, this.PrintInfo.ImageCorrection);
                        }
                    }
                }

                Canvas anotherElement = new Canvas();

                // The inner canvas takes the printer's imageable area size, converted to pixels.
                anotherElement.Width = UnitConverter.ToPX(this.PrintInfo.PaperInfo.ImageableArea.Width);
                anotherElement.Height = UnitConverter.ToPX(this.PrintInfo.PaperInfo.ImageableArea.Height);

                anotherElement.Children.Add(element);

                // The element is centred only when the imageable area is wider than it; for an
                // area of 600 by 800 and an element of 500 by 500 it lands at (50, 150). Otherwise
                // it stays at the top-left corner, since the height is not checked on its own.
                if (anotherElement.Width > element.Width)
                {
                    Point positionInImageableArea = new Point(
                        (anotherElement.Width - element.Width) / 2,
                        (anotherElement.Height - element.Height) / 2);

                    Canvas.SetLeft(element, positionInImageableArea.X);
                    Canvas.SetTop(element, positionInImageableArea.Y);
                }

                Canvas ret = new Canvas();
                ret.Width = UnitConverter.ToPX(this.PrintInfo.PaperInfo.PaperArea.Width);
                ret.Height = UnitConverter.ToPX(this.PrintInfo.PaperInfo.PaperArea.Height);

                ret.Children.Add(anotherElement);

                // The imageable-area canvas is offset by the imageable area's X and Y inside the
                // paper-size canvas, placing the label at that spot on the sheet.
                Canvas.SetLeft(anotherElement, UnitConverter.ToPX(this.PrintInfo.PaperInfo.ImageableArea.X));
                Canvas.SetTop(anotherElement, UnitConverter.ToPX(this.PrintInfo.PaperInfo.ImageableArea.Y));

                printPage = ret;

                anotherElement = null;
                ret = null;
            }
            catch (OutOfMemoryException)
            {
                result = VAResultCode.Error((VAResultCode.Module)PUCommonResult.ModuleCode, (VAResultCode.Result)SubErrorCode.OutOfMemory);
            }
            finally
            {
                element = null;
            }

            return result;
        }
    }
}
