// Stand-in for the host application: the data of an edit screen's project.
// State of WPF types is kept in object fields so that derived classes load under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.FreeParts;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.Printing;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class DataManagerBase
    {
        public DataManagerBase()
        {
            PreviewListAllPicturePath = new List<string>();
        }

        public PageManagerBase PageManager { get; set; }

        public Func<bool> CreatePageManager { get; set; }

        public Func<IList<string>> GetAutoFlowImagePathList { get; set; }

        public LauncherButtonKinds DisableLauncherButtons { get; set; }

        public string ProjectSavePath { get; set; }

        public IList<string> PreviewListAllPicturePath { get; set; }

        public Size PageSize { get; set; }

        protected IAddOnMainAccessor AddOnMainAccessor { get; private set; }

        public virtual bool Initialize(IAddOnMainAccessor addOnMainAccessor, ProjectManager manager)
        {
            AddOnMainAccessor = addOnMainAccessor;
            if (manager != null && manager.ProjectRootDirectory != null)
            {
                ProjectSavePath = manager.ProjectRootDirectory.FullName;
            }
            CategoryPath = Directory.CreateDirectory(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VeinApp", GetType().Namespace));
            var result = CreatePageManager == null || CreatePageManager();
            if (result)
            {
                ReadProjectData();
            }
            return result;
        }

        public IList<string> GetAutoFlowImagePathLIstFromMaterialView()
        {
            return PreviewListAllPicturePath;
        }

        public VAImage CreateThumbnailForPresentation(string vapPath, Size size)
        {
            return new VAImage { Width = size.Width, Height = size.Height };
        }

        public void Uninitialize()
        {
            PageManager = null;
        }

        private object createPrintData;

        private object getPositioningInfo;

        /// <summary>The folder of the add-on's category, where its workshop settings are kept.</summary>
        public DirectoryInfo CategoryPath { get; private set; }

        public Func<PrintContentInfo, PageManagerBase, PrintData> CreatePrintData
        {
            get { return (Func<PrintContentInfo, PageManagerBase, PrintData>)createPrintData; }
            set { createPrintData = value; }
        }

        public Func<PositioningInfo> GetPositioningInfo
        {
            get { return (Func<PositioningInfo>)getPositioningInfo; }
            set { getPositioningInfo = value; }
        }

        public bool PreviewContentOnly { get; set; }

        public string SelectPaperSize { get; set; }

        public PaperDirection SelectPaperDirection { get; set; }

        public int Resolution { get; set; }

        public PictureSlotManager PictureSlotManager { get; set; } = new PictureSlotManager();

        public TextBoxManager RectangleTextBoxManager { get; set; } = new TextBoxManager();

        public TextBoxManager ArcTextBoxManager { get; set; } = new TextBoxManager();

        public IList<string> PreviewListAllPictureFileName
        {
            get { return PreviewListAllPicturePath.Select(Path.GetFileName).ToList(); }
        }

        public IList<string> GetAutoFlowImagePathLIstFromPictureSlot()
        {
            return new List<string>();
        }

        public void SetSaveMaterialImageList(List<string> materialImage)
        {
        }

        /// <summary>
        /// Makes the print preview screen, with a document view of its own.
        /// </summary>
        public virtual PrintView CreatePrintView(IList<string> source, BottomView bottomViewControl)
        {
            CreateDocumentViewForChangeTheme();
            return new PrintView { Content = PageManager.DocumentView.PaperVisibleArea };
        }

        protected virtual void CreateDocumentViewForChangeTheme()
        {
            PageManager.DocumentView = new DocumentView();
        }

        public virtual void ShowDetailSettings()
        {
        }

        public virtual void CreateListBoxItemWorker()
        {
        }

        public virtual void Destroy()
        {
        }

        public virtual CommonEditResult SaveProjectData()
        {
            return CommonEditResult.Success;
        }

        protected virtual void ReadProjectData()
        {
        }

        public static CommonEditResult SaveProjectData(XmlSerializer serializer, string filePath, ProjectSaveData data)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                using (var stream = File.Create(filePath))
                {
                    serializer.Serialize(stream, data);
                }
                return CommonEditResult.Success;
            }
            catch (Exception)
            {
                return CommonEditResult.Failure;
            }
        }

        public ProjectSaveData ReadProjectData(XmlSerializer serializer, string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (ProjectSaveData)serializer.Deserialize(stream);
            }
        }
    }
}
