// Stand-in for the host application: the pages' data kept for an undo or redo step.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageUndoData
    {
        public PageUndoData(PageDataBase pageData, string deletePageId)
        {
            PageData = pageData;
            DeletePageId = deletePageId;
        }

        public PageDataBase PageData { get; private set; }

        public string DeletePageId { get; private set; }
    }
}
