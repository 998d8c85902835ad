using System.IO;
using EllaVan.CommonHelper.Configuration.Paths;

namespace EllaVan.ChangeReporterConfigurator
{
    /// <summary>
    /// The names and paths of the Management Console: its files live in its install folder (the InstallPath of its
    /// product key HKLM\SOFTWARE\EllaVan\Management Console).
    /// </summary>
    public static class ConfigurationSettings
    {
        public static readonly string EllaVanManagamentConsoleName = "EllaVan Management Console";

        /// <summary>The key of the report delivery account password in the LSA private data.</summary>
        public static readonly string EllaVanManagamentConsoleSec = "EllaVanManagementConsoleSec";

        public static readonly string TopManagementScheduleTaskPrefix = "ellavan_";

        public static readonly string ReportDeliveryTaskSuffix = " Report Delivery";

        /// <summary>The scheduled task that delivers the reports of the console.</summary>
        public static readonly string EllaVanChangeReporterTaskName = TopManagementScheduleTaskPrefix + EllaVanManagamentConsoleName + ReportDeliveryTaskSuffix;

        private static readonly string ConfigFileName = "ChangeReporterConfiguration.xml";
        private static readonly string AvailableProvidersConfigFileName = "ncrmfeatures.xml";
        private static readonly string TasksRunnerFileName = "ChangeReporterTasksRunner.exe";
        private static readonly string ProvidersFolderName = "Providers";
        private static readonly string RepositoryFolderName = "Repository";

        public static string EllaVanChangeReporterConfigFilePath
        {
            get { return Path.Combine(GetChangeReporterInstallPath(), ConfigFileName); }
        }

        public static string EllaVanAvailableProvidersConfigFilePath
        {
            get { return Path.Combine(GetChangeReporterInstallPath(), AvailableProvidersConfigFileName); }
        }

        public static string EllaVanChangeReporterTasksRunnerApplication
        {
            get { return Path.Combine(GetChangeReporterInstallPath(), TasksRunnerFileName); }
        }

        public static string GetChangeReporterInstallPath()
        {
            return EMCInstallationFolder.Path;
        }

        /// <summary>The default audit archive (where the providers keep the collected data).</summary>
        public static string GetChangeReporterRepositoryPath()
        {
            return Path.Combine(GetChangeReporterInstallPath(), RepositoryFolderName);
        }

        /// <summary>The folder of the provider meta files (one XML file a provider).</summary>
        public static string GetChangeReporterProvidersRootPath()
        {
            return Path.Combine(GetChangeReporterInstallPath(), ProvidersFolderName);
        }
    }
}
