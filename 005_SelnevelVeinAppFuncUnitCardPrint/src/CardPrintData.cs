/*
 * Builds print output for themes whose subcategory is the two-fold card type, placing both faces
 * of a card in one element; every other theme falls back to the base PrintData behaviour.
 * MakePrintPreview pairs the detail entry at pageNumber - 1 with the one after it, asks the page
 * manager for a CardPageView showing both, and records it as the current page view. MakePage
 * forces high quality and the paper's resolution, reuses MakePrintPreview, and then positions the
 * result on canvases sized to the paper. Out-of-memory failures in either path come back as an
 * error code rather than an exception.
 */
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.Helper.Printing;
using Selnevel.VeinApp.Helper.Template;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// 印刷物の作成を行うクラス
    /// </summary>
    public class CardPrintData : PrintData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="contentInfo">枠情報</param>
        /// <param name="pageManager">ページ管理クラス</param>
        public CardPrintData(PrintContentInfo contentInfo, PageManagerBase pageManager) : base(contentInfo, pageManager)
        {
        }

        /// <summary>
        /// ページ単位の印刷物作成を行います。
        /// </summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="longSideSize">長辺の値</param>
        /// <param name="printPreview">印刷物</param>
        /// <returns>処理結果</returns>
        public override uint MakePrintPreview(int pageNumber, int longSideSize, out FrameworkElement printPreview)
        {
            printPreview = null;
            uint ret = VAResultCode.Success(VAResultCode.Module.FlowManager);
            try
            {
                if (PageManager.DataManager.ThemeInfo.SubCategory == ThemeUtility.SubCategoryGCFold2Type2)
                {
                    if (_isInitialized == false)
                    {
                        return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.InvalidConditon);
                    }
                    // DestroyPage is called before the arguments are checked, so it runs even when
                    // the call then fails on pageNumber.
                    DestroyPage();
                    // Valid page numbers run from 1 to Count - 1 because each preview takes two
                    // entries: with four detail entries, pageNumber 3 uses indices 2 and 3, while
                    // pageNumber 4 would need index 4 and is rejected.
                    if (pageNumber >= PageManager.ManagedData.DetailData.Count 
                        || pageNumber <= 0)
                    {
                        // ページ数が0以下
                        // またはページ数がページ管理クラスのデータの数以上
                        return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.InvalidArgument);
                    }
                    int maxPageCount = PageManager.ManagedData.DetailData.Count;
                    if (maxPageCount < 2)
                    {
                        // 2ページ表示だが、ページ数がその時点で2ページない
                        return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.InvalidArgument);
                    }
                    // pageNumber is one-based, so it is turned into the zero-based index of the
                    // front face; the back face is the next entry.
                    int pageCount = pageNumber - 1;
                    PageView view = PageManager.CreatePage(IsQualityHigh, longSideSize, new string[] 
                    { PageManager.ManagedData.DetailData[pageCount].PageId, 
                        PageManager.ManagedData.DetailData[pageCount + 1].PageId });
                    CardPageView cardPage = view as CardPageView;
                    if (cardPage == null)
                    {
                        return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.InvalidArgument);
                    }
                    try
                    {
                        // Faces are added only when missing: an empty view gets the front and then
                        // the back, a view with one child gets the back, and a view that already
                        // has two is left as it is.
                        if (cardPage.Children.Count <= 0)
                        {
                            cardPage.Children.Add(cardPage.FirstPage);
                        }
                        if (cardPage.Children.Count == 1)
                        {
                            cardPage.Children.Add(cardPage.SecondPage);
                        }
                        printPreview = cardPage;
                    }
                    finally
                    {
                        // The created view becomes the current page view even if adding the faces
                        // throws.
                        CurrentPageView = cardPage;
                    }
                }
                else
                {
                    ret = base.MakePrintPreview(pageNumber, longSideSize, out printPreview);
                }
            }
            catch (System.OutOfMemoryException)
            {
                ret = VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.OutOfMemoryError);
            }
            return ret;
        }

        /// <summary>
        /// ページ単位の印刷物作成を行います。
        /// </summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="printPage">印刷物</param>
        /// <returns>処理結果</returns>
        public override uint MakePage(int pageNumber, out FrameworkElement printPage)
        {
            uint ret = VAResultCode.Success(VAResultCode.Module.FlowManager);
            printPage = null;
            FrameworkElement previewElement = null;
            try
            {
                if (PageManager.DataManager.ThemeInfo.SubCategory == ThemeUtility.SubCategoryGCFold2Type2)
                {
                    // High quality and the paper resolution are set before the preview call so
                    // they are in place when MakePrintPreview creates the page; longSideSize is
                    // passed as 0 here.
                    IsQualityHigh = true;
                    if (PageManager != null && PageManager.DataManager != null)
                    {
                        PageManager.DataManager.Resolution = PrintInfo.PaperInfo.Resolution;
                    }
                    ret = MakePrintPreview(pageNumber, 0, out previewElement);
                    if (!VAResultCode.IsSuccess(ret))
                    {
                        return ret;
                    }
                    CardPageView page = previewElement as CardPageView;
                    if (page == null || PrintInfo == null)
                    {
                        return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.InvalidArgument);
                    }

                    // オフにする際は画像補正設定のみ上書きして
                    if (PrintInfo.ImageCorrection != null)
                    {
                        // Image correction is applied to the card view only when the print
                        // settings carry one.
                        PageManager.ExecImageFixUIOff(page, PrintInfo.ImageCorrection);
                    }
                    // The card goes on an inner canvas the size of the printable area, which sits
                    // inside an outer canvas the size of the whole sheet at the printable area's X
                    // and Y offset; for example, an imageable area starting at X = 5 puts the
                    // inner canvas ToPX(5) from the sheet's left edge.
                    Canvas innerPaperCanvas = new Canvas();
                    innerPaperCanvas.Width = UnitConverter.ToPX(PrintInfo.PaperInfo.ImageableArea.Width);
                    innerPaperCanvas.Height = UnitConverter.ToPX(PrintInfo.PaperInfo.ImageableArea.Height);
                    innerPaperCanvas.Children.Add(page);
                    Canvas outerPaperCanvas = new Canvas();
                    outerPaperCanvas.Width = UnitConverter.ToPX(PrintInfo.PaperInfo.PaperArea.Width);
                    outerPaperCanvas.Height = UnitConverter.ToPX(PrintInfo.PaperInfo.PaperArea.Height);
                    outerPaperCanvas.Children.Add(innerPaperCanvas);
                    Canvas.SetLeft(innerPaperCanvas, UnitConverter.ToPX(PrintInfo.PaperInfo.ImageableArea.X));
                    Canvas.SetTop(innerPaperCanvas, UnitConverter.ToPX(PrintInfo.PaperInfo.ImageableArea.Y));
                    printPage = outerPaperCanvas;
                }
                else
                {
                    ret = base.MakePage(pageNumber, out printPage);
                }
            }
            catch (System.OutOfMemoryException)
            {
                ret = VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.OutOfMemoryError);
            }
            return ret;
        }
    }
}
