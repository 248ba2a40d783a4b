// Stand-in for the host application: the display modes of the host's spin box.
namespace Selnevel.VeinApp.Helper
{
    public enum SpinBoxMode
    {
        Normal,
    }
}
