/*
 * Command that switches the calendar display by delegating to a CalendarViewModelBase. CanExecute
 * asks CanDispChange, and Execute calls DispChange after checking it again. Every PropertyChanged
 * from the view model is forwarded as CanExecuteChanged, so bound controls re-query availability
 * after any property change.
 */
using System;
using System.Windows.Input;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Command
{
    internal class DispChangeCommand : ICommand
    {
        /// <summary>
        /// Subscribers are held here and raised only from ControllerPropertyChanged.
        /// </summary>
        private EventHandler _canExecuteChanged;

        private CalendarViewModelBase Controller { get; set; }

        public DispChangeCommand(CalendarViewModelBase controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            Controller = controller;
            // The command subscribes and never unsubscribes, so the controller's event keeps this
            // command reachable for as long as the controller lives.
            Controller.PropertyChanged += ControllerPropertyChanged;
        }

        public event EventHandler CanExecuteChanged
        {
            add { _canExecuteChanged += value; }
            remove { _canExecuteChanged -= value; }
        }

        private void ControllerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // VAException passes through unchanged, OutOfMemoryException becomes
            // VAOutOfMemoryException and anything else is wrapped in VAUnknownException; all three
            // members follow this pattern.
            try
            {
                if (_canExecuteChanged != null)
                {
                    // The view model's sender and PropertyChangedEventArgs are passed straight
                    // through as the event arguments.
                    _canExecuteChanged(sender, e);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        public bool CanExecute(object parameter)
        {
            try
            {
                if (Controller == null)
                {
                    return false;
                }

                return Controller.CanDispChange();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        public void Execute(object parameter)
        {
            try
            {
                // CanExecute is checked again because Execute can be invoked directly, without a
                // preceding query.
                if (Controller == null || !CanExecute(parameter))
                {
                    return;
                }

                Controller.DispChange();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
    }
}
