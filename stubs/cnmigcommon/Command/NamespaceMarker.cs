// Stand-in for the host application: the parts import this namespace but use nothing from it;
// this marker only makes the namespace exist.
namespace Selnevel.VeinApp.Common.Command
{
    internal static class NamespaceMarker
    {
    }
}
