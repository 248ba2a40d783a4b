// Stand-in for the host application: a command whose delegate returns a result; ExecuteEx hands it back.
using System;
using System.Windows.Input;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class DelegateCommand<T, TResult> : ICommand
    {
        private readonly Func<T, TResult> execute;

        public DelegateCommand(Func<T, TResult> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return execute != null;
        }

        public void Execute(object parameter)
        {
            ExecuteEx(parameter);
        }

        public TResult ExecuteEx(object parameter)
        {
            return execute(parameter is T ? (T)parameter : default(T));
        }
    }
}
