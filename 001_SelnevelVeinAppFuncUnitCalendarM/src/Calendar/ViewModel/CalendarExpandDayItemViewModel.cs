using System.IO;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.Constants;
using Selnevel.VeinApp.Common.DataAccess;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonDetailViewer.View;
using CASPERUtility;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Calendar.ViewModel
{
	internal class CalendarExpandDayItemViewModel : Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer.ListBoxItemViewModel
	{
		internal CalendarExpandDayViewModel CalendarExpandDayViewModel { get; set; }
		internal ImageData ImageData { get; private set; }
        public System.Windows.Input.ICommand UpdateTitleCommand { get; set; }
        public System.Windows.Input.ICommand UpdateSelectedItemCommand { get; set; }
        public System.Windows.Input.ICommand UpdateFocusedItemCommand { get; set; }
        public System.Windows.Input.ICommand UpdateFileInfoCommand { get; set; }
        public System.Windows.Input.ICommand JumpDateCommand { get; set; }

        private string fileIconImagePath;
        private Thickness fileIconImageMargin;
        private Visibility fileIconImageVisibility;
        private int maxLength;
        private Size thumbnailImageActualSize = Size.Empty;


        public override Size ThumbnailImageActualSize
        {
            get { return this.thumbnailImageActualSize; }
            set
            {
                if (this.thumbnailImageActualSize != value)
                {
                    this.thumbnailImageActualSize = value;

                    if (!this.IsDecoded)
                    {
                        this.FileIconImageVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.FileIconImageVisibility = Visibility.Visible;
                        this.SetFileIconImageMargin();
                    }

                }
            }
        }

		public string FileIconImagePath
		{
			get
			{
				return fileIconImagePath;
			}
			set
			{
				fileIconImagePath = value;
                this.OnPropertyChanged("FileIconImagePath");
			}
		}

        public Thickness FileIconImageMargin
        {
            get
            {
                return fileIconImageMargin;
            }
            set
            {
                fileIconImageMargin = value;
                this.OnPropertyChanged("FileIconImageMargin");
            }
        }
        public Visibility FileIconImageVisibility
        {
            get
            {
                return fileIconImageVisibility;
            }
            set
            {
                fileIconImageVisibility = value;
                this.OnPropertyChanged("FileIconImageVisibility");
            }
        }
        public int MaxLength
        {
            get { return maxLength; }
            set
            {
                maxLength = value; this.OnPropertyChanged("MaxLength");
            }
        }

		internal CalendarExpandDayItemViewModel(ImageData imageData)
		{
			ImageData = imageData;
            Initialize();
		}

        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (ImageData != null)
            {
                ImageData.UpdateUniqueKey(Constants.ViewType.CalendarExpandView.ToString());
            }

            ThumbnailDataModel = ImageData;

            var maxLength = checked(259 - (FullPath.Length - this.FileName.Length));
            if (maxLength > 255)
            {
                maxLength = 255;
            }
            this.MaxLength = checked(maxLength - Path.GetExtension(this.FileName).Length);

            if (ImageData.FileType == FileType.PDF)
            {
                FileIconImagePath = "pack://application:,,,/cnmigapplicationresource;Component/CommonParts/FolderView_Thumbnail_PDFIcon_N.png";

            }
            else if (ImageData.FileType == FileType.CMP)
            {
                FileIconImagePath = "pack://application:,,,/cnmigapplicationresource;Component/CommonParts/FolderView_Thumbnail_Movie_N.png";
            }
            else
            {
                FileIconImageVisibility = Visibility.Collapsed;
            }

            //スライダー設定
            ThumbnailImageMinSize = (double)CalendarAddOnMain.Settings.EventSettings.MinSliderPosition;
            ThumbnailImageMaxSize = (double)CalendarAddOnMain.Settings.EventSettings.MaxSliderPosition;
        }

        protected override void OnUninitialize()
        {
            base.OnUninitialize();
            if (ImageData != null)
            {
                ImageData.Uninitialize();
            }
        }

        private void SetFileIconImageMargin()
        {
            var width = this.ThumbnailImageSize + this.ThumbnailBorder.Left + this.ThumbnailBorder.Right + this.ThumbnailSelectInnerBorder.Left
                + this.ThumbnailSelectInnerBorder.Right + this.ThumbnailSelectBorder.Left + this.ThumbnailSelectBorder.Right;
            var height = this.ThumbnailImageSize + this.ThumbnailBorder.Top + this.ThumbnailBorder.Bottom + this.ThumbnailSelectInnerBorder.Top
                + this.ThumbnailSelectInnerBorder.Bottom + this.ThumbnailSelectBorder.Top + this.ThumbnailSelectBorder.Bottom;

            var halfMarginX = (width - this.ThumbnailImageActualSize.Width) / 2.0;
            var halfMarginY = (height - this.ThumbnailImageActualSize.Height) / 2.0;
            var imageFileIconMarginX = 0.0;
            var imageFileIconMarginY = 0.0;

            if (halfMarginX - 10.0 >= 0)
            {
                imageFileIconMarginX = halfMarginX - 10.0;
            }
            if (halfMarginY - 10.0 >= 0)
            {
                imageFileIconMarginY = halfMarginY - 10.0;
            }
            this.FileIconImageMargin = new Thickness(imageFileIconMarginX, imageFileIconMarginY, 0, 0);
        }
	}
}
