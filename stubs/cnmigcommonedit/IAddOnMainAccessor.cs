// Stand-in for the host application: what an edit add-on's views know of their add-on.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    public interface IAddOnMainAccessor
    {
        bool IsInitialized { get; }
    }
}
