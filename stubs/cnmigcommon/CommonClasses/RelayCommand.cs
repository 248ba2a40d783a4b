// Stand-in for the host application: a command that runs the delegates it is given (DelegateCommand<object>);
// WPF asks it again when it suggests a requery.
using System;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public class RelayCommand : DelegateCommand<object>
    {
        public RelayCommand(Action<object> execute)
            : base(execute)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute)
        {
        }
    }
}
