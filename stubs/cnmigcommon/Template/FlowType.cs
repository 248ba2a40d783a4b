// Stand-in for the host application: how the auto layout hands the photos out.
namespace Selnevel.VeinApp.Helper.Template
{
    public enum FlowType
    {
        None,
    }
}
