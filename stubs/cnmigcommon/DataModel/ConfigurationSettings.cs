// Stand-in for the host application: the user's configuration (its general part).
namespace Selnevel.VeinApp.Common.DataModel
{
    public class ConfigurationSettings
    {
        public ConfigurationSettings()
        {
            GeneralSetting = new GeneralSetting();
        }

        public GeneralSetting GeneralSetting { get; set; }
    }
}
