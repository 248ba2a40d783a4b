// Stand-in for the host application: lays the pages out from their templates.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class WorkManager
    {
        protected virtual string OnLayoutInfoHack(string baseLayoutInfoXml, int pageIndex)
        {
            return baseLayoutInfoXml;
        }

        /// <summary>
        /// Loads the page's work onto the page: one picture slot per picture of its layout info, side by side,
        /// or, with no pictures, one slot with the work's texts.
        /// </summary>
        public void SetupPageLayoutDetail(string resultFolderPath, PageView page, string pageId, bool isQualityHigh, int decodePixelSize)
        {
            CurrentFolderPath = resultFolderPath;
            var path = WorkPath(pageId);
            if (page == null || path == null || !File.Exists(path))
            {
                return;
            }
            var work = XElement.Load(path);
            var pictures = Pictures(work);
            page.PictureSlotList.Clear();
            var width = page.Width / Math.Max(1, pictures.Count);
            for (var i = 0; i < pictures.Count; i++)
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri(pictures[i]);
                bitmap.DecodePixelWidth = isQualityHigh || decodePixelSize <= 0 ? 0 : decodePixelSize;
                bitmap.EndInit();
                var slot = new SlotCanvas { Width = width, Height = page.Height, Background = new ImageBrush(bitmap) { Stretch = Stretch.UniformToFill } };
                Canvas.SetLeft(slot, i * width);
                page.PictureSlotList.Add(slot);
            }
            if (pictures.Count == 0)
            {
                var texts = work.DescendantNodes().OfType<XText>().Select(t => t.Value.Trim()).Where(t => t.Length > 0);
                var slot = new SlotCanvas { Width = page.Width, Height = page.Height };
                slot.Children.Add(new TextBlock { Text = string.Join(" ", texts), TextWrapping = TextWrapping.Wrap, Width = page.Width });
                page.PictureSlotList.Add(slot);
            }
            page.SetLayer();
        }

        /// <summary>
        /// Makes the page's work again from the layout (a template file, or a name in the project's layout
        /// folder; else the page's present work) and lays the pictures out on it: its layout info is replaced.
        /// </summary>
        public void ChangePageWork(string layout, string pageId, IList<string> imagePathList, string category, Situation situation, FlowType type)
        {
            var path = WorkPath(pageId);
            if (path == null || !File.Exists(path))
            {
                return;
            }
            var layoutPath = layout == null || File.Exists(layout) || CurrentFolderPath == null ? layout
                : Path.Combine(CurrentFolderPath, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Layout), layout);
            var design = layoutPath != null && File.Exists(layoutPath) ? TemplateUtility.CreateDesignXmlList(layoutPath)[0] : File.ReadAllText(path);
            var pageIndex = AllPageData.Keys.OrderBy(id => id, StringComparer.Ordinal).ToList().IndexOf(pageId);
            File.WriteAllText(path, LayOut(design, Math.Max(0, pageIndex), imagePathList));
        }

        private const string LayoutInfoName = "layoutinfo";

        /// <summary>
        /// The pictures of the page's work (its layout info) that exist.
        /// </summary>
        public IList<string> GetPictures(string pageId)
        {
            var path = WorkPath(pageId);
            return path == null || !File.Exists(path) ? new List<string>() : Pictures(XElement.Load(path));
        }

        private static IList<string> Pictures(XElement work)
        {
            return work.Elements(LayoutInfoName).Elements("image").Select(e => (string)e.Attribute("path")).Where(File.Exists).ToList();
        }

        /// <summary>
        /// The work file of a page: the one read or made, else the one in the folder of the page works.
        /// </summary>
        private string WorkPath(string pageId)
        {
            PageData page;
            if (AllPageData.TryGetValue(pageId, out page))
            {
                return page.PageWorkDataPath;
            }
            return CurrentFolderPath == null ? null : Path.Combine(PageFolder(CurrentFolderPath), pageId + ".xml");
        }

        /// <summary>
        /// Puts the page's layout info into its design: the pictures, with what the add-on adds (OnLayoutInfoHack).
        /// </summary>
        private string LayOut(string design, int pageIndex, IList<string> imagePathList)
        {
            var layoutInfo = new XElement(LayoutInfoName, (imagePathList ?? new List<string>()).Select(p => new XElement("image", new XAttribute("path", p))));
            var document = XDocument.Parse(design);
            document.Root.Elements(LayoutInfoName).Remove();
            document.Root.Add(XElement.Parse(OnLayoutInfoHack(layoutInfo.ToString(), pageIndex)));
            return document.ToString();
        }

        /// <summary>
        /// The page works read or made, by page id.
        /// </summary>
        public Dictionary<string, PageData> AllPageData { get; } = new Dictionary<string, PageData>();

        public string CurrentFolderPath { get; set; }

        /// <summary>
        /// The edited works that SaveWorks writes, by page id.
        /// </summary>
        protected Dictionary<string, XElement> saveWorkDataList = new Dictionary<string, XElement>();

        private static int pageSequence;

        /// <summary>
        /// The folder of the page works of a project folder, or of the folder holding a project file (.vap).
        /// </summary>
        private static string PageFolder(string folderPath)
        {
            var folder = File.Exists(folderPath) ? Path.GetDirectoryName(folderPath) : folderPath;
            return Path.Combine(folder, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.Page));
        }

        /// <summary>
        /// Reads every page work of the project folder; true when there was any.
        /// </summary>
        public bool CreateAllWorkData(string folderPath)
        {
            AllPageData.Clear();
            var folder = PageFolder(folderPath);
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    var id = Path.GetFileNameWithoutExtension(file);
                    AllPageData[id] = new PageData { PageId = id, PageWorkDataPath = file };
                }
            }
            return AllPageData.Count > 0;
        }

        /// <summary>
        /// The edit screen's pages that this manager makes the works of.
        /// </summary>
        internal PageManagerBase Owner { get; set; }

        /// <summary>
        /// Writes each design as the work of the edit screen's page at its index, keeping the pages there are
        /// (a new layout or theme replaces their works), and as a new page work past them; returns the pages' ids.
        /// </summary>
        public uint GetExistPageIdList(string resultFolderPath, IList<string> pageDesignXmlList, out IList<string> workPageIdList)
        {
            workPageIdList = new List<string>();
            var existIds = Owner == null ? new List<string>() : Owner.ManagedData.DetailData.Select(d => d.PageId).ToList();
            foreach (var design in pageDesignXmlList)
            {
                workPageIdList.Add(WritePageWork(resultFolderPath, workPageIdList.Count < existIds.Count ? existIds[workPageIdList.Count] : null, design));
            }
            return VAResultCode.Success(VAResultCode.Module.FormEdit, VAResultCode.Result.Success);
        }

        /// <summary>
        /// Writes the design as the work of the page, or of a new page when the id is null; returns the page's id.
        /// </summary>
        private string WritePageWork(string resultFolderPath, string pageId, string design)
        {
            var folder = PageFolder(resultFolderPath);
            Directory.CreateDirectory(folder);
            var id = pageId ?? DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "_" + (++pageSequence).ToString("00000", CultureInfo.InvariantCulture);
            var path = Path.Combine(folder, id + ".xml");
            File.WriteAllText(path, design);
            AllPageData[id] = new PageData { PageId = id, PageWorkDataPath = path };
            return id;
        }

        public virtual uint CreateNewPageWork(string cpxFilePath, string resultFolderPath, out IList<string> workPageIdList)
        {
            return GetExistPageIdList(resultFolderPath, TemplateUtility.CreateDesignXmlList(cpxFilePath), out workPageIdList);
        }

        public virtual uint CreateNewPageWork(string cpxFilePath, string resultFolderPath, IList<string> imagePathList, Category category, Situation situation, FlowType flowType, out IList<string> workPageIdList)
        {
            var designs = TemplateUtility.CreateDesignXmlList(cpxFilePath, category, situation, flowType);
            return GetExistPageIdList(resultFolderPath, ExecuteAutoLayoutForMultiplePage(designs, resultFolderPath, imagePathList, category, situation, flowType), out workPageIdList);
        }

        /// <summary>
        /// Places the photos on the pages: each design gets its page's layout info (see LayOut).
        /// </summary>
        public IList<string> ExecuteAutoLayoutForMultiplePage(IList<string> pageDesignXmlList, string resultFolderPath, IList<string> imagePathList, Category category, Situation situation, FlowType flowType)
        {
            return pageDesignXmlList.Select((design, index) => LayOut(design, index, imagePathList)).ToList();
        }

        /// <summary>
        /// Adds one page from the template's page design at the index, at the end of the edit screen's pages.
        /// </summary>
        public uint AddPageWork(string cpxFilePath, string resultFolderPath, int pageIndex, out IList<string> workPageIdList)
        {
            var designs = TemplateUtility.CreateDesignXmlList(cpxFilePath);
            var id = WritePageWork(resultFolderPath, null, designs[Math.Min(pageIndex, designs.Count - 1)]);
            workPageIdList = new List<string> { id };
            if (Owner != null)
            {
                Owner.ManagedData.DetailData.Add(new PageDetailData(id, Path.GetFileName(cpxFilePath), 0, 0, true, 1));
                if (Owner.DocumentView != null)
                {
                    Owner.DocumentView.AddThumbnail(id, Owner.CreateThumbnail(id) ?? DataManagerBase.PageIdImage(id));
                }
            }
            return VAResultCode.Success(VAResultCode.Module.FormEdit, VAResultCode.Result.Success);
        }

        public void DeletePageWork(string pageId)
        {
            PageData page;
            if (AllPageData.TryGetValue(pageId, out page))
            {
                File.Delete(page.PageWorkDataPath);
                AllPageData.Remove(pageId);
            }
            if (Owner != null && Owner.DocumentView != null)
            {
                Owner.DocumentView.DeleteThumbnail(pageId);
            }
        }

        public XElement CombineRenderElementToWork(string pageWorkDataPath)
        {
            return File.Exists(pageWorkDataPath) ? XElement.Load(pageWorkDataPath) : null;
        }

        /// <summary>
        /// Writes the edited works of the given pages to their work files.
        /// </summary>
        public void SaveWorks(string folderPath, IList<string> pageIdList)
        {
            foreach (var id in pageIdList)
            {
                XElement work;
                PageData page;
                if (saveWorkDataList.TryGetValue(id, out work) && work != null && AllPageData.TryGetValue(id, out page))
                {
                    work.Save(page.PageWorkDataPath);
                }
            }
        }

        /// <summary>
        /// Names the template (.cpx) the project uses: the first one in its template/cpx folder.
        /// </summary>
        public string GetUsingCpxFileName(string projectPath)
        {
            var folder = Path.Combine(projectPath ?? string.Empty, "template", "cpx");
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.cpx").Select(Path.GetFileName).FirstOrDefault() : null;
        }
    }
}
