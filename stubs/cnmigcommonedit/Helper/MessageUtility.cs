// Stand-in for the host application: tells the user about a result.
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Helper
{
    public static class MessageUtility
    {
        public static void ShowMessage(CommonEditResult result)
        {
            MessageBox.Show(result.ToString());
        }
    }
}
