// Stand-in for the host application: the view model of a visible element (enabled, visibility, pointer
// enter/leave). Visibility is kept in an object field so derived classes load where WPF is absent.
using System.Windows;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class UIElementViewModel : ViewModelBase
    {
        private bool isEnabled = true;

        private object visibility;

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public Visibility Visibility
        {
            get
            {
                return visibility == null ? Visibility.Visible : (Visibility)visibility;
            }
            set
            {
                visibility = value;
                OnPropertyChanged("Visibility");
            }
        }

        protected virtual void OnEnter()
        {
        }

        protected virtual void OnLeave()
        {
        }
    }
}
