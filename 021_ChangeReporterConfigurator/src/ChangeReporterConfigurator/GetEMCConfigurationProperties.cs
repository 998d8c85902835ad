using sessioninterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    /// <summary>
    /// The console settings that the providers' install and upgrade actions read.
    /// </summary>
    public class GetEMCConfigurationProperties : INCMInstallationHelper
    {
        public string Configuration_Settings_RepositorySettings_StoreDataPath
        {
            get
            {
                ChangeReporterConfigurator configurator = new ChangeReporterConfigurator();
                configurator.Load();
                return configurator.Configuration.Settings.RepositorySettings.StoreDataPath;
            }
        }
    }
}
