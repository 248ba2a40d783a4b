/*
 * Adds time information to a page's layout XML using the page manager it was given, and returns
 * the layout unchanged whenever that cannot be done.
 */
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.Helper.Template;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// カードプリント用の作成クラス
    /// </summary>
    public class CardWorkManager : WorkManager
    {
        /// <summary>
        /// ページ管理クラス
        /// </summary>
        private PageManager PageManager { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pageManager">ページ管理クラス</param>
        public CardWorkManager(PageManager pageManager)
            : base()
        {
            PageManager = pageManager;
        }

        /// <summary>
        /// レイアウト情報の修正を行います。
        /// </summary>
        /// <param name="baseLayoutInfoXml">ベースレイアウト情報</param>
        /// <param name="pageIndex">ページ</param>
        /// <returns>修正後のレイアウト情報</returns>
        protected override string OnLayoutInfoHack(string baseLayoutInfoXml, int pageIndex)
        {
            // Without a page manager or its managed data there is nothing to look up, so the base
            // layout is returned as is.
            if (PageManager == null
                || PageManager.ManagedData == null)
            {
                return baseLayoutInfoXml;
            }
            int tempPageIndex;
            // The current page's position in the detail data overrides the pageIndex argument when
            // found; for example, a call for index 0 while the current page sits at index 2 uses
            // index 2, and a lookup result below 0 keeps the argument.
            if (PageManager.CurrentPage != null)
            {
                tempPageIndex = PageManager.ManagedData.GetPageDetailDataIndex(PageManager.CurrentPage.PageId);
                if (tempPageIndex >= 0)
                {
                    pageIndex = tempPageIndex;
                }
            }
            TimeInfo time = PageManager.GetTimeInfo(pageIndex);
            if (time == null)
            {
                return baseLayoutInfoXml;
            }
            string timeLayotInfoXml = XmlHelper.AddTimeInfoToLayoutInfo(baseLayoutInfoXml, PageManager.DefaultLayoutPath, time);
            // A null result from the merge also falls back to the base layout.
            if (timeLayotInfoXml == null)
            {
                return baseLayoutInfoXml;
            }
            return timeLayotInfoXml;
        }
    }
}
