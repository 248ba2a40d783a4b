// Stand-in for the host application: the host's navigation tree beside the calendar's view. Its roots are the
// calendar's views and the event nodes under them come from the calendar's GetChildren. A selected node shows its
// view; the box and buttons below rename (RenameChild) or delete (DeleteChild) the selected event node; files dragged
// out of a calendar view drop on an event node (CanExecuteDrop/ExecuteDrop). When the calendar changes the current
// node, the host shows its view unless that view is shown already; the tree selects the view shown.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.DataModel;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Interface;

namespace Selnevel.VeinApp.Host
{
    internal class NavigationTree : DockPanel
    {
        private readonly TreeView tree = new TreeView { Width = 200 };
        private readonly TextBox caption = new TextBox();
        private readonly Button rename = new Button { Content = "Rename" };
        private readonly Button delete = new Button { Content = "Delete" };
        private readonly BaseUnitController controller;
        private readonly VATreeViewDataModel treeModel;
        private readonly Func<string, uint> showView;
        private readonly Func<string> shownView;

        internal NavigationTree(BaseUnitController controller, Func<string, uint> showView, Func<string> shownView)
        {
            this.controller = controller;
            this.showView = showView;
            this.shownView = shownView;
            var request = new RequestParam { ActionName = "GetCurrentDataModel" };
            controller.RequestProcess(request);
            treeModel = ((ApplicationCurrentDataModel)request.OutParam).VATreeViewDataModel;
            treeModel.PropertyChanged += CurrentNodeChanged;
            controller.TreeChanged = Fill;

            foreach (var button in new[] { delete, rename })
            {
                button.IsEnabled = false;
                SetDock(button, Dock.Bottom);
                Children.Add(button);
            }
            SetDock(caption, Dock.Bottom);
            Children.Add(caption);
            Children.Add(tree);
            tree.SelectedItemChanged += Selected;
            rename.Click += (sender, e) =>
            {
                var args = new object[] { SelectedNode.ItemId, caption.Text, null };
                if ((bool)controller.AddOnCaller("RenameChild", args))
                {
                    controller.UpdateTreeNode(CommonDefine.AddOnThumbnailGroupViewTypeEvent);
                }
            };
            delete.Click += (sender, e) =>
            {
                if ((bool)controller.AddOnCaller("DeleteChild", new object[] { SelectedNode.ItemId }))
                {
                    controller.UpdateTreeNode(CommonDefine.AddOnThumbnailGroupViewTypeEvent);
                }
            };
            controller.UpdateTreeNode(CommonDefine.AddOnThumbnailGroupViewTypeEvent);
        }

        /// <summary>The roots of the tree, which the calendar looks up when it initializes (TreeNodeManager).</summary>
        internal static void AddRoots(BaseUnitController controller)
        {
            foreach (var viewName in new[] { CommonDefine.AddOnThumbnailGroupViewTypeCalendar, CommonDefine.AddOnThumbnailGroupViewTypeCalendarExpand, CommonDefine.AddOnThumbnailGroupViewTypeEvent })
            {
                controller.TreeRootItems.Add(new TreeItemInfo(new Dictionary<string, object> { { "ViewName", viewName }, { "Caption", viewName }, { "NodeId", "Calendar" } }));
            }
        }

        private TreeItemInfo SelectedNode
        {
            get { return tree.SelectedItem == null ? null : (TreeItemInfo)((TreeViewItem)tree.SelectedItem).Tag; }
        }

        private void Fill()
        {
            tree.Items.Clear();
            rename.IsEnabled = false;
            delete.IsEnabled = false;
            foreach (var root in controller.TreeRootItems)
            {
                tree.Items.Add(Item(root));
            }
            Select(tree.Items);
        }

        private TreeViewItem Item(TreeItemInfo node)
        {
            var item = new TreeViewItem { Header = node.Caption, Tag = node, IsExpanded = true, AllowDrop = true };
            item.DragOver += (sender, e) =>
            {
                e.Effects = CanExecuteDrop(node, e);
                e.Handled = true;
            };
            item.Drop += (sender, e) =>
            {
                e.Effects = CanExecuteDrop(node, e);
                e.Handled = true;
                if (e.Effects != DragDropEffects.None)
                {
                    controller.AddOnCaller("ExecuteDrop", new object[] { node.ItemId, e.Data.GetData(CommonDefine.DragSourceDataAddOnName), e.Data.GetData(CommonDefine.DragSourceDataViewName), e.Data, e.Effects });
                }
            };
            foreach (var child in node.Children)
            {
                item.Items.Add(Item(child));
            }
            return item;
        }

        private DragDropEffects CanExecuteDrop(TreeItemInfo node, DragEventArgs e)
        {
            return (DragDropEffects)controller.AddOnCaller("CanExecuteDrop", new object[] { node.ItemId, e.Data.GetData(CommonDefine.DragSourceDataAddOnName), e.Data.GetData(CommonDefine.DragSourceDataViewName), e.KeyStates, e.Data, e.AllowedEffects });
        }

        // Selects the item of the view shown, among the items and their children.
        private void Select(ItemCollection items)
        {
            foreach (TreeViewItem item in items)
            {
                item.IsSelected = ((TreeItemInfo)item.Tag).ItemId == shownView();
                Select(item.Items);
            }
        }

        private void Selected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var node = SelectedNode;
            if (node == null)
            {
                return;
            }
            caption.Text = node.Caption;
            rename.IsEnabled = (bool)controller.AddOnCaller("CanRenameChild", new object[] { node.ItemId });
            delete.IsEnabled = (bool)controller.AddOnCaller("CanDeleteChild", new object[] { node.ItemId });
            if (node.ItemId != shownView())
            {
                showView(node.ItemId);
            }
        }

        private void CurrentNodeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (treeModel.CurrentNode != null && treeModel.CurrentNode.ItemId != shownView())
            {
                showView(treeModel.CurrentNode.ItemId);
            }
            Select(tree.Items);
        }
    }
}
