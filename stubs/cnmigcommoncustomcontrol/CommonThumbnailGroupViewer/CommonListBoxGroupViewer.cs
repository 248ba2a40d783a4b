// Stand-in for the host application: the scrolling viewer of thumbnail groups (days, months, events).
// Its items are ListBoxViewModels, each shown as a thumbnail list. It routes the mouse and key
// events to the virtual handlers the add-ons override, keeps the state of a rubber-band selection,
// scrolls to JumpTarget and reports the end of a jump. Without an explicit SelectedItems or
// SelectedItem, the selected and focused item view models of the groups are reported.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class CommonListBoxGroupViewer : ItemsControl
    {
        public static readonly DependencyProperty JumpTargetProperty =
            DependencyProperty.Register("JumpTarget", typeof(object), typeof(CommonListBoxGroupViewer), new PropertyMetadata(OnJumpTargetChanged));

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(CommonListBoxGroupViewer));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(CommonListBoxGroupViewer));

        private static readonly DependencyProperty StartPositionProperty =
            DependencyProperty.RegisterAttached("StartPosition", typeof(Point), typeof(CommonListBoxGroupViewer));

        private static readonly DependencyProperty StartScrollBarPositionProperty =
            DependencyProperty.RegisterAttached("StartScrollBarPosition", typeof(Point), typeof(CommonListBoxGroupViewer));

        private static readonly DependencyProperty SelectionAdornerProperty =
            DependencyProperty.RegisterAttached("SelectionAdorner", typeof(SelectionAdorner), typeof(CommonListBoxGroupViewer));

        protected IList selectedItems;

        protected ListBoxItemViewModel lastSelectedItem;

        private object pendingJumpTarget;

        public CommonListBoxGroupViewer()
        {
            this.ChildBoundsTable = new Dictionary<ListBoxItemViewModel, ListViewItemRect>();
            this.Loaded += (s, e) => this.OnLoaded(s, e);
            this.Unloaded += (s, e) => this.OnUnloaded(s, e);
            this.PreviewMouseDown += (s, e) => this.OnPreviewMouseDown(s, e);
            this.PreviewMouseMove += (s, e) => this.OnPreviewMouseMove(s, e);
            this.PreviewMouseUp += (s, e) => this.OnPreviewMouseUp(s, e);
            this.PreviewKeyDown += (s, e) => this.OnPreviewKeyDown(s, e);
            this.QueryContinueDrag += (s, e) => this.OnQueryContinueDrag(s, e);
        }

        public static bool IsShiftKeyPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Shift) != 0; }
        }

        public static bool IsControlKeyPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Control) != 0; }
        }

        public object JumpTarget
        {
            get { return GetValue(JumpTargetProperty); }
            set { SetValue(JumpTargetProperty, value); }
        }

        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty) ?? this.CollectItems(item => item.IsSelected); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty) ?? this.CollectItems(item => item.IsFocused).FirstOrDefault(); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>Bounds of the thumbnails, in scroll coordinates, for drag selection.</summary>
        public Dictionary<ListBoxItemViewModel, ListViewItemRect> ChildBoundsTable { get; private set; }

        public bool IsBeginDraggingSelection { get; set; }

        /// <summary>The scrolling panel of the groups.</summary>
        public IScrollInfo Panel
        {
            get { return this.ListBoxGroupViewerItemsPanel as IScrollInfo; }
        }

        public ListBox TargetListBox { get; set; }

        public ScrollViewer ScrollViewer
        {
            get { return FindChild<ScrollViewer>(this); }
        }

        public ScrollContentPresenter ScrollContentPresenter
        {
            get { return FindChild<ScrollContentPresenter>(this); }
        }

        /// <summary>The panel that holds the groups.</summary>
        public Panel ListBoxGroupViewerItemsPanel
        {
            get { return FindItemsHost(this); }
        }

        public static Point GetStartPosition(DependencyObject element)
        {
            return (Point)element.GetValue(StartPositionProperty);
        }

        public static void SetStartPosition(DependencyObject element, Point value)
        {
            element.SetValue(StartPositionProperty, value);
        }

        public static Point GetStartScrollBarPosition(DependencyObject element)
        {
            return (Point)element.GetValue(StartScrollBarPositionProperty);
        }

        /// <summary>The rubber band of the element, created on first use; null without an adorner layer.</summary>
        public static SelectionAdorner GetSelectionAdorner(UIElement element)
        {
            if (element == null)
            {
                return null;
            }

            var adorner = (SelectionAdorner)element.GetValue(SelectionAdornerProperty);
            if (adorner == null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
                if (layer == null)
                {
                    return null;
                }

                adorner = new SelectionAdorner(element);
                layer.Add(adorner);
                element.SetValue(SelectionAdornerProperty, adorner);
            }

            return adorner;
        }

        public void LineUp()
        {
            if (this.ScrollViewer != null)
            {
                this.ScrollViewer.LineUp();
            }
        }

        public void LineDown()
        {
            if (this.ScrollViewer != null)
            {
                this.ScrollViewer.LineDown();
            }
        }

        public void LineLeft()
        {
            if (this.ScrollViewer != null)
            {
                this.ScrollViewer.LineLeft();
            }
        }

        public void LineRight()
        {
            if (this.ScrollViewer != null)
            {
                this.ScrollViewer.LineRight();
            }
        }

        public void PageUp()
        {
            if (this.ScrollViewer != null)
            {
                this.ScrollViewer.PageUp();
            }
        }

        public void PageDown()
        {
            if (this.ScrollViewer != null)
            {
                this.ScrollViewer.PageDown();
            }
        }

        public void ScrollToTop()
        {
            if (this.ScrollViewer != null)
            {
                this.ScrollViewer.ScrollToTop();
            }
        }

        public void ScrollToBottom()
        {
            if (this.ScrollViewer != null)
            {
                this.ScrollViewer.ScrollToBottom();
            }
        }

        /// <summary>The element of type T under the point (relative to this viewer), or null.</summary>
        public T GetElementFromPosition<T>(Point point) where T : DependencyObject
        {
            DependencyObject element = this.InputHitTest(point) as DependencyObject;
            while (element != null && !(element is T))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }

            return element as T;
        }

        protected Point GetScrollbarPosition()
        {
            ScrollViewer scrollViewer = this.ScrollViewer;
            return scrollViewer == null ? new Point() : new Point(scrollViewer.HorizontalOffset, scrollViewer.VerticalOffset);
        }

        protected bool CanAreaSelect(Point point)
        {
            return this.GetElementFromPosition<ListBoxItem>(point) == null && this.GetElementFromPosition<ScrollBar>(point) == null;
        }

        protected void BeginDraggingSelection()
        {
            this.IsBeginDraggingSelection = true;
            if (this.ScrollContentPresenter != null)
            {
                this.ScrollContentPresenter.SetValue(StartScrollBarPositionProperty, this.GetScrollbarPosition());
            }
        }

        protected virtual void DoDraggingSelection(bool highlightOnly)
        {
            SelectionAdorner adorner = GetSelectionAdorner(this.ScrollContentPresenter);
            if (adorner != null)
            {
                adorner.EndPosition = Mouse.GetPosition(this.ScrollContentPresenter);
                adorner.InvalidateVisual();
            }
        }

        protected virtual void FinishDraggingSelection()
        {
            SelectionAdorner adorner = GetSelectionAdorner(this.ScrollContentPresenter);
            if (adorner != null)
            {
                adorner.IsSelecting = false;
                adorner.InvalidateVisual();
            }

            this.IsBeginDraggingSelection = false;
        }

        protected virtual void ClearSelectionAll()
        {
            foreach (ListBoxItemViewModel item in this.CollectItems(item => item.IsSelected))
            {
                item.IsSelected = false;
            }

            if (this.selectedItems != null)
            {
                this.selectedItems.Clear();
            }
        }

        /// <summary>The thumbnail lists of the groups.</summary>
        protected List<ListView> GetDispListBoxes()
        {
            var result = new List<ListView>();
            CollectChildren(this, result);
            return result;
        }

        protected ListView GetPointToListBox(Point point)
        {
            return this.GetElementFromPosition<ListView>(point);
        }

        /// <summary>The group container under the point (relative to this viewer), or null.</summary>
        protected FrameworkElement GetPointToPanel(Point point)
        {
            Panel panel = this.ListBoxGroupViewerItemsPanel;
            if (panel == null)
            {
                return null;
            }

            foreach (UIElement child in panel.Children)
            {
                var element = child as FrameworkElement;
                if (element == null)
                {
                    continue;
                }

                Point local = this.TranslatePoint(point, element);
                if (local.X >= 0 && local.Y >= 0 && local.X <= element.ActualWidth && local.Y <= element.ActualHeight)
                {
                    return element;
                }
            }

            return null;
        }

        protected bool IsMousePointInOwnViewer(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(this);
            return point.X >= 0 && point.Y >= 0 && point.X <= this.ActualWidth && point.Y <= this.ActualHeight;
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.pendingJumpTarget != null)
            {
                object target = this.pendingJumpTarget;
                this.pendingJumpTarget = null;
                this.Jump(target);
            }
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        protected virtual void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        protected virtual void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        protected virtual void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        protected virtual void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
        }

        /// <summary>Called after the viewer has scrolled to a jump target.</summary>
        protected virtual void OnJumpEnded(object jumpTargetViewModel)
        {
        }

        private static void OnJumpTargetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ((CommonListBoxGroupViewer)sender).Jump(e.NewValue);
            }
        }

        private void Jump(object target)
        {
            var panel = this.ListBoxGroupViewerItemsPanel as CommonListBoxGroupViewPanel;
            if (panel == null)
            {
                // Not laid out yet: the jump runs when the viewer is loaded.
                this.pendingJumpTarget = target;
                return;
            }

            panel.JumpTo(target);
            this.OnJumpEnded(target);
        }

        private List<object> CollectItems(System.Func<ListBoxItemViewModel, bool> predicate)
        {
            var result = new List<object>();
            foreach (object group in this.Items)
            {
                var listBoxViewModel = group as ListBoxViewModel;
                if (listBoxViewModel != null)
                {
                    result.AddRange(listBoxViewModel.ThumbnailViewItemViewModels.Where(predicate));
                }
            }

            return result;
        }

        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T result = child as T ?? FindChild<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        internal static Panel FindItemsHost(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var panel = child as Panel;
                if (panel != null && panel.IsItemsHost)
                {
                    return panel;
                }

                panel = FindItemsHost(child);
                if (panel != null)
                {
                    return panel;
                }
            }

            return null;
        }

        private static void CollectChildren(DependencyObject parent, List<ListView> result)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var listView = child as ListView;
                if (listView != null)
                {
                    result.Add(listView);
                }
                else
                {
                    CollectChildren(child, result);
                }
            }
        }
    }
}
