using System;
using UAVR.AgentStatuses;
using UAVR.ServerLib.AgentStatuses;

namespace EllaVan.UAVRProvider.AgentStatuses
{
    /// <summary>
    /// The agents view's texts for what the UAVR server reports of a computer and its agent.
    /// </summary>
    public static class AgentStatusHelpers
    {
        public static ComputerStatusEnum GetComputerStatus(Status status, string managedObjectName)
        {
            if (status == null)
                return ComputerStatusEnum.Unknown;
            if (status.IsDisabled)
                return ComputerStatusEnum.Disabled;
            if (status.HasInitialComputerInfo && !status.ComputerState.IsIdentified)
                return ComputerStatusEnum.UnIdentified;
            AgentState agent = status.AgentState;
            if (agent == null)
                return status.HasInitialComputerInfo ? ComputerStatusEnum.Identified : ComputerStatusEnum.Unknown;
            if (status.IsOwnedBy(managedObjectName))
                return ComputerStatusEnum.Duplicate;
            if (status.HasInstallationInfo)
            {
                InstallationState installation = agent.InstallationState;
                switch (installation.Type)
                {
                    case InstallationOperationType.Install:
                        if (installation.Status == InstallationStatus.Failed) return ComputerStatusEnum.InstallationFailed;
                        if (installation.Status != InstallationStatus.Completed) return ComputerStatusEnum.InstallationPending;
                        break;
                    case InstallationOperationType.Upgrade:
                        if (installation.Status == InstallationStatus.Failed) return ComputerStatusEnum.UpgradeFailed;
                        if (installation.Status != InstallationStatus.Completed) return ComputerStatusEnum.UpgradePending;
                        break;
                    case InstallationOperationType.UnInstall:
                        if (installation.Status == InstallationStatus.Failed) return ComputerStatusEnum.UnInstallationFailed;
                        if (installation.Status != InstallationStatus.Completed) return ComputerStatusEnum.UnInstallationPending;
                        return ComputerStatusEnum.UnInstallationComplete;
                }
            }
            return agent.IsOutDated ? ComputerStatusEnum.Outdated : ComputerStatusEnum.Running;
        }

        public static string GetStatusText(ComputerStatusEnum status)
        {
            return global::Strings.MonitoredComputersStrings.ResourceManager.GetString(status.ToString(), global::Strings.MonitoredComputersStrings.Culture);
        }

        public static string GetLastConnectionText(Status status)
        {
            if (status == null || status.AgentState == null || !status.AgentState.LastConnectionTime.HasValue)
                return string.Empty;
            return status.AgentState.LastConnectionTime.Value.ToLocalTime().ToString("g");
        }

        public static string GetStatusDetail(ComputerStatusEnum computerStatus, Status status)
        {
            string text = global::Strings.MonitoredComputersDetailStrings.ResourceManager.GetString(computerStatus.ToString(), global::Strings.MonitoredComputersDetailStrings.Culture);
            if (status != null && status.HasInstallationInfo && status.AgentState.InstallationState.Messages != null)
                text += Environment.NewLine + string.Join(Environment.NewLine, status.AgentState.InstallationState.Messages);
            return text;
        }
    }
}
