// Stand-in for the host application: the view model of a flat thumbnail list (its item view models).
using System.Collections.ObjectModel;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.CommonCustomControl.ViewModel
{
    public class ThumbnailViewViewModel<T> : ViewModelBase
    {
        public ThumbnailViewViewModel()
        {
            this.ThumbnailViewItemViewModels = new ObservableCollection<T>();
        }

        public ObservableCollection<T> ThumbnailViewItemViewModels { get; private set; }
    }
}
