// Stand-in for the host application: the base of an edit add-on's edit screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.Printing;
using Selnevel.VeinApp.Helper.Template;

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
        /// <remarks>The opened project is the edit screen's: the add-on's view shows it and saves it on close.</remarks>
        public uint CreateProposalProject(string proposalPath)
        {
            if (!OpenProject(new DirectoryInfo(proposalPath), null))
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnInstanceError);
            }
            var addOnMain = addOnMainAccessor as AddOnEditMainBase;
            if (addOnMain != null)
            {
                addOnMain.View = this;
            }
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// The sub-categories of the themes the host offers an add-on, by the add-on's namespace; a new project takes
        /// the first. The other add-ons' themes name none.
        /// </summary>
        internal static readonly Dictionary<string, string[]> SubCategories = new Dictionary<string, string[]>
        {
            { "Selnevel.VeinApp.FuncUnit.CalendarPrint.Main", new[] { "Cal_1M", "Cal_2M", "Cal_6M", "Cal_12M" } },
            { "Selnevel.VeinApp.FuncUnit.CardPrint.Main", new[] { ThemeUtility.SubCategoryGCFold2Type2 } },
        };

        /// <summary>
        /// Opens the project of the working folder (a new one the first time), unless a project is open, and
        /// returns the screen's content.
        /// </summary>
        internal object CreateContent()
        {
            var projectName = resourceSelector.GetString("NewProjectName") ?? GetType().Namespace;
            if (DataManager == null)
            {
                // Pictures that the host hands the add-on start a new project with them as its material pictures.
                var addOnMain = addOnMainAccessor as AddOnEditMainBase;
                var pictures = addOnMain == null ? null : addOnMain.MaterialPictures;
                var path = Path.Combine(Path.GetTempPath(), projectName);
                if (pictures != null && pictures.Count > 0 && Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                OpenProject(Directory.CreateDirectory(path), pictures);
            }
            return new EditScreen(this).Create();
        }

        /// <summary>
        /// Opens the project of the folder, making a new project there when it holds none, on its paper when the
        /// add-on takes it, else on the first paper the add-on takes; takes the pictures, if any, as its material pictures;
        /// then makes its page list and shows its page.
        /// </summary>
        private bool OpenProject(DirectoryInfo folder, IList<string> pictures)
        {
            if (CreateDataManager == null || !folder.Exists)
            {
                return false;
            }
            var firstPaper = VAPaperSizeResources.PaperNames.FirstOrDefault(name => CheckPaperSize == null || CheckPaperSize(name));
            var theme = ThemeUtility.GetTargetThemeInfo(folder.FullName);
            if (theme == null)
            {
                string[] subCategories;
                SubCategories.TryGetValue(GetType().Namespace, out subCategories);
                ProjectManager.CreateNewProject(folder, subCategories == null ? null : subCategories[0], firstPaper);
                theme = ThemeUtility.GetTargetThemeInfo(folder.FullName);
            }
            CreateDataManager();
            if (DataManager != null)
            {
                DataManager.SelectPaperSize = theme.PaperSize != null && (CheckPaperSize == null || CheckPaperSize(theme.PaperSize)) ? theme.PaperSize : firstPaper;
            }
            var manager = new ProjectManager(resourceSelector, addOnMainAccessor) { ProjectRootDirectory = folder };
            if (DataManager == null || !DataManager.Initialize(addOnMainAccessor, manager))
            {
                return false;
            }
            if (pictures != null && pictures.Count > 0)
            {
                DataManager.TakeMaterialPictures(pictures);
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
