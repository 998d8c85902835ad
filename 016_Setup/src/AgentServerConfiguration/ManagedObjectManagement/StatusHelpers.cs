/*
 * Turns an agent's monitored Status into a status key string and then into display text.
 * CurrentWorkingStatus runs a fixed decision order: it checks for a missing status, then
 * identification, then ownership, then the installation operation type and its outcome.
 * DetailsText takes the resulting key and picks a resource caption, adding agent timestamps,
 * installation messages or the outdated threshold to it. The two methods are linked only by the
 * key strings, so a key returned by the first must have a matching case in the second, or the text
 * falls back to "NoStatus".
 */
using System;
using System.Text;
using UAVR.AgentStatuses;
using UAVR.ServerLib.AgentStatuses;
using UAVRServer.ManagedObjectManagement;
using UAVRServer.Properties;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace UavrServer.ManagedObjectManagement
{
    internal static class StatusHelpers
    {
        /// <summary>
        /// Order matters: "Duplicate" is tested before any installation state, and "Disabled" and
        /// "Outdated" are tested only after a completed install.
        /// </summary>
        public static string CurrentWorkingStatus(Status monitoredStatus, string ownershipToken, IAgentStatusByConfigResolver resolver)
        {
            if (monitoredStatus == null)
            {
                return "NoStatus";
            }
            if (!monitoredStatus.HasInstallationInfo)
            {
                // Without installation info the key depends only on whether the computer is
                // identified.
                if (!monitoredStatus.ComputerState.IsIdentified)
                {
                    return "NotIdentified";
                }
                return "NeedInstallation";
            }
            else
            {
                // If IsOwnedBy returns true for the given token, the key is "Duplicate" whatever
                // the installation state is.
                if (monitoredStatus.IsOwnedBy(ownershipToken))
                {
                    return "Duplicate";
                }
                if (monitoredStatus.AgentState.InstallationState.Type == InstallationOperationType.Install)
                {
                    if (monitoredStatus.AgentState.InstallationState.Status == InstallationStatus.Pending)
                    {
                        return "InstallationPending";
                    }
                    if (monitoredStatus.AgentState.InstallationState.Status == InstallationStatus.Failed)
                    {
                        return "InstallationFailed";
                    }
                    if (monitoredStatus.AgentState.InstallationState.Status == InstallationStatus.Completed)
                    {
                        // Example: a completed install that is not disabled, and that the resolver
                        // reports as out of date, gives "Outdated"; if the resolver does not
                        // report it out of date, it gives "Running".
                        if (monitoredStatus.IsDisabled)
                        {
                            return "Disabled";
                        }
                        if (resolver.IsAgentOutDated(monitoredStatus.AgentState))
                        {
                            return "Outdated";
                        }
                        return "Running";
                    }
                }
                else if (monitoredStatus.AgentState.InstallationState.Type == InstallationOperationType.UnInstall)
                {
                    if (monitoredStatus.AgentState.InstallationState.Status == InstallationStatus.Pending)
                    {
                        return "UnInstallationPending";
                    }
                    if (monitoredStatus.AgentState.InstallationState.Status == InstallationStatus.Failed)
                    {
                        return "UnInstallationFailed";
                    }
                    if (monitoredStatus.AgentState.InstallationState.Status == InstallationStatus.Completed)
                    {
                        return "UnInstallationComplete";
                    }
                }
                else if (monitoredStatus.AgentState.InstallationState.Type == InstallationOperationType.Upgrade)
                {
                    if (monitoredStatus.AgentState.InstallationState.Status == InstallationStatus.Pending)
                    {
                        return "UpgradePending";
                    }
                    if (monitoredStatus.AgentState.InstallationState.Status == InstallationStatus.Failed)
                    {
                        return "UpgradeFailed";
                    }
                }
                return "NoStatus";
            }
        }

        public static string DetailsText(string statusKey, Status monitoredStatus, IAgentStatusByConfigResolver resolver)
        {
            // Unknown keys and "NoStatus" itself both return the literal "NoStatus" rather than a
            // resource string.
            switch (statusKey)
            {
                case "NotIdentified":
                    return Resources.UnIdentified;
                case "NeedInstallation":
                    return Resources.Identified;
                case "Duplicate":
                    return Resources.Duplicate;
                case "Disabled":
                    return FormatRunningDetails(Resources.Disabled, monitoredStatus);
                case "Running":
                    return FormatRunningDetails(Resources.Running, monitoredStatus);
                case "Outdated":
                    return FormatOutdatedDetails(Resources.Outdated, monitoredStatus, resolver);
                case "InstallationFailed":
                    return AppendMessageDetails(Resources.InstallationFailed, monitoredStatus);
                case "InstallationPending":
                    return AppendMessageDetails(Resources.InstallationPending, monitoredStatus);
                case "UnInstallationPending":
                    return AppendMessageDetails(Resources.UnInstallationPending, monitoredStatus);
                case "UnInstallationFailed":
                    return AppendMessageDetails(Resources.UnInstallationFailed, monitoredStatus);
                case "UnInstallationComplete":
                    return Resources.UnInstallationComplete;
                case "UpgradePending":
                    return AppendMessageDetails(Resources.UpgradePending, monitoredStatus);
                case "UpgradeFailed":
                    return AppendMessageDetails(Resources.UpgradeFailed, monitoredStatus);
                default:
                    return "NoStatus";
            }
        }

        public static string FormatOutdatedDetails(string formatString, Status monitoredStatus, IAgentStatusByConfigResolver resolver)
        {
            // The format string gets the threshold as TotalMinutes, a double, so a 1.5 hour
            // threshold fills {0} with 90.
            TimeSpan agentOutdatedThreshold = resolver.GetAgentOutdatedThreshold(monitoredStatus.AgentState);
            return string.Format(formatString, agentOutdatedThreshold.TotalMinutes);
        }

        private static string FormatRunningDetails(string caption, Status monitoredStatus)
        {
            // The caption always comes first; each timestamp line is added only when AgentState
            // exists and that value is set.
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(caption);
            if (monitoredStatus.AgentState != null)
            {
                if (monitoredStatus.AgentState.LastConfigurationUpdateTime.HasValue)
                {
                    var value = monitoredStatus.AgentState.LastConfigurationUpdateTime.Value;
                    // Short date and time use the current culture, so the text differs between
                    // locales.
                    stringBuilder.AppendLine(string.Format("Last configuration update: {0} {1}", value.ToShortDateString(),
                        value.ToShortTimeString()));
                }
                if (monitoredStatus.AgentState.LastSessionDownloadTime.HasValue)
                {
                    var value2 = monitoredStatus.AgentState.LastSessionDownloadTime.Value;
                    stringBuilder.AppendLine(string.Format("Last session download time: {0} {1}", value2.ToShortDateString(),
                        value2.ToShortTimeString()));
                }
            }
            return stringBuilder.ToString();
        }

        private static string AppendMessageDetails(string caption, Status monitoredStatus)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(caption);
            // Installation messages are read only when HasInstallationInfo is true; otherwise only
            // the caption line is returned.
            if (monitoredStatus.HasInstallationInfo)
            {
                if (monitoredStatus.AgentState.InstallationState.Messages.Length > 0)
                {
                    foreach (var text in monitoredStatus.AgentState.InstallationState.Messages)
                    {
                        // One "Message: ..." line is added per installation message, in array
                        // order.
                        stringBuilder.AppendLine(string.Format("Message: {0}", text));
                    }
                }
            }
            return stringBuilder.ToString();
        }
    }
}
