// Stand-in for the host application: one page work kept by the WorkManager (its id and its work file).
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    public class PageData
    {
        public string PageId { get; set; }

        public string PageWorkDataPath { get; set; }
    }
}
