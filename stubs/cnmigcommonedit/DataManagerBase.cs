// Stand-in for the host application: the data of an edit screen's project.
// State of WPF types is kept in object fields so that derived classes load under Mono.
using System;
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;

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
            return CreatePageManager == null || CreatePageManager();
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
    }
}
