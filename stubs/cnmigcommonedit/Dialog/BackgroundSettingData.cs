// Stand-in for the host application: the background setting of a page.
namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog
{
    public class BackgroundSettingData
    {
        public BackgroundSettingData Clone()
        {
            return (BackgroundSettingData)MemberwiseClone();
        }
    }
}
