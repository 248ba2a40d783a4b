/*
 * Work manager that adds time information to a page's layout XML, using the PageManager it
 * receives at construction. When any input is missing, it returns the incoming layout XML
 * unchanged: no page manager, no managed data, no time info, or a null merge result.
 */
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CollagePrint.Main
{
    /// <summary>
    /// My Story作業状態を管理するクラスです。
    /// </summary>
    public class CollageWorkManager : WorkManager
    {
        public CollageWorkManager(PageManager pageManager)
        {
            this.PageManager = pageManager;
        }
        private PageManager PageManager { get; set; }

        /// <summary>
        /// Hook function for LayoutInfo
        /// </summary>
        protected override string OnLayoutInfoHack(string baseLayoutInfoXml, int pageIndex)
        {
            if (this.PageManager == null || this.PageManager.ManagedData == null)
            {
                return baseLayoutInfoXml;
            }
            if (this.PageManager.CurrentPage != null)
            {
                // The current page's position in the managed data overrides the pageIndex
                // argument; a negative index keeps the argument.
                var index = this.PageManager.ManagedData.GetPageDetailDataIndex(this.PageManager.CurrentPage.PageId);
                if (index >= 0)
                    pageIndex = index;
            }
            var timeInfoXml = this.PageManager.GetTimeInfo(pageIndex);

            if (timeInfoXml == null)
            {
                return baseLayoutInfoXml;
            }
            var layoutInfoXml = XmlHelper.AddTimeInfoToLayoutInfo(baseLayoutInfoXml, this.PageManager.DefaultLayoutPath, timeInfoXml);

            if (layoutInfoXml == null)
            {
                return baseLayoutInfoXml;
            }
            return layoutInfoXml;
        }
    }
}
