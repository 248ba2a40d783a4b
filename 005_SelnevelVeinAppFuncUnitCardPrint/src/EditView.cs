/*
 * Card-editing view built on the shared edit view base. The constructor passes the accessor and
 * two resource managers to the base. It also installs a factory that supplies this module's
 * DataManager, and keeps the accessor so that each preview request can be forwarded with it to
 * ProposalData.
 */
using System.Collections.Generic;
using Selnevel.VeinApp.FuncUnit.CommonEdit;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// カード編集画面のビュー
    /// </summary>
    public class EditView : EditViewBase
    {
        private IAddOnMainAccessor AddOnMainAccessor = null;
        /// <summary>
        /// 一枚紙編集画面
        /// </summary>
        /// <param name="addOnMainAccessor"> エディタ画面コントロールにメインの機能を指示するのに使用する</param>
        public EditView(IAddOnMainAccessor addOnMainAccessor)
            // cビュベース
            : base(addOnMainAccessor,
                   Main.Properties.Resources.ResourceManager,
                   CardPrintRes.Resources.ResourceManager)
        {
            // The delegate is only stored here; it sets DataManager as a side effect instead of
            // returning the new instance.
            CreateDataManager = () =>
                        {
                            DataManager = new Main.DataManager();
                            return;
                        };
            
            // Kept in a field because CreatePreviewImage passes it on with every preview request.
            this.AddOnMainAccessor = addOnMainAccessor;
        }
        
        /// <summary>
        /// プレビュー画像更新する
        /// </summary>
        /// <param name="paramList"> プレビュー画像作成パラメータ</param>
        /// <returns name="bool"> true:正常終了  false:エラー</returns>
        public override bool CreatePreviewImage(IList<object> paramList)
        {
            /** プレビュー画像取得 **/
            return ProposalData.CreatePreviewImage(paramList, this.AddOnMainAccessor);
        }
    }
}
