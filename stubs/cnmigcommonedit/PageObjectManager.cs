// Stand-in for the host application: the picture slots or text boxes of the pages, with the ones
// removed by a layout change kept under their undo or redo number.
using System.Collections.Generic;
using System.Linq;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public class PageObjectManager
    {
        private readonly Dictionary<int, List<PageObjectData>> stacked = new Dictionary<int, List<PageObjectData>>();

        public PageObjectManager()
        {
            ManagedData = new List<PageObjectData>();
        }

        public List<PageObjectData> ManagedData { get; set; }

        public void UndoPageLayout(int undoNumber, int redoNumber, string[] pageIds)
        {
            Restore(undoNumber, redoNumber, pageIds);
        }

        public void RedoPageLayout(int undoNumber, int redoNumber, string[] pageIds)
        {
            Restore(redoNumber, undoNumber, pageIds);
        }

        protected void Delete(int number, bool isStack, string[] pageIds)
        {
            var removed = ManagedData.Where(d => pageIds.Contains(d.PageId)).ToList();
            ManagedData.RemoveAll(removed.Contains);
            if (isStack)
            {
                stacked[number] = removed;
            }
        }

        private void Restore(int fromNumber, int toNumber, string[] pageIds)
        {
            List<PageObjectData> restored;
            if (stacked.TryGetValue(fromNumber, out restored))
            {
                stacked.Remove(fromNumber);
                Delete(toNumber, true, pageIds);
                ManagedData.AddRange(restored);
            }
        }
    }
}
