// Stand-in for the host application: the data of an edit screen's project.
// State of WPF types is kept in object fields so that derived classes load under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Commands;
using Selnevel.VeinApp.FuncUnit.CommonEdit.FreeParts;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.Printing;
using System.Collections;
using Selnevel.VeinApp.Common.AddOn.Defines;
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

        /// <summary>
        /// The size of the pages (micrometres): the page manager's.
        /// </summary>
        public Size PageSize
        {
            get { return PageManager == null ? new Size() : PageManager.PageSize; }
        }

        protected IAddOnMainAccessor AddOnMainAccessor { get; private set; }

        public virtual bool Initialize(IAddOnMainAccessor addOnMainAccessor, ProjectManager manager)
        {
            AddOnMainAccessor = addOnMainAccessor;
            if (manager != null && manager.ProjectRootDirectory != null)
            {
                ProjectSavePath = manager.ProjectRootDirectory.FullName;
            }
            if (SelectPaperSize == null)
            {
                // Opened without an edit screen (a preview): the project's paper, or the host's first.
                SelectPaperSize = ThemeInfo.PaperSize ?? VAPaperSizeResources.PaperNames.First();
            }
            var result = CreatePageManager == null || CreatePageManager();
            if (result && PageManager != null && PageManager.PaperSize == null)
            {
                PageManager.PaperSize = VAPaperSizeResources.GetPaperSize(SelectPaperSize);
            }
            if (result && PageManager != null && PageManager.PaperSize.Width != null)
            {
                PageManager.PageSize = new Size(PageManager.PaperSize.Width.Micrometre, PageManager.PaperSize.Height.Micrometre);
            }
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

        /// <summary>
        /// Draws the first printed page of the project, as the print preview makes it (the add-on's print data,
        /// else the plain one), into an image of the given size.
        /// </summary>
        public VAImage CreateThumbnailForPresentation(string vapPath, Size size)
        {
            var image = new VAImage { Width = size.Width, Height = size.Height };
            var info = new PrintContentInfo { PaperInfo = new PaperInfo { Resolution = 96 } };
            var printData = MakePrintData(info);
            FrameworkElement page;
            printData.MakePrintPreview(1, (int)Math.Max(size.Width, size.Height), out page);
            if (page == null || !(size.Width >= 1 && size.Height >= 1))
            {
                return image;
            }
            page.Measure(new Size(page.Width, page.Height));
            page.Arrange(new Rect(0, 0, page.Width, page.Height));
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(page), null, new Rect(size));
            }
            var bitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            image.Source = bitmap;
            printData.DestroyPage();
            return image;
        }

        public virtual void Uninitialize()
        {
            PageManager = null;
        }

        private readonly Stack<UndoCommand> undoCommands = new Stack<UndoCommand>();

        private readonly Stack<RedoCommand> redoCommands = new Stack<RedoCommand>();

        private int stackNumber;

        private object createPrintData;

        public Func<PrintContentInfo, PageManagerBase, PrintData> CreatePrintData
        {
            get { return (Func<PrintContentInfo, PageManagerBase, PrintData>)createPrintData; }
            set { createPrintData = value; }
        }

        /// <summary>
        /// The print data of the project's pages: the add-on's (CreatePrintData), else the plain one.
        /// </summary>
        internal PrintData MakePrintData(PrintContentInfo info)
        {
            return CreatePrintData != null ? CreatePrintData(info, PageManager) : new PrintData(info, PageManager);
        }

        public string SelectPaperSize { get; set; }

        public PaperDirection SelectPaperDirection { get; set; }

        public int Resolution { get; set; }

        public bool IsUpdatePageObject { get; set; }

        public bool IsExecPdc { get; set; }

        public PictureSlotManager PictureSlotManager { get; set; } = new PictureSlotManager();

        public TextBoxManager RectangleTextBoxManager { get; set; } = new TextBoxManager();

        public TextBoxManager ArcTextBoxManager { get; set; } = new TextBoxManager();

        public Dictionary<int, PageUndoData> UndoPageData { get; } = new Dictionary<int, PageUndoData>();

        public Dictionary<int, PageUndoData> RedoPageData { get; } = new Dictionary<int, PageUndoData>();

        public IList<string> PreviewListAllPictureFileName
        {
            get { return PreviewListAllPicturePath.Select(Path.GetFileName).ToList(); }
        }

        public LauncherButtonKinds HideLauncherButtons { get; set; }

        private ThemeInfo themeInfo;

        /// <summary>
        /// The theme the project was made from (see ThemeUtility), unless the host sets another.
        /// </summary>
        public ThemeInfo ThemeInfo
        {
            get { return themeInfo ?? ThemeUtility.GetTargetThemeInfo(ProjectSavePath) ?? new ThemeInfo(); }
            set { themeInfo = value; }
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

        /// <summary>
        /// Takes the sub-category the project changes to; ExecChangeTheme changes it.
        /// </summary>
        public virtual bool ChangeTheme(string theme, string layout, string paperSize, PaperDirection paperDirection, bool themeAutoChangeFlg, bool projectDataDelete)
        {
            IsThemeChange = true;
            changeThemeTo = theme;
            return true;
        }

        public virtual void ShowDetailSettings()
        {
        }

        /// <summary>
        /// Keeps the project's theme and pages under the undo number, writes the new theme into the project
        /// and makes its pages as on a new project (see TakePages).
        /// </summary>
        public virtual bool ExecChangeTheme(int undoNumber)
        {
            if (changeThemeTo == null)
            {
                return false;
            }
            KeepTheme(undoNumber);
            WriteTheme(changeThemeTo);
            TakePages((PageDataBase)Activator.CreateInstance(PageManager.ManagedData.GetType()));
            changeThemeTo = null;
            IsThemeChange = false;
            return true;
        }

        public virtual bool ExecUndoThemeChange(int number, int redoNumber)
        {
            return RestoreTheme(number, redoNumber);
        }

        public virtual bool ExecRedoThemeChange(int number, int undoNumber)
        {
            return RestoreTheme(number, undoNumber);
        }

        private string changeThemeTo;

        private readonly Dictionary<int, Tuple<string, PageDataBase, string>> keptThemes = new Dictionary<int, Tuple<string, PageDataBase, string>>();

        private string PageFolder
        {
            get { return Path.Combine(PageManager.ResultFolderPath, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Page)); }
        }

        /// <summary>
        /// Keeps the theme, the page data and the page works (moved aside) under the number.
        /// </summary>
        private void KeepTheme(int number)
        {
            var folder = Path.Combine(ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, "theme" + number);
            if (Directory.Exists(folder))
            {
                // left from an earlier start: its numbers start again at 1
                Directory.Delete(folder, true);
            }
            if (Directory.Exists(PageFolder))
            {
                Directory.Move(PageFolder, folder);
            }
            Directory.CreateDirectory(PageFolder);
            keptThemes[number] = Tuple.Create(ThemeInfo.SubCategory, PageManager.ManagedData, folder);
        }

        /// <summary>
        /// Brings back the theme and pages kept under the number, keeping the present ones under keepNumber.
        /// </summary>
        private bool RestoreTheme(int number, int keepNumber)
        {
            Tuple<string, PageDataBase, string> kept;
            if (!keptThemes.TryGetValue(number, out kept))
            {
                return false;
            }
            keptThemes.Remove(number);
            KeepTheme(keepNumber);
            WriteTheme(kept.Item1);
            Directory.Delete(PageFolder);
            if (Directory.Exists(kept.Item3))
            {
                Directory.Move(kept.Item3, PageFolder);
            }
            Directory.CreateDirectory(PageFolder);
            TakePages(kept.Item2);
            return true;
        }

        /// <summary>
        /// Takes the pages (reading the page works there are) into a new document view (the add-on's
        /// CreateDocumentViewForChangeTheme), whose page list and current page CreateListBoxItemWorker makes as on
        /// opening a project; with no pages it first makes them as for a new project. An add-on that makes a theme's
        /// pages on a layout change (002's calendar, without its new project's CreatePageEvent) makes them there.
        /// </summary>
        private void TakePages(PageDataBase pageData)
        {
            PageManager.ManagedData = pageData;
            PageManager.CurrentPage = null;
            if (PageManager.WorkManager != null)
            {
                PageManager.WorkManager.CreateAllWorkData(PageManager.ResultFolderPath);
            }
            if (pageData.DetailData.Count == 0 && CreatePageEvent == null)
            {
                PageManager.ChangePageLayout(PageManager.DefaultLayoutPath, 0, PreviewListAllPicturePath);
            }
            CreateDocumentViewForChangeTheme();
            CreateListBoxItemWorker();
        }

        /// <summary>
        /// Writes the sub-category into the project's theme file.
        /// </summary>
        private void WriteTheme(string subCategory)
        {
            var file = Path.Combine(ProjectSavePath, ThemeUtility.ThemeFileName);
            var document = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("theme"));
            document.Root.SetAttributeValue("SubCategory", subCategory);
            document.Save(file);
            if (themeInfo != null)
            {
                themeInfo.SubCategory = subCategory;
            }
        }

        /// <summary>
        /// The theme button: changes the project to the sub-category in the host's order (ChangeTheme, then
        /// ExecChangeTheme) and stacks its undo, which stacks its redo.
        /// </summary>
        internal void ChangeThemeTo(string subCategory)
        {
            if (subCategory == null || !ChangeTheme(subCategory, PageManager.DefaultLayoutPath, SelectPaperSize, SelectPaperDirection, false, false))
            {
                return;
            }
            var number = GetUndoNumber;
            if (ExecChangeTheme(number))
            {
                StackUndoCommand(ThemeUndoCommand(number), false);
            }
        }

        private UndoCommand ThemeUndoCommand(int number)
        {
            return new UndoCommand
            {
                Number = number,
                UndoExecuteMethod = undoNumber =>
                {
                    var redoNumber = GetRedoNumber;
                    if (ExecUndoThemeChange(undoNumber, redoNumber))
                    {
                        StackRedoCommand(new RedoCommand
                        {
                            Number = redoNumber,
                            RedoExecuteMethod = key =>
                            {
                                var next = GetUndoNumber;
                                if (ExecRedoThemeChange(key, next))
                                {
                                    StackUndoCommand(ThemeUndoCommand(next), true);
                                }
                            },
                        });
                    }
                },
            };
        }

        /// <summary>
        /// The undo button: takes the last command and undoes it.
        /// </summary>
        internal void Undo()
        {
            if (undoCommands.Count > 0)
            {
                var command = undoCommands.Pop();
                IsExecUndo = true;
                command.UndoExecuteMethod(command.Number);
                IsExecUndo = false;
            }
        }

        /// <summary>
        /// The redo button: takes the last undone command and does it again.
        /// </summary>
        internal void Redo()
        {
            if (redoCommands.Count > 0)
            {
                var command = redoCommands.Pop();
                IsExecRedo = true;
                command.RedoExecuteMethod(command.Number);
                IsExecRedo = false;
            }
        }

        public void RemoveStackData(bool isUndo, int number)
        {
            (isUndo ? UndoPageData : RedoPageData).Remove(number);
        }

        public void RefreshMaterialUsedMark()
        {
        }

        public void SetUsedMarkVisibility(bool isVisible, string imagePath)
        {
        }

        /// <summary>
        /// Takes the saved project's material pictures (their names) back into the material list: the pictures of
        /// those names that the project keeps (see TakeMaterialPictures).
        /// </summary>
        public void SetSaveMaterialImageList(List<string> materialImage)
        {
            PreviewListAllPicturePath = (materialImage ?? new List<string>()).Select(name => Path.Combine(MaterialFolder, Path.GetFileName(name))).Where(File.Exists).ToList();
        }

        private string MaterialFolder
        {
            get { return Path.Combine(ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, "material"); }
        }

        /// <summary>
        /// Takes the pictures that the host hands the project as its material pictures, kept in the project
        /// (work/material), where their saved names find them again.
        /// </summary>
        internal void TakeMaterialPictures(IList<string> paths)
        {
            Directory.CreateDirectory(MaterialFolder);
            foreach (var path in paths)
            {
                File.Copy(path, Path.Combine(MaterialFolder, Path.GetFileName(path)), true);
            }
            SetSaveMaterialImageList(paths.Select(Path.GetFileName).ToList());
        }

        /// <summary>
        /// Makes the print preview screen, with a document view of its own.
        /// </summary>
        public virtual PrintView CreatePrintView(IList<string> source, BottomView bottomViewControl)
        {
            CreateDocumentViewForChangeTheme();
            return new PrintView { Content = PageManager.DocumentView.PaperVisibleArea };
        }

        protected internal virtual void CreateDocumentViewForChangeTheme()
        {
            PageManager.DocumentView = new DocumentView();
        }

        public virtual void ShowBackgroundSettingDialog()
        {
        }

        public virtual void ShowLayoutDialog()
        {
        }

        protected virtual void UndoLayoutChange(int number)
        {
        }

        protected virtual void RedoLayoutChange(int number)
        {
        }

        private string ProjectDataPath
        {
            get { return Path.Combine(ProjectSavePath, AddOnFolderNameDefine.FolderNameWorkTop, CommonEditConstants.ProjectDataFileName); }
        }

        private XmlSerializer ProjectDataSerializer
        {
            get { return new XmlSerializer(typeof(ProjectSaveData), new[] { PageManager.ManagedData.GetType() }); }
        }

        /// <summary>
        /// Saves the project's data (the pages, the page objects and the material pictures) in work/ProjectData.xml.
        /// </summary>
        public virtual CommonEditResult SaveProjectData()
        {
            if (ProjectSavePath == null || !Directory.Exists(ProjectSavePath) || PageManager == null)
            {
                return CommonEditResult.FolderNotFound;
            }
            var data = new ProjectSaveData();
            data.SetMaterialImage(PreviewListAllPictureFileName);
            data.PageData = PageManager.ManagedData;
            data.PictureSlotData = PictureSlotManager.ManagedData;
            data.RectangleTextBoxData = RectangleTextBoxManager.ManagedData;
            data.ArcTextBoxData = ArcTextBoxManager.ManagedData;
            return SaveProjectData(ProjectDataSerializer, ProjectDataPath, data);
        }

        /// <summary>
        /// Reads the data of a saved project back (see SaveProjectData).
        /// </summary>
        protected virtual void ReadProjectData()
        {
            if (PageManager == null || !File.Exists(ProjectDataPath))
            {
                return;
            }
            var data = (ProjectSaveData)ReadProjectData(ProjectDataSerializer, ProjectDataPath);
            PageManager.ManagedData = data.PageData;
            PictureSlotManager.ManagedData = data.PictureSlotData;
            RectangleTextBoxManager.ManagedData = data.RectangleTextBoxData;
            ArcTextBoxManager.ManagedData = data.ArcTextBoxData;
            SetSaveMaterialImageList(data.MaterialImage);
        }

        public static CommonEditResult SaveProjectData(XmlSerializer serializer, string filePath, object data)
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

        public object ReadProjectData(XmlSerializer serializer, string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return serializer.Deserialize(stream);
            }
        }

        private object getPositioningInfo;

        public Func<PositioningInfo> GetPositioningInfo
        {
            get { return (Func<PositioningInfo>)getPositioningInfo; }
            set { getPositioningInfo = value; }
        }

        public bool PreviewContentOnly { get; set; }

        /// <summary>
        /// The pictures of the current page's work.
        /// </summary>
        public IList<string> GetAutoFlowImagePathLIstFromPictureSlot()
        {
            return PageManager.CurrentPage == null ? new List<string>() : PageManager.WorkManager.GetPictures(PageManager.CurrentPage.PageId);
        }

        /// <summary>
        /// Makes the edit screen's page list and shows its current page. A project without pages gets them first:
        /// from the add-on's CreatePageEvent when it set one, else the pages of the layout template, laid out with
        /// the material pictures.
        /// </summary>
        public virtual void CreateListBoxItemWorker()
        {
            var pageManager = PageManager;
            if (pageManager == null)
            {
                return;
            }
            if (pageManager.DocumentView == null)
            {
                CreateDocumentViewForChangeTheme();
            }
            IList<string> pageIds = pageManager.ManagedData.DetailData.Select(d => d.PageId).ToList();
            if (pageIds.Count == 0 && CreatePageEvent != null)
            {
                CreatePageEvent();
                pageIds = pageManager.ManagedData.DetailData.Select(d => d.PageId).ToList();
            }
            else if (pageIds.Count == 0 && File.Exists(pageManager.DefaultLayoutPath))
            {
                pageManager.WorkManager.CreateNewPageWork(pageManager.DefaultLayoutPath, pageManager.ResultFolderPath, PreviewListAllPicturePath, new Category(), Situation.Capture, FlowType.None, out pageIds);
                foreach (var pageId in pageManager.CreatePageDetailDataAndThumbnail == null ? pageIds : new List<string>())
                {
                    pageManager.ManagedData.DetailData.Add(new PageDetailData(pageId, Path.GetFileName(pageManager.DefaultLayoutPath), 0, 0, true, 1));
                }
            }
            if (pageManager.CreatePageDetailDataAndThumbnail != null)
            {
                pageManager.CreatePageDetailDataAndThumbnail(pageIds, 0, 0, true, 1);
            }
            else
            {
                foreach (var pageId in pageIds)
                {
                    pageManager.DocumentView.AddThumbnail(pageId, pageManager.CreateThumbnail(pageId) ?? PageIdImage(pageId));
                }
            }
            var currentPageId = pageManager.ManagedData.CurrentPageId;
            if (pageManager.ManagedData.GetPageDetailDataIndex(currentPageId) < 0 && pageManager.ManagedData.DetailData.Count > 0)
            {
                currentPageId = pageManager.ManagedData.DetailData[0].PageId;
            }
            if (currentPageId != null)
            {
                pageManager.ShowPage(currentPageId);
            }
        }

        /// <summary>
        /// The thumbnail of a page that the add-on draws none of: its page id as text.
        /// </summary>
        internal static VAImage PageIdImage(string pageId)
        {
            var text = new FormattedText(pageId, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black);
            return new VAImage { Source = new DrawingImage(new GeometryDrawing(Brushes.Black, null, text.BuildGeometry(new Point()))) };
        }
    }
}
