// Stand-in for the host application: a node of the host's navigation tree. It keeps the node dictionary that
// names it (its view name "ViewName", shown as "Caption"), as the host's roots and an add-on's GetChildren make
// them, and its child nodes.
using System.Collections.Generic;

namespace Selnevel.VeinApp.Common.Interface
{
    public class TreeItemInfo : ITreeItemInfo
    {
        public TreeItemInfo(Dictionary<string, object> node)
        {
            Node = node;
            Children = new List<TreeItemInfo>();
        }

        public Dictionary<string, object> Node { get; private set; }

        public string ItemId
        {
            get { return (string)Node["ViewName"]; }
        }

        public string Caption
        {
            get { return (string)Node["Caption"]; }
        }

        public List<TreeItemInfo> Children { get; set; }

        public ITreeItemInfo GetTreeItemFromChildren(string itemId)
        {
            foreach (var child in Children)
            {
                var found = child.ItemId == itemId ? child : child.GetTreeItemFromChildren(itemId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
