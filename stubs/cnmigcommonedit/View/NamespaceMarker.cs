// Stand-in for the host application: the parts import this namespace but use nothing from it;
// this marker only makes the namespace exist.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.View
{
    internal static class NamespaceMarker
    {
    }
}
