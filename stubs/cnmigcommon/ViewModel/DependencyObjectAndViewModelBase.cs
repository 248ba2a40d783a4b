// Stand-in for the host application: the base of view models that are also dependency objects.
using System.ComponentModel;
using System.Windows;

namespace Selnevel.VeinApp.Common.ViewModel
{
    public class DependencyObjectAndViewModelBase : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
