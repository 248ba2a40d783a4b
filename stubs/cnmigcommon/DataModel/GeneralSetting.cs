// Stand-in for the host application: general settings (whether thumbnails show their file names:
// the stand-in host shows them).
namespace Selnevel.VeinApp.Common.DataModel
{
    public class GeneralSetting
    {
        public bool DisplayFileName { get; set; } = true;
    }
}
