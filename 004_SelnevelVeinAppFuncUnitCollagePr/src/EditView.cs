/*
 * Edit view that supplies its own DataManager through the CreateDataManager factory. It delegates
 * preview-image creation to ProposalData, passing along the accessor it keeps from construction.
 */
using Selnevel.VeinApp.FuncUnit.CollagePrint.CollagePrintRes;
using Selnevel.VeinApp.FuncUnit.CommonEdit;

namespace Selnevel.VeinApp.FuncUnit.CollagePrint.Main
{
    /// <summary>
    /// My Story編集画面 : EditView of MyStory AddOn
    /// </summary>
    public class EditView : EditViewBase
    {
        private IAddOnMainAccessor AddOnMainAccessor;

        // construct function.
        public EditView(IAddOnMainAccessor addOnMainAccessor)
            : base(addOnMainAccessor,
            Selnevel.VeinApp.FuncUnit.CollagePrint.Main.Properties.Resources.ResourceManager,
            CollagePrintRes.Resources.ResourceManager)
        {
            this.CreateDataManager = () =>
            {
                this.DataManager = new DataManager();
            };

            // Kept because CreatePreviewImage needs the accessor to build the ProjectManager that
            // loads the project.
            this.AddOnMainAccessor = addOnMainAccessor;
        }

        public override bool CreatePreviewImage(System.Collections.Generic.IList<object> paramList)
        {
            return ProposalData.CreatePreviewImage(paramList, this.AddOnMainAccessor);
        }
    }
}
