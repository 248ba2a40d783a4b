// Stand-in for the host application: the situation a layout is made in.
namespace Selnevel.VeinApp.Helper.Template
{
    public enum Situation
    {
        AutoLayout,
        Capture,
    }
}
