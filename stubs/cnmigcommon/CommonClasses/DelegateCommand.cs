// Stand-in for the host application: a command that runs the delegates it is given; the static helpers
// ask a command and run it.
using System;
using System.Windows.Input;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;
        private readonly Predicate<object> canExecute;

        public DelegateCommand(Action execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public static bool RaiseCanExecuteCommand(ICommand command, object parameter)
        {
            return command != null && command.CanExecute(parameter);
        }

        public static void RaiseExecuteCommand(ICommand command, object parameter)
        {
            if (command != null)
            {
                command.Execute(parameter);
            }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            if (execute != null)
            {
                execute();
            }
        }
    }
}
