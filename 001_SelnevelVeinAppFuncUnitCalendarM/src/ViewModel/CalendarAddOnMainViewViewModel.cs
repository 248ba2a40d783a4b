/*
 * View model that holds a reference to its owning view controller and notifies bindings when that
 * reference is replaced.
 */
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using View = Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.ViewControllerBase;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel
{
    internal class CalendarAddOnMainViewViewModel
        :UIElementViewModel
    {
        View ownerViewController;
        public View OwnerViewController 
        {
            get{return ownerViewController;}
            set
            {
                // Returning early on an equal value keeps OnPropertyChanged from firing when
                // nothing changed, so bindings do not refresh for nothing.
                if(ownerViewController==value)
                {
                    return;
                }
                ownerViewController=value;
                OnPropertyChanged("OwnerViewController");
            }
        }

        /// <summary>
        /// The internal constructor means only code in this assembly can create the view model.
        /// </summary>
        internal CalendarAddOnMainViewViewModel()
        {
        }
    }
}
