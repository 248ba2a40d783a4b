// Stand-in for the host application: the base of the host's view models (property change notice, start and end).
using System.ComponentModel;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void Initialize()
        {
            OnInitialize();
        }

        public void Uninitialize()
        {
            OnUninitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnUninitialize()
        {
        }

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
