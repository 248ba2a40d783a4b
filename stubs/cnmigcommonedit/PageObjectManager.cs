// Stand-in for the host application: the picture slots or text boxes of the pages.
using System.Collections.Generic;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class PageObjectManager
    {
        public PageObjectManager()
        {
            ManagedData = new List<PageObjectData>();
        }

        public List<PageObjectData> ManagedData { get; set; }
    }
}
