// Stand-in for the host application: one item of a file menu or context menu (header, command and
// parameter, check mark, children); a separator when made with true.
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class FileMenuItemViewModel : UIElementViewModel
    {
        private bool isChecked;

        public FileMenuItemViewModel()
            : this(false)
        {
        }

        public FileMenuItemViewModel(bool isSeparator)
        {
            IsSeparator = isSeparator;
            Children = new ObservableCollection<FileMenuItemViewModel>();
        }

        public bool IsSeparator { get; private set; }

        public string Header { get; set; }

        public ICommand MenuCommand { get; set; }

        public object MenuCommandParameter { get; set; }

        public ObservableCollection<FileMenuItemViewModel> Children { get; set; }

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
