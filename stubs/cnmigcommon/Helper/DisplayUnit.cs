// Stand-in for the host application: the unit a length is shown in.
namespace Selnevel.VeinApp.Helper
{
    public enum DisplayUnit
    {
        MilliMeters,
        Inches,
    }
}
