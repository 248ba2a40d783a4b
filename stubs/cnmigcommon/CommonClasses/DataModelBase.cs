// Stand-in for the host application: the base of the host's data models (property change notice, start and end).
using System.ComponentModel;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class DataModelBase : INotifyPropertyChanged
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

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
