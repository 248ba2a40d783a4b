// Stand-in for the host application: shows a result's message; with an owner it asks Yes or No.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Helper
{
    public static class MessageUtility
    {
        public static MessageBoxResult ShowMessage(CommonEditResult result)
        {
            return MessageBox.Show(result.ToString());
        }

        public static MessageBoxResult ShowMessage(Window owner, CommonEditResult result)
        {
            return MessageBox.Show(owner, result.ToString(), owner.Title, MessageBoxButton.YesNo);
        }
    }
}
