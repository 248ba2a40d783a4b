// Stand-in for the host application: the items panel of a group viewer. It stacks the groups
// vertically (the viewer turns virtualization off, so all are realized), sizes each group by its ListBoxViewModel, records where each group lies
// (ChildrenRectTable, in scroll coordinates) and scrolls a jump target into view.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class CommonListBoxGroupViewPanel : VirtualizingStackPanel
    {
        protected bool isUpdateAllChildrenRectTable;

        public CommonListBoxGroupViewPanel()
        {
            this.ChildrenRectTable = new Dictionary<int, Rect>();
            this.JumpIndex = -1;
            this.SelectedIndex = -1;
            this.Loaded += (s, e) => this.OnLoaded(s, e);
            this.Unloaded += (s, e) => this.OnUnloaded(s, e);
        }

        /// <summary>Called at the end of each measure with the available size.</summary>
        public delegate void FixedScrollVerticalOffset(Size availableSize);

        public FixedScrollVerticalOffset UpdateScrollInfoHackCB { get; set; }

        /// <summary>Item index to its bounds, in scroll coordinates.</summary>
        public Dictionary<int, Rect> ChildrenRectTable { get; private set; }

        public int JumpIndex { get; set; }

        public int SelectedIndex { get; set; }

        /// <summary>The first and last item indexes inside the viewport.</summary>
        public ItemRange VisivleRange
        {
            get
            {
                int first = -1;
                int last = -1;
                foreach (KeyValuePair<int, Rect> entry in this.ChildrenRectTable)
                {
                    if (entry.Value.Bottom > this.VerticalOffset && entry.Value.Top < this.VerticalOffset + this.ViewportHeight)
                    {
                        first = first < 0 ? entry.Key : Math.Min(first, entry.Key);
                        last = Math.Max(last, entry.Key);
                    }
                }

                return new ItemRange(first, last);
            }
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>Realizes the containers of the given items (all are realized here).</summary>
        protected void GenerateContainer(int startIndex, int endIndex)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            if (owner == null)
            {
                return;
            }

            for (int i = Math.Max(startIndex, 0); i <= endIndex && i < owner.Items.Count; i++)
            {
                owner.ItemContainerGenerator.ContainerFromIndex(i);
            }
        }

        /// <summary>Keeps hidden containers that later moves need; nothing is dropped here.</summary>
        protected virtual void CreateHiddenItems()
        {
        }

        /// <summary>Drops containers outside the visible range; nothing is dropped here.</summary>
        protected virtual void CleanUpItems(int firstVisibleItemIndex, int lastVisibleItemIndex)
        {
        }

        /// <summary>Brings the target item into view.</summary>
        protected virtual void ExecuteJumpTarget(CommonListBoxGroupViewPanel panel, object target)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(panel);
            int index = owner == null ? -1 : owner.Items.IndexOf(target);
            if (index >= 0)
            {
                this.BringIndexIntoView(index);
            }
        }

        /// <summary>
        /// The vertical offset that puts the item at the top, which ends the jump; -1 when it is not laid out.
        /// </summary>
        protected virtual double GetJumpVerticalOffset(int jumpIndex)
        {
            Rect bounds;
            if (!this.ChildrenRectTable.TryGetValue(jumpIndex, out bounds))
            {
                return -1;
            }

            this.JumpIndex = -1;
            return bounds.Y;
        }

        internal void JumpTo(object target)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            this.JumpIndex = owner == null ? -1 : owner.Items.IndexOf(target);
            this.ExecuteJumpTarget(this, target);
            this.InvalidateArrange();
            this.UpdateLayout();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            if (owner != null)
            {
                foreach (object item in owner.Items)
                {
                    var group = item as ListBoxViewModel;
                    if (group != null)
                    {
                        group.CalculateItemSize(new Size(constraint.Width, double.PositiveInfinity));
                    }
                }
            }

            Size size = base.MeasureOverride(constraint);
            if (this.UpdateScrollInfoHackCB != null)
            {
                this.UpdateScrollInfoHackCB(constraint);
            }

            return size;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Size size = base.ArrangeOverride(arrangeSize);
            this.ChildrenRectTable.Clear();
            double y = 0;
            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                UIElement child = this.InternalChildren[i];
                int index = this.ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                this.ChildrenRectTable[index] = new Rect(0, y, child.RenderSize.Width, child.DesiredSize.Height);
                y += child.DesiredSize.Height;
            }

            this.isUpdateAllChildrenRectTable = false;

            // A jump index left by the viewer (to keep the shown group after a re-measure) is scrolled to.
            if (this.JumpIndex >= 0 && this.ScrollOwner != null)
            {
                double offset = this.GetJumpVerticalOffset(this.JumpIndex);
                if (offset >= 0)
                {
                    this.Dispatcher.BeginInvoke(new System.Action(() => this.ScrollOwner.ScrollToVerticalOffset(offset)));
                }
            }

            return size;
        }

        /// <summary>A range of item indexes.</summary>
        public struct ItemRange
        {
            public ItemRange(int first, int last)
                : this()
            {
                this.First = first;
                this.Last = last;
            }

            public int First { get; private set; }

            public int Last { get; private set; }
        }
    }
}
