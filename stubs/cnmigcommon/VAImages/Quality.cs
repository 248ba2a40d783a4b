// Stand-in for the host application: how finely a picture is shown (a quick look or full quality).
namespace Selnevel.VeinApp.Common.VAImages
{
    public enum Quality
    {
        Look,
        High,
        Low = Look,
    }
}
