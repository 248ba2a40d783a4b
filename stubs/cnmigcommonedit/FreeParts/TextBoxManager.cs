// Stand-in for the host application: the text boxes of the pages.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.FreeParts
{
    public class TextBoxManager : PageObjectManager
    {
        public void DeleteTextBoxRecode(int number, bool isStack, string[] pageIds)
        {
            Delete(number, isStack, pageIds);
        }
    }
}
