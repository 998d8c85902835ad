/*
 * Supplies server engine configuration values by name from the application's appSettings section,
 * returning null when absent.
 */
using System.Configuration;
using Ellavan.UAVR.Threading.ConfigurationProcessor;

namespace UAVR
{
    class AppConfigProvider : IServerEngineConfigurationProvider
    {
        public string GetRawData(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }

    }

}
