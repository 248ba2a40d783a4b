// Stand-in for the host application: the quality an image was decoded at.
namespace Selnevel.VeinApp.Common.VAImages
{
    public enum Quality
    {
        Low,
        High,
    }
}
