// Stand-in for the host application: asks a command whether it can run, and runs it.
using System.Windows.Input;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    public static class CommandExtensions
    {
        public static bool RaiseCanExecuteCommand(this ICommand command, object parameter)
        {
            return DelegateCommand.RaiseCanExecuteCommand(command, parameter);
        }

        public static void RaiseExecuteCommand(this ICommand command, object parameter)
        {
            DelegateCommand.RaiseExecuteCommand(command, parameter);
        }
    }
}
