// Stand-in for the host application: the state of the host's navigation tree (its current node).
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Interface;

namespace Selnevel.VeinApp.Common.DataModel
{
    public class VATreeViewDataModel : DataModelBase
    {
        private ITreeItemInfo currentNode;

        public ITreeItemInfo CurrentNode
        {
            get { return currentNode; }
            set
            {
                currentNode = value;
                OnPropertyChanged("CurrentNode");
            }
        }
    }
}
