// Stand-in for the host application: the edit screen, plainly: the document view's page list (the pages'
// thumbnails) and paper area (the current page), and one button per host action that an edit add-on overrides
// or sets, each calling what the host calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.Helper.Template;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    internal class EditScreen
    {
        private readonly EditViewBase view;

        private readonly ContentControl pageList = new ContentControl();

        private readonly ContentControl pageArea = new ContentControl();

        private readonly TextBlock status = new TextBlock();

        internal EditScreen(EditViewBase view)
        {
            this.view = view;
        }

        private DataManagerBase DataManager
        {
            get { return view.DataManager; }
        }

        private PageManagerBase PageManager
        {
            get { return view.DataManager.PageManager; }
        }

        internal FrameworkElement Create()
        {
            var buttons = new WrapPanel();
            AddButton(buttons, "Settings", () => DataManager.ShowDetailSettings());
            AddButton(buttons, "Layout", () => DataManager.ShowLayoutDialog());
            AddButton(buttons, "Background", () => DataManager.ShowBackgroundSettingDialog());
            string[] subCategories;
            EditViewBase.SubCategories.TryGetValue(view.GetType().Namespace, out subCategories);
            var themes = new ComboBox { ItemsSource = subCategories ?? new string[0], SelectedIndex = 0 };
            buttons.Children.Add(themes);
            AddButton(buttons, "Theme", () => DataManager.ChangeThemeTo(themes.SelectedItem as string));
            AddButton(buttons, "Undo", () => DataManager.Undo());
            AddButton(buttons, "Redo", () => DataManager.Redo());
            AddButton(buttons, "Auto layout", () => PageManager.ExecAutoFlow(ImagePathList(), FlowType.None));
            AddButton(buttons, "Print", Print);
            AddButton(buttons, "Preview", () => status.Text = "Preview: " + view.CreatePreviewImage(PresentationParameters(new Dictionary<string, object>
            {
                { "imageSize", PageManagerBase.SVGPageThumbnailLongSize },
                { "previewImagePath", Path.Combine(DataManager.ProjectSavePath, "preview.png") },
            })));
            AddButton(buttons, "Proposal work", () => status.Text = "Proposal work: " + view.CreateWork(PresentationParameters(new Dictionary<string, object>
            {
                { "year", DateTime.Today.Year },
                { "month", DateTime.Today.Month },
                { "period", 12 },
                { "monthPerPage", 1 },
            })));
            buttons.Children.Add(status);
            // A chosen thumbnail (its Tag is its page's id) shows its page.
            pageList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((sender, e) =>
            {
                var item = e.AddedItems.OfType<FrameworkElement>().FirstOrDefault();
                if (item != null && (PageManager.CurrentPage == null || PageManager.CurrentPage.PageId != (string)item.Tag))
                {
                    ShowPage((string)item.Tag);
                }
            }));
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(pageList, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(pageList);
            panel.Children.Add(pageArea);
            if (DataManager != null && DataManager.PageManager != null)
            {
                if (PageManager.DocumentView == null)
                {
                    DataManager.CreateDocumentViewForChangeTheme();
                }
                Refresh();
            }
            return panel;
        }

        private void AddButton(Panel panel, string text, Action action)
        {
            var button = new Button { Content = text, Margin = new Thickness(2) };
            button.Click += (sender, e) =>
            {
                if (DataManager != null && DataManager.PageManager != null)
                {
                    action();
                    Refresh();
                }
            };
            panel.Children.Add(button);
        }

        /// <summary>
        /// Shows the page list and paper area of the present document view (an action may have replaced it) and the
        /// current page (else the first) again, as its work may have changed.
        /// </summary>
        private void Refresh()
        {
            pageList.Content = PageManager.DocumentView.PageThumbnailList;
            pageArea.Content = PageManager.DocumentView.PaperVisibleArea;
            var pageId = PageManager.CurrentPage != null ? PageManager.CurrentPage.PageId
                : PageManager.ManagedData.DetailData.Select(d => d.PageId).FirstOrDefault();
            ShowPage(pageId);
        }

        private void ShowPage(string pageId)
        {
            if (pageId != null)
            {
                PageManager.ShowPage(pageId);
                var page = PageManager.CurrentPage;
                if (page != null)
                {
                    page.RestorationSetting(PageUse.Edit);
                }
            }
        }

        private IList<string> ImagePathList()
        {
            return DataManager.GetAutoFlowImagePathList == null ? new List<string>() : DataManager.GetAutoFlowImagePathList();
        }

        /// <summary>
        /// The parameters of a preview or proposal work of the project, saved first: its project file and the given values.
        /// </summary>
        private IList<object> PresentationParameters(Dictionary<string, object> parameters)
        {
            DataManager.SaveProjectData();
            var folder = DataManager.ProjectSavePath;
            parameters["vapPath"] = Directory.GetFiles(folder, "*.vap").FirstOrDefault() ?? Path.Combine(folder, Path.GetFileName(folder) + ".vap");
            return new List<object> { parameters };
        }

        /// <summary>
        /// Shows the add-on's print view with its first page; its print button prints every page through the printer dialog.
        /// </summary>
        private void Print()
        {
            var editDocumentView = PageManager.DocumentView;
            var currentPageId = PageManager.CurrentPage == null ? null : PageManager.CurrentPage.PageId;
            var printView = DataManager.CreatePrintView(ImagePathList(), new BottomView());
            var positioning = DataManager.GetPositioningInfo == null ? null : DataManager.GetPositioningInfo();
            if (positioning != null && positioning.Image != null)
            {
                printView.Background = new ImageBrush(positioning.Image);
            }
            ShowPage(PageManager.ManagedData.DetailData.Select(d => d.PageId).FirstOrDefault());
            var window = new Window { Title = "Print", Owner = Application.Current.MainWindow, Width = 800, Height = 600 };
            var print = new Button { Content = "Print" };
            print.Click += (sender, e) =>
            {
                PrintPages();
                window.Close();
            };
            var panel = new DockPanel();
            DockPanel.SetDock(print, Dock.Bottom);
            panel.Children.Add(print);
            panel.Children.Add(printView);
            window.Content = panel;
            window.ShowDialog();
            PageManager.DocumentView = editDocumentView;
            PageManager.CurrentPage = null;
            ShowPage(currentPageId);
        }

        private void PrintPages()
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            var paper = new Rect(0, 0, dialog.PrintableAreaWidth * 25400 / 96, dialog.PrintableAreaHeight * 25400 / 96);
            var info = new PrintContentInfo { PaperInfo = new PaperInfo { Resolution = 96, PaperArea = paper, ImageableArea = paper } };
            var printData = DataManager.MakePrintData(info);
            for (var pageNumber = 1; pageNumber <= PageManager.CountPrintPage(); pageNumber++)
            {
                FrameworkElement page;
                if (VAResultCode.IsSuccess(printData.MakePage(pageNumber, out page)) && page != null)
                {
                    page.Measure(new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight));
                    page.Arrange(new Rect(page.DesiredSize));
                    dialog.PrintVisual(page, view.GetType().Namespace + " " + pageNumber);
                }
                printData.DestroyPage();
            }
        }
    }
}
