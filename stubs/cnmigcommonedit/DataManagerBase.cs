// Stand-in for the host application: the data of an edit screen's project.
// State of WPF types is kept in object fields so that derived classes load under Mono.
using System;
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Commands;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.Helper.Template;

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

        public virtual void Uninitialize()
        {
            PageManager = null;
        }

        private readonly Stack<UndoCommand> undoCommands = new Stack<UndoCommand>();

        private readonly Stack<RedoCommand> redoCommands = new Stack<RedoCommand>();

        private int stackNumber;

        public LauncherButtonKinds HideLauncherButtons { get; set; }

        /// <summary>
        /// The theme the project was made from (see ThemeUtility).
        /// </summary>
        public ThemeInfo ThemeInfo
        {
            get { return ThemeUtility.GetTargetThemeInfo(ProjectSavePath) ?? new ThemeInfo(); }
        }

        /// <summary>
        /// The folder of the theme category, holding its workshop settings: here the project's folder.
        /// </summary>
        public DirectoryInfo CategoryPath
        {
            get { return new DirectoryInfo(ProjectSavePath); }
        }

        public Action CreatePageEvent { get; set; }

        public bool IsThemeChange { get; set; }

        public bool IsExecUndo { get; set; }

        public bool IsExecRedo { get; set; }

        public bool IsExecPdc { get; set; }

        public int GetUndoNumber
        {
            get { return ++stackNumber; }
        }

        public int GetRedoNumber
        {
            get { return ++stackNumber; }
        }

        /// <summary>
        /// Puts the command on the undo stack; a new edit (not a redo) empties the redo stack.
        /// </summary>
        public void StackUndoCommand(UndoCommand command, bool callRedo)
        {
            undoCommands.Push(command);
            while (!callRedo && redoCommands.Count > 0)
            {
                var redo = redoCommands.Pop();
                if (redo.DeleteDataExecuteMethod != null)
                {
                    redo.DeleteDataExecuteMethod(redo.Number);
                }
            }
        }

        public void StackRedoCommand(RedoCommand command)
        {
            redoCommands.Push(command);
        }

        public static void SaveProjectData(XmlSerializer serializer, string path, object data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                serializer.Serialize(stream, data);
            }
        }

        public object ReadProjectData(XmlSerializer serializer, string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// The pages of a saved project (its page works), keyed by page id.
        /// </summary>
        public Hashtable CreatePageDataForPresentation(string vapPath)
        {
            var pages = new Hashtable();
            var folder = Path.Combine(Path.GetDirectoryName(vapPath), AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Page));
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder, "*.xml"))
                {
                    pages[Path.GetFileNameWithoutExtension(file)] = file;
                }
            }
            return pages;
        }

        public virtual void Destroy()
        {
        }

        public virtual bool ChangeTheme(string theme, string layout, string paperSize, PaperDirection paperDirection, bool themeAutoChangeFlg, bool projectDataDelete)
        {
            IsThemeChange = true;
            return true;
        }

        public virtual void ShowDetailSettings()
        {
        }

        public virtual bool ExecChangeTheme(int undoNumber)
        {
            return true;
        }

        public virtual bool ExecUndoThemeChange(int number, int redoNumber)
        {
            return true;
        }

        public virtual bool ExecRedoThemeChange(int number, int undoNumber)
        {
            return true;
        }
    }
}
