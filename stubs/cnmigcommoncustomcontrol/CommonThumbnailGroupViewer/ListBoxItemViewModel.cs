// Stand-in for the host application: the view model of one thumbnail in a group list. The image size
// follows ThumbnailImageRate, the zoom slider's value between ThumbnailImageMinSize and
// ThumbnailImageMaxSize (its bounds): 72 pixels at the left end, doubling each half, 288 at the right.
// WPF-typed state is kept in object fields so project view models built on it load where WPF is absent.
using System;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class ListBoxItemViewModel : ThumbnailViewItemViewModel, IVAEditViewModel
    {
        protected object _ThumbnailSelectInnerBorder;

        private object thumbnailBorder;

        private object thumbnailSelectBorder;

        private object textBoxVisibility;

        private object thumbnailVisibility;

        private object thumbnailImageActualSize;

        private double thumbnailImageRate;

        private double thumbnailOpacity = 1.0;

        private bool isDragging;

        public ListBoxItemViewModel()
        {
            ThumbnailImageMinSize = 0;
            ThumbnailImageMaxSize = 100;
        }

        public ICommand RenameEditCompleteCommand { get; set; }

        public ListBoxViewModel ParentListBoxViewModel { get; set; }

        public bool HasFocus
        {
            get { return IsFocused; }
        }

        /// <summary>True once the picture has been decoded (a file path is set).</summary>
        public bool IsDecoded
        {
            get { return ThumbnailDataModel != null && !string.IsNullOrEmpty(ThumbnailDataModel.FullPath); }
        }

        public bool IsDragging
        {
            get
            {
                return isDragging;
            }
            set
            {
                isDragging = value;
                OnPropertyChanged("IsDragging");
            }
        }

        public double ThumbnailImageMinSize { get; set; }

        public double ThumbnailImageMaxSize { get; set; }

        /// <summary>The zoom position; the image size runs from 72 pixels at the minimum to 288 at the maximum.</summary>
        public double ThumbnailImageRate
        {
            get
            {
                return thumbnailImageRate;
            }
            set
            {
                thumbnailImageRate = value;
                OnPropertyChanged("ThumbnailImageRate");
                OnPropertyChanged("ThumbnailImageSize");
                OnPropertyChanged("ThumbnailSize");
            }
        }

        public double ThumbnailImageSize
        {
            get
            {
                double rate = Math.Max(ThumbnailImageMinSize, Math.Min(ThumbnailImageMaxSize, thumbnailImageRate));
                return ThumbnailImageMaxSize <= ThumbnailImageMinSize
                    ? 72 : 72 * Math.Pow(2.0, 2.0 * (rate - ThumbnailImageMinSize) / (ThumbnailImageMaxSize - ThumbnailImageMinSize));
            }
        }

        public double ThumbnailOpacity
        {
            get
            {
                return thumbnailOpacity;
            }
            set
            {
                thumbnailOpacity = value;
                OnPropertyChanged("ThumbnailOpacity");
            }
        }

        public Visibility TextBoxVisibility
        {
            get
            {
                // A name kept Hidden until its picture is shown appears once it is.
                Visibility visibility = textBoxVisibility == null ? Visibility.Visible : (Visibility)textBoxVisibility;
                return visibility == Visibility.Hidden && IsDecoded ? Visibility.Visible : visibility;
            }
            set
            {
                textBoxVisibility = value;
                OnPropertyChanged("TextBoxVisibility");
            }
        }

        public Visibility ThumbnailVisibility
        {
            get
            {
                return thumbnailVisibility == null ? Visibility.Visible : (Visibility)thumbnailVisibility;
            }
            set
            {
                thumbnailVisibility = value;
                OnPropertyChanged("ThumbnailVisibility");
            }
        }

        public Thickness ThumbnailBorder
        {
            get { return thumbnailBorder == null ? new Thickness(1) : (Thickness)thumbnailBorder; }
            set { thumbnailBorder = value; }
        }

        public Thickness ThumbnailSelectBorder
        {
            get { return thumbnailSelectBorder == null ? new Thickness(1) : (Thickness)thumbnailSelectBorder; }
            set { thumbnailSelectBorder = value; }
        }

        public Thickness ThumbnailSelectInnerBorder
        {
            get { return _ThumbnailSelectInnerBorder == null ? new Thickness(1) : (Thickness)_ThumbnailSelectInnerBorder; }
            set { _ThumbnailSelectInnerBorder = value; }
        }

        /// <summary>The size the image really got from layout.</summary>
        public virtual Size ThumbnailImageActualSize
        {
            get { return thumbnailImageActualSize == null ? Size.Empty : (Size)thumbnailImageActualSize; }
            set { thumbnailImageActualSize = value; }
        }

        /// <summary>The size of the thumbnail cell: the image with its borders.</summary>
        public virtual Size ThumbnailSize
        {
            get
            {
                Thickness border = ThumbnailBorder;
                Thickness select = ThumbnailSelectBorder;
                return new Size(ThumbnailImageSize + border.Left + border.Right + select.Left + select.Right,
                    ThumbnailImageSize + border.Top + border.Bottom + select.Top + select.Bottom + ThumbnailUtilities.ThumbnailEditBoxHeight);
            }
        }

        /// <summary>Asks the view to show the picture (the image binds to FullPath).</summary>
        public void Decode()
        {
            OnPropertyChanged("FullPath");
            OnPropertyChanged("TextBoxVisibility");
        }
    }
}
