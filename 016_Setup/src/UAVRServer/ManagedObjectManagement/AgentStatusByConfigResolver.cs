/*
 * Answers per-agent questions from the most recent UavrServerConfiguration: whether the agent's
 * owning managed object is enabled and whether the agent has been silent too long.
 * ReconfigurationTask supplies the configuration as an IConfigurableItem, and a lock guards the
 * swap against readers on other threads. Until the first configuration arrives, or when an agent
 * has no owner or no matching definition, lookups return null. The result then defaults to not
 * enabled with a one-hour threshold.
 */
using Ellavan.UAVR.ServerLib.Configuration;
using UAVR.AgentStatuses;
using UAVR.Common;
using UAVR.Common.Helpers;
using UAVRServer.Interfaces.ConfigurationTrackerClient;
using System;

namespace UAVRServer.ManagedObjectManagement
{
    public class AgentStatusByConfigResolver : IConfigurableItem, IAgentStatusByConfigResolver
    {
        private UavrServerConfiguration configuration;

        /// <summary>
        /// Guards the configuration reference, so Reconfigure and GetManagedObject never overlap.
        /// </summary>
        private readonly object configurationLockObject = new object();

        private readonly ILogger logger;

        public AgentStatusByConfigResolver(ILogger logger)
        {
            this.logger = logger;
        }

        public void Reconfigure(UavrServerConfiguration config)
        {
            lock (this.configurationLockObject)
            {
                this.configuration = config;
            }
        }

        /// <summary>
        /// Returns false when no managed object definition matches the agent's owner.
        /// </summary>
        public bool IsAgentEnabled(UAVR.ServerLib.AgentStatuses.AgentState agentState)
        {
            bool result = false;
            Ellavan.UAVR.ServerLib.Configuration.ManagedObjectDefinition managedObject = this.GetManagedObject(agentState);
            if (managedObject != null)
            {
                result =  managedObject.ServerConfiguration.configurationEnabled;
            }

            return result;
        }

        /// <summary>
        /// An agent that never connected counts as outdated only when its installation is Complete,
        /// measured from CompleteTime; otherwise it is never outdated. Example:
        /// sessionReportInterval 300000 ms gives a 10-minute threshold, so an agent last seen at
        /// 10:00 becomes outdated after 10:10 local time.
        /// </summary>
        public bool IsAgentOutDated(UAVR.ServerLib.AgentStatuses.AgentState agentState)
        {
            TimeSpan agentOutdatedThreshold = this.GetAgentOutdatedThreshold(agentState);

            DateTime? latestAgentConnectionTime = agentState.LastConnectionTime;
            if (!latestAgentConnectionTime.HasValue)
            {
                if (agentState.InstallationState != null
                    && agentState.InstallationState.Status == InstallationStatus.Complete)
                {
                    latestAgentConnectionTime = agentState.InstallationState.CompleteTime + agentOutdatedThreshold;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                latestAgentConnectionTime = agentState.LastConnectionTime + agentOutdatedThreshold;
            }

            DateTime currentTime = DateTime.Now;
            if (latestAgentConnectionTime < currentTime)
            {
                return true;
            }

            return false;
        }

        public TimeSpan GetAgentOutdatedThreshold(UAVR.ServerLib.AgentStatuses.AgentState agentState)
        {
            TimeSpan oneHour = TimeSpan.FromHours(1);

            Ellavan.UAVR.ServerLib.Configuration.ManagedObjectDefinition managedObject = this.GetManagedObject(agentState);
            if (managedObject != null)
            {
                // The threshold is two report intervals, read in milliseconds.
                oneHour = TimeSpan.FromMilliseconds((double)(managedObject.ServerConfiguration.sessionReportInterval * 2));
            }

            return oneHour;
        }

        private Ellavan.UAVR.ServerLib.Configuration.ManagedObjectDefinition GetManagedObject(UAVR.ServerLib.AgentStatuses.AgentState agentState)
        {
            Ellavan.UAVR.ServerLib.Configuration.ManagedObjectDefinition result = null;
            // An empty or null owner skips the lookup entirely, so such agents get the defaults.
            if (!string.IsNullOrEmpty(agentState.CurrentOwner))
            {
                lock (this.configurationLockObject)
                {
                    if (this.configuration != null)
                    {
                        result = this.configuration.Find(agentState.CurrentOwner);
                    }                    
                }
            }
            return result;
        }

        public void PerformReconfiguration(UavrServerConfiguration uavrServerConfiguration)
        {
            logger.Debug("Enter");

            // DoSafe receives an error callback, and its boolean result decides whether the
            // success message is logged.
            bool reconfigured = SafeMethodHelper.DoSafe(this.Reconfigure, uavrServerConfiguration, x=>logger.Error("Reconfiguration error", x));

            if (reconfigured)
            logger.Info("Reconfiguration finished");
        }
    }
}
