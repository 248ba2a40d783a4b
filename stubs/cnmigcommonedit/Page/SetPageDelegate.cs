// Stand-in for the host application: puts a page into a document view.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public delegate void SetPageDelegate(PageView page);
}
