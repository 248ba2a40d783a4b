// Stand-in for the host application: a node of the host's navigation tree.
namespace Selnevel.VeinApp.Common.Interface
{
    public interface ITreeItemInfo
    {
        string ItemId { get; }

        ITreeItemInfo GetTreeItemFromChildren(string itemId);
    }
}
