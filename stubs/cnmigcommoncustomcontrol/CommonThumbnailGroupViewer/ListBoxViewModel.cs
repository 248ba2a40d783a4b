// Stand-in for the host application: the view model of one group of thumbnails (a day, a month, an
// event). It holds the item view models and works out the group's size from the available width:
// as many thumbnails per row as fit, and as many rows as the items need. WPF-typed state is kept in
// object fields so classes derived from this one still load where WPF is absent (tests under Mono).
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class ListBoxViewModel : ViewModelBase
    {
        private object availableSize;

        private object headerMargin;

        private object thumbnailPanelMargin;

        private object thumbnailListBoxMargin;

        private double headerHeight;

        private object selectedItem;

        public ListBoxViewModel()
        {
            this.ThumbnailViewItemViewModels = new ObservableCollection<ListBoxItemViewModel>();
        }

        public ObservableCollection<ListBoxItemViewModel> ThumbnailViewItemViewModels { get; private set; }

        public ICommand RenameEditCompleteCommand { get; set; }

        public object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                this.selectedItem = value;
                this.OnPropertyChanged("SelectedItem");
            }
        }

        public Size AvailableSize
        {
            get { return this.availableSize == null ? new Size() : (Size)this.availableSize; }
            set { this.availableSize = value; }
        }

        public double HeaderHeight
        {
            get
            {
                return this.headerHeight;
            }
            set
            {
                this.headerHeight = value;
                this.OnPropertyChanged("HeaderHeight");
            }
        }

        public Thickness HeaderMargin
        {
            get { return this.headerMargin == null ? new Thickness() : (Thickness)this.headerMargin; }
            set { this.headerMargin = value; }
        }

        public Thickness ThumbnailPanelMargin
        {
            get { return this.thumbnailPanelMargin == null ? new Thickness() : (Thickness)this.thumbnailPanelMargin; }
            set { this.thumbnailPanelMargin = value; }
        }

        public Thickness ThumbnailListBoxMargin
        {
            get { return this.thumbnailListBoxMargin == null ? new Thickness() : (Thickness)this.thumbnailListBoxMargin; }
            set { this.thumbnailListBoxMargin = value; }
        }

        /// <summary>The width of the list inside the group's margins.</summary>
        public double ListBoxWidth
        {
            get { return Math.Max(this.AvailableSize.Width - this.ThumbnailListBoxMargin.Left - this.ThumbnailListBoxMargin.Right, 0); }
        }

        /// <summary>The height of one thumbnail row (the tallest item).</summary>
        public double ThumbnailHeight
        {
            get
            {
                double height = 0;
                foreach (ListBoxItemViewModel item in this.ThumbnailViewItemViewModels)
                {
                    height = Math.Max(height, item.ThumbnailSize.Height);
                }

                return height;
            }
        }

        /// <summary>The height of all thumbnail rows with the panel's margins; 0 without items.</summary>
        public double ThumbnailPanelHeight
        {
            get
            {
                int lines = this.CalculateChildrenLineCount(this.AvailableSize);
                return lines == 0 ? 0 : (lines * this.ThumbnailHeight) + this.ThumbnailPanelMargin.Top + this.ThumbnailPanelMargin.Bottom;
            }
        }

        /// <summary>The size of the whole group for the given space.</summary>
        public virtual Size CalculateItemSize(Size availableSize)
        {
            this.AvailableSize = availableSize;
            return new Size(availableSize.Width, this.ThumbnailListBoxMargin.Top + this.HeaderHeight + this.ThumbnailPanelHeight + this.ThumbnailListBoxMargin.Bottom);
        }

        public int CalculateChildrenPerRow(Size availableSize)
        {
            double width = 0;
            foreach (ListBoxItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                width = Math.Max(width, item.ThumbnailSize.Width);
            }

            double space = availableSize.Width - this.ThumbnailListBoxMargin.Left - this.ThumbnailListBoxMargin.Right
                - this.ThumbnailPanelMargin.Left - this.ThumbnailPanelMargin.Right;
            return width <= 0 || double.IsInfinity(space) ? Math.Max(this.ThumbnailViewItemViewModels.Count, 1) : Math.Max((int)(space / width), 1);
        }

        public int CalculateChildrenLineCount(Size availableSize)
        {
            int perRow = this.CalculateChildrenPerRow(availableSize);
            return (this.ThumbnailViewItemViewModels.Count + perRow - 1) / perRow;
        }
    }
}
