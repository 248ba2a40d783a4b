// Stand-in for the host application: the user's settings of the application; a new
// CurrentConfigurationSettings is announced under that name.
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.Common.DataModel
{
    public class ApplicationSettingDataModel : DataModelBase
    {
        private ConfigurationSettings currentConfigurationSettings = new ConfigurationSettings();

        public ConfigurationSettings CurrentConfigurationSettings
        {
            get
            {
                return currentConfigurationSettings;
            }
            set
            {
                currentConfigurationSettings = value;
                OnPropertyChanged("CurrentConfigurationSettings");
            }
        }
    }
}
