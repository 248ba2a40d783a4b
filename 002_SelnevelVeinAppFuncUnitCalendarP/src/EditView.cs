/*
 * Builds the calendar-print edit view: it registers a factory that creates the calendar
 * DataManager, and hands work creation and preview-image creation to ProposalData together with
 * the add-on accessor kept from the constructor.
 */
using Selnevel.VeinApp.FuncUnit.CalendarPrint.CalendarPrintRes;
using Selnevel.VeinApp.FuncUnit.CalendarPrint.Main.Properties;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using System.Collections.Generic;

namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
    public class EditView : EditViewBase
    {
        /// <summary>
        /// AddOnのMainAccessor
        /// </summary>
        private IAddOnMainAccessor AddOnMainAccessor;

        public EditView(IAddOnMainAccessor addOnMainAccessor) : base(addOnMainAccessor, Properties.Resources.ResourceManager, CalendarPrintRes.Resources.ResourceManager)
        {
            // Each run of the factory assigns a new calendar DataManager to the base's DataManager
            // property.
            this.CreateDataManager = () =>
            {
                base.DataManager = new DataManager();
            };

            this.AddOnMainAccessor = addOnMainAccessor;
        }

        /// <summary>
        /// ワーク作成
        /// </summary>
        /// <param name="paramList">パラメータリスト</param>
        /// <returns>true or false</returns>
        public override bool CreateWork(IList<object> paramList)
        {
            // Both overrides pass the accessor saved in the constructor along with the caller's
            // parameter list.
            return ProposalData.CreateWork(paramList, this.AddOnMainAccessor);
        }

        /// <summary>
        /// プレビュー画像作成
        /// </summary>
        /// <param name="paramList">パラメータリスト</param>
        /// <returns>true or false</returns>
        public override bool CreatePreviewImage(IList<object> paramList)
        {
            return ProposalData.CreatePreviewImage(paramList, this.AddOnMainAccessor);
        }
    }
}
