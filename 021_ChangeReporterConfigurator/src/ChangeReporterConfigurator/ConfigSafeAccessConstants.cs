/*
 * Holds the shared settings for guarded configuration access: a mutex name that MutexHelper builds
 * from a fixed GUID string, and a ten-minute timeout.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    using System;
    using EllaVan.CommonHelper;

    internal class ConfigSafeAccessConstants
    {
        private static readonly string MutexGuid = "{4FEBFEB8-CE11-4727-965E-3AB13D92ED6D}";
        public static readonly string MutexName = MutexHelper.CreateGlobalMutexName(ConfigSafeAccessConstants.MutexGuid);
        public static readonly TimeSpan Timeout = TimeSpan.FromMinutes(10);
    }
}
