/*
 * Edit-data manager that wires in this add-on's page manager and hides the undo launcher buttons.
 * Its constructor subscribes a material-view handler to GetAutoFlowImagePathList. Initialize
 * installs a page-manager factory before delegating to the base class.
 */
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;

namespace Selnevel.VeinApp.FuncUnit.CollagePrint.Main
{
    public class DataManager : DataManagerBase
    {
        public DataManager()
        {
            GetAutoFlowImagePathList += GetAutoFlowImagePathLIstFromMaterialView;
        }

        /// <summary>
        /// PageManagerを初期化
        /// </summary>
        /// <param name="addOnMainAccessor"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public override bool Initialize(IAddOnMainAccessor addOnMainAccessor
            , Selnevel.VeinApp.FuncUnit.CommonEdit.Project.ProjectManager manager)
        {
            // The factory stores the new PageManager in this.PageManager and returns its
            // Initialize result, passing this data manager as parent along with ProjectSavePath.
            this.CreatePageManager = () =>
            {
                this.PageManager = new PageManager();
                return this.PageManager.Initialize(this, this.ProjectSavePath);
            };

            // ※My Story固有の処理
            // My Storyは、「以前の」状態に戻すボタンを表示しない。
            this.DisableLauncherButtons = LauncherButtonKinds.UndoPageAll
                                          | LauncherButtonKinds.UndoAll
                                          | LauncherButtonKinds.UndoPage;
            var ret = base.Initialize(addOnMainAccessor, manager);

            return ret;
        }
    }
}
