// Stand-in for the host application: the base of an edit add-on's edit screen.
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.Printing;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class EditViewBase
    {
        private readonly IAddOnMainAccessor addOnMainAccessor;
        private readonly ResourceSelector resourceSelector;

        public EditViewBase(IAddOnMainAccessor addOnMainAccessor, ResourceManager addOnResourceManager, ResourceManager resResourceManager)
        {
            this.addOnMainAccessor = addOnMainAccessor;
            this.resourceSelector = new ResourceSelector(addOnResourceManager, resResourceManager);
        }

        public Action CreateDataManager { get; set; }

        public DataManagerBase DataManager { get; set; }

        public virtual bool CreatePreviewImage(System.Collections.Generic.IList<object> paramList)
        {
            return false;
        }

        /// <summary>
        /// Opens the project stored in the proposal folder.
        /// </summary>
        public uint CreateProposalProject(string proposalPath)
        {
            return OpenProject(new DirectoryInfo(proposalPath))
                ? VAResultCode.Success(VAResultCode.Module.AddOn)
                : VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnInstanceError);
        }

        /// <summary>
        /// Opens a new project in a working folder and returns the screen's content.
        /// </summary>
        internal object CreateContent()
        {
            var projectName = resourceSelector.GetString("NewProjectName") ?? GetType().Namespace;
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), projectName));
            OpenProject(folder);
            return new EditScreen(this).Create();
        }

        private bool OpenProject(DirectoryInfo folder)
        {
            if (CreateDataManager == null || !folder.Exists)
            {
                return false;
            }
            CreateDataManager();
            if (DataManager != null && CheckPaperSize != null)
            {
                // The host offers the paper sizes the add-on takes and starts on the first of them.
                DataManager.SelectPaperSize = VAPaperSizeResources.PaperNames.FirstOrDefault(name => CheckPaperSize(name));
            }
            var manager = new ProjectManager(resourceSelector, addOnMainAccessor) { ProjectRootDirectory = folder };
            if (DataManager == null || !DataManager.Initialize(addOnMainAccessor, manager))
            {
                return false;
            }
            DataManager.CreateListBoxItemWorker();
            return true;
        }

        public virtual bool CreateWork(System.Collections.Generic.IList<object> paramList)
        {
            return false;
        }

        public CheckPaperSizeDelegate CheckPaperSize { get; set; }
    }
}
