// The UAVR server's common constants and helpers (namespaces Ellavan.UAVR.Common, Ellavan.UAVR.ServerLib), missing from
// the tree: written from their callers in 016.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using UAVR.Common;

namespace Ellavan.UAVR.Common
{
    public static class GlobalConstants
    {
        public const string UavrServiceEventSourceName = "UAVRServer";
        public const string EventLogLogName = "EllaVan UAVR";
        public const string UavrRegistryKey = @"SOFTWARE\EllaVan\User Activity Video Reporter";
        public const string UavrConsoleRegistryKey = @"SOFTWARE\EllaVan\User Activity Video Reporter\Console";
        public const string AgentIdRegistryValueName = "AgentId";
    }

    public static class RemoteConstants
    {
        public const string ActionLogFileName = ActionLogReader.actionLogFileName;
        public const string AgentInstallerFilesFolder = "AgentInstaller";
        public const string TempExtention = ".tmp";
    }

    public static class Consts
    {
        public const string ActionsSuffix = ActionLogReader.actionLogFileName;
        public const string PositionSuffix = ".position";
    }

    /// <summary>A daily schedule: the first start at a time of day, then every interval.</summary>
    public class SlidingSchedule
    {
        public SlidingSchedule(TimeSpan firstStartTimeOfDay, TimeSpan interval)
        {
            FirstStartTimeOfDay = firstStartTimeOfDay;
            Interval = interval;
        }

        public TimeSpan FirstStartTimeOfDay { get; private set; }

        public TimeSpan Interval { get; private set; }

        /// <summary>The first start at or after now: today's (or tomorrow's) start time of day.</summary>
        public DateTime ComputeFirstStartTime(DateTime now)
        {
            DateTime first = now.Date + FirstStartTimeOfDay;
            return first < now ? first.AddDays(1) : first;
        }

        /// <summary>The last scheduled start, counted from the first start by whole intervals, that is not after now.</summary>
        public DateTime ComputeNextStartTime(DateTime firstStart, DateTime now)
        {
            if (now <= firstStart || Interval <= TimeSpan.Zero)
                return firstStart;
            long passed = (now - firstStart).Ticks / Interval.Ticks;
            return firstStart + TimeSpan.FromTicks(passed * Interval.Ticks);
        }
    }

    /// <summary>Tells whether an agent of a version may stay: the agent installer package beside the server holds the
    /// supported version (its file version), else the server's own major.minor is.</summary>
    public class SupportedAgentVersionHolder
    {
        private readonly ILogger logger;
        private readonly string packageFolder;

        public SupportedAgentVersionHolder(ILogger logger, string packageFolder)
        {
            this.logger = logger;
            this.packageFolder = packageFolder;
        }

        public bool IsVersionSupported(Version agentVersion, Version serverVersion)
        {
            Version supported = serverVersion;
            string versionFile = Path.Combine(packageFolder, "version.txt");
            if (File.Exists(versionFile))
                Version.TryParse(File.ReadAllText(versionFile).Trim(), out supported);
            logger.Debug("Supported agent version {0}, agent {1}", supported, agentVersion);
            return agentVersion != null && supported != null && agentVersion.Major == supported.Major && agentVersion.Minor >= supported.Minor;
        }
    }
}

namespace Ellavan.UAVR.Common.Definitions
{
    public static class ActionTypeValues
    {
        public const string AuthenticationFailed = "Authentication failed";
        public const string AuthenticationSucceeded = "Authentication succeeded";
    }
}

namespace Ellavan.UAVR.Common.Helpers
{
    /// <summary>The services the server registers once for its parts to find.</summary>
    public class IServiceFactory
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static IServiceFactory Instance { get; } = new IServiceFactory();

        public void RegisterService<T>(T service)
        {
            lock (services)
                services[typeof(T)] = service;
        }

        public bool GetService<T>(out T service)
        {
            object found;
            lock (services)
            {
                bool ok = services.TryGetValue(typeof(T), out found);
                service = ok ? (T)found : default(T);
                return ok;
            }
        }
    }
}

namespace Ellavan.UAVR.ServerLib
{
    public interface ILockPolicy
    {
        void Lock(object resource);
        void Unlock(object resource);
    }

    public class MonitorResourceLock : ILockPolicy
    {
        public void Lock(object resource)
        {
            Monitor.Enter(resource);
        }

        public void Unlock(object resource)
        {
            Monitor.Exit(resource);
        }
    }
}

namespace UAVRServer.AgentInstallation
{
    using System.Net.NetworkInformation;

    public static class RemoteComputerInspector
    {
        /// <summary>A computer is online when it answers a ping.</summary>
        public static bool CheckOnline(string computerName)
        {
            try
            {
                using (Ping ping = new Ping())
                    return ping.Send(computerName, 3000).Status == IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

namespace UavrServer.lib
{
    public static class CollectionHelper
    {
        /// <summary>Splits two name sets into the names only in the old set, in both, and only in the new set.</summary>
        public static void DetermineStringSetDifference(string[] oldSet, string[] newSet, out string[] removed, out string[] same,
            out string[] added, StringComparer comparer)
        {
            IEnumerable<string> r, s, a;
            DetermineStringSetDifference(oldSet, newSet, out r, out s, out a, comparer);
            removed = r.ToArray();
            same = s.ToArray();
            added = a.ToArray();
        }

        /// <summary>The same for items: those of the new set that are in the old one count as same (the new item).</summary>
        public static void DetermineStringSetDifference<T>(IEnumerable<T> oldSet, IEnumerable<T> newSet, out IEnumerable<T> removed,
            out IEnumerable<T> same, out IEnumerable<T> added, IEqualityComparer<T> comparer = null)
        {
            comparer = comparer ?? EqualityComparer<T>.Default;
            HashSet<T> oldItems = new HashSet<T>(oldSet, comparer);
            HashSet<T> newItems = new HashSet<T>(newSet, comparer);
            removed = oldSet.Where(x => !newItems.Contains(x)).ToList();
            same = newSet.Where(x => oldItems.Contains(x)).ToList();
            added = newSet.Where(x => !oldItems.Contains(x)).ToList();
        }
    }
}

namespace Ellavan.UAVR.ServerLib.Share
{
    using Ellavan.UAVR.Common.EventLog;

    /// <summary>The video share of the session storage; 045's AuditArchiveShare creates it through WMI (Windows only).</summary>
    public class AuditArchiveShare
    {
        private readonly ILogger logger;
        private readonly ILogWriter logWriter;

        public AuditArchiveShare(ILogger logger, ILogWriter logWriter)
        {
            this.logger = logger;
            this.logWriter = logWriter;
        }

        public void CreateShareIfNeeded(string path, string shareName)
        {
            logger.Debug("Share {0} of {1}", shareName, path);
            global::UAVR.ServerLib.Share.AuditArchiveShare.EnsureShareExists(path, shareName);
        }
    }
}
