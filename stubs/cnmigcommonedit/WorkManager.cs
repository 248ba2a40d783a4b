// Stand-in for the host application: lays the pages out from their templates.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class WorkManager
    {
        protected virtual string OnLayoutInfoHack(string baseLayoutInfoXml, int pageIndex)
        {
            return baseLayoutInfoXml;
        }
    }
}
