// Stand-in for the host application: the thumbnail list of one group (a day, a month, an event). Its
// items are ListBoxItemViewModels; it records their bounds for drag selection.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class CommonThumbnailListBox : ListView
    {
        /// <summary>The panel that holds the item containers.</summary>
        public Panel CommonPanel
        {
            get
            {
                if (this.Items.Count == 0)
                {
                    return FindPanel(this) ?? new StackPanel();
                }

                var container = this.ItemContainerGenerator.ContainerFromIndex(0) as UIElement;
                return (container == null ? null : VisualTreeHelper.GetParent(container) as Panel) ?? FindPanel(this) ?? new StackPanel();
            }
        }

        public void ClearSelection()
        {
            foreach (object item in this.Items)
            {
                var viewModel = item as ListBoxItemViewModel;
                if (viewModel != null)
                {
                    viewModel.IsSelected = false;
                }
            }

            this.UnselectAll();
        }

        /// <summary>
        /// Writes the bounds of every item, relative to the viewer's content, into the viewer's table.
        /// </summary>
        public void UpdateChildBounds(CommonListBoxGroupViewer viewer, Point scrollPosition)
        {
            foreach (object item in this.Items)
            {
                var viewModel = item as ListBoxItemViewModel;
                var container = this.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (viewModel == null || container == null || viewer.ScrollContentPresenter == null || !container.IsVisible)
                {
                    continue;
                }

                Point origin = container.TranslatePoint(new Point(0, 0), viewer.ScrollContentPresenter);
                var bounds = new Rect(origin.X + scrollPosition.X, origin.Y + scrollPosition.Y, container.ActualWidth, container.ActualHeight);
                viewer.ChildBoundsTable[viewModel] = new ListViewItemRect(bounds, bounds, bounds);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CommonThumbnailListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CommonThumbnailListViewItem;
        }

        private static Panel FindPanel(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var panel = child as Panel;
                if (panel != null && panel.IsItemsHost)
                {
                    return panel;
                }

                panel = FindPanel(child);
                if (panel != null)
                {
                    return panel;
                }
            }

            return null;
        }
    }
}
