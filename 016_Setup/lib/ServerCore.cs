// The UAVR server's core settings and loggers (namespace UAVR), missing from the tree: written from their callers in 016.
// ServerEngineConfiguration reads each setting from the service's app.config through AppConfigProvider, else its default.
using System;
using System.Globalization;
using UAVR.Common;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("016_Setup.Tests")]

namespace UAVR
{
    public class ServerEngineConfiguration
    {
        private static readonly ServerEngineConfiguration instance = new ServerEngineConfiguration(new AppConfigProvider());
        private readonly IServerEngineConfigurationProvider provider;

        public ServerEngineConfiguration(IServerEngineConfigurationProvider provider)
        {
            this.provider = provider;
        }

        public static ServerEngineConfiguration Instance { get { return instance; } }

        public int AdditionalWorkersCount { get { return (int)Number("AdditionalWorkersCount", 2); } }
        public long WCFMaxReceivedMessageSize { get { return Number("WCFMaxReceivedMessageSize", 1024 * 1024); } }
        public TimeSpan AgentInstallationTaskInterval { get { return Time("AgentInstallationTaskInterval", TimeSpan.FromMinutes(1)); } }
        public TimeSpan ComputerSourceRefreshInterval { get { return Time("ComputerSourceRefreshInterval", TimeSpan.FromMinutes(10)); } }
        public TimeSpan ConfigBasedTaskEnabledCheckInteval { get { return Time("ConfigBasedTaskEnabledCheckInteval", TimeSpan.FromMinutes(1)); } }
        public TimeSpan RegistryBasedTaskEnabledCheckInteval { get { return Time("RegistryBasedTaskEnabledCheckInteval", TimeSpan.FromMinutes(1)); } }
        public TimeSpan ConfigurationCheckInterval { get { return Time("ConfigurationCheckInterval", TimeSpan.FromSeconds(30)); } }
        public TimeSpan DefaultReDeferrPeriod { get { return Time("DefaultReDeferrPeriod", TimeSpan.FromMinutes(1)); } }
        public TimeSpan DeferredTaskReadyCheckInterval { get { return Time("DeferredTaskReadyCheckInterval", TimeSpan.FromSeconds(1)); } }
        public TimeSpan EventlogMessageSkipDuplicationInterval { get { return Time("EventlogMessageSkipDuplicationInterval", TimeSpan.FromHours(1)); } }
        public TimeSpan InstallationRetryingPeriod { get { return Time("InstallationRetryingPeriod", TimeSpan.FromMinutes(30)); } }
        public TimeSpan MailTaskRescheduleOnSuccess { get { return Time("MailTaskRescheduleOnSuccess", TimeSpan.FromMinutes(1)); } }
        public TimeSpan ManagedObjectTaskFailDelay { get { return Time("ManagedObjectTaskFailDelay", TimeSpan.FromMinutes(5)); } }
        public TimeSpan SessionReplicationRescheduleOnSuccess { get { return Time("SessionReplicationRescheduleOnSuccess", TimeSpan.FromMinutes(1)); } }
        public TimeSpan WorkersCorrectStopTimeout { get { return Time("WorkersCorrectStopTimeout", TimeSpan.FromSeconds(10)); } }
        public TimeSpan WorkersInteruptTimeout { get { return Time("WorkersInteruptTimeout", TimeSpan.FromSeconds(5)); } }

        private TimeSpan Time(string name, TimeSpan defaultValue)
        {
            TimeSpan value;
            return TimeSpan.TryParse(provider.GetRawData(name), CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        private long Number(string name, long defaultValue)
        {
            long value;
            return long.TryParse(provider.GetRawData(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }

    /// <summary>The server's loggers, one per subsystem (log4net loggers, configured by the service's app.config).</summary>
    public static class TraceService
    {
        public static readonly ILogger CommonLogger = new CommonLogger("UAVRServer");
        public static readonly ILogger AgentRequestLogger = new CommonLogger("UAVRServer.AgentRequest");
        public static readonly ILogger CommonRemoteRequestsLogger = new CommonLogger("UAVRServer.RemoteRequests");
        public static readonly ILogger ComputerCollectionLogger = new CommonLogger("UAVRServer.ComputerCollection");
        public static readonly ILogger ConfigurationLogger = new CommonLogger("UAVRServer.Configuration");
        public static readonly ILogger GlobalRegistryLogger = new CommonLogger("UAVRServer.GlobalRegistry");
        public static readonly ILogger InstallationInfoLogger = new CommonLogger("UAVRServer.InstallationInfo");
        public static readonly ILogger InstallationTaskLogger = new CommonLogger("UAVRServer.InstallationTask");
        public static readonly ILogger LoadSessionsLogger = new CommonLogger("UAVRServer.LoadSessions");
        public static readonly ILogger ManagedObjectCollectionLogger = new CommonLogger("UAVRServer.ManagedObjectCollection");
        public static readonly ILogger ReportMailTaskLogger = new CommonLogger("UAVRServer.ReportMailTask");
        public static readonly ILogger RetentionTaskLogger = new CommonLogger("UAVRServer.RetentionTask");
        public static readonly ILogger SessionReplicationTaskLogger = new CommonLogger("UAVRServer.SessionReplicationTask");
        public static readonly ILogger TaskLogger = new CommonLogger("UAVRServer.Tasks");
    }
}

namespace UAVR.Common
{
    /// <summary>The server logs an exception with its inner exceptions' messages.</summary>
    public static class LoggerExtensions
    {
        public static void ErrorInner(this ILogger logger, string message, Exception exception)
        {
            logger.Error(message + Inner(exception), exception);
        }

        public static void FatalInner(this ILogger logger, string message, Exception exception)
        {
            logger.Fatal(message + Inner(exception), exception);
        }

        private static string Inner(Exception exception)
        {
            string text = string.Empty;
            for (Exception e = exception?.InnerException; e != null; e = e.InnerException)
                text += " <- " + e.Message;
            return text;
        }
    }
}

namespace UAVR.Tasks.SessionRetention
{
    /// <summary>When the retention of a managed object's sessions and videos last ran.</summary>
    [Serializable]
    public class RetentionState
    {
        public DateTime LastSessionRetentionDate;
        public DateTime LastVideoRetentionDate;
    }
}
