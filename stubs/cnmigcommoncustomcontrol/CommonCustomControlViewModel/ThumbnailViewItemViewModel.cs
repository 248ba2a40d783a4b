// Stand-in for the host application: the view model of one thumbnail (its data model, name, path,
// selection, focus, editing and cell size). Changes are announced through PropertyChanged.
using System.Windows;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.CommonCustomControl.ViewModel
{
    public class ThumbnailViewItemViewModel : UIElementViewModel
    {
        private ListBoxItemDataModel thumbnailDataModel;

        private bool isSelected;

        private bool isFocused;

        private bool isEditing;

        private double height = 100;

        public ListBoxItemDataModel ThumbnailDataModel
        {
            get
            {
                return thumbnailDataModel;
            }
            set
            {
                thumbnailDataModel = value;
                OnPropertyChanged("ThumbnailDataModel");
            }
        }

        public virtual string FileName
        {
            get
            {
                return thumbnailDataModel == null ? null : thumbnailDataModel.FileName;
            }
            set
            {
                if (thumbnailDataModel != null)
                {
                    thumbnailDataModel.FileName = value;
                }

                OnPropertyChanged("FileName");
            }
        }

        public string FullPath
        {
            get
            {
                return thumbnailDataModel == null ? null : thumbnailDataModel.FullPath;
            }
            set
            {
                if (thumbnailDataModel != null)
                {
                    thumbnailDataModel.FullPath = value;
                }

                OnPropertyChanged("FullPath");
            }
        }

        public string UniqueKey
        {
            get
            {
                return thumbnailDataModel == null ? null : thumbnailDataModel.UniqueKey;
            }
            set
            {
                if (thumbnailDataModel != null)
                {
                    thumbnailDataModel.UpdateUniqueKey(value);
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsFocused
        {
            get
            {
                return isFocused;
            }
            set
            {
                if (isFocused != value)
                {
                    isFocused = value;
                    OnPropertyChanged("IsFocused");
                }
            }
        }

        public virtual bool IsEditing
        {
            get
            {
                return isEditing;
            }
            set
            {
                if (isEditing != value)
                {
                    isEditing = value;
                    OnPropertyChanged("IsEditing");
                }
            }
        }

        public virtual double Height
        {
            get { return height; }
            set { height = value; }
        }

        public virtual double RightMargin
        {
            get { return 0; }
        }

        public virtual double BottomMargin
        {
            get { return 0; }
        }

        /// <summary>Replaces the data model (new path, name or key) and announces the change.</summary>
        public void UpdateThumbnailItemDataModel(ListBoxItemDataModel dataModel)
        {
            ThumbnailDataModel = dataModel;
            OnPropertyChanged("FullPath");
            OnPropertyChanged("FileName");
        }

        /// <summary>Announces a change from any thread, on the UI thread when there is one.</summary>
        protected void OnPropertyChangedForThreadSafe(string propertyName)
        {
            var application = Application.Current;
            if (application != null && !application.Dispatcher.CheckAccess())
            {
                application.Dispatcher.Invoke(new System.Action(() => OnPropertyChanged(propertyName)));
                return;
            }

            OnPropertyChanged(propertyName);
        }
    }
}
