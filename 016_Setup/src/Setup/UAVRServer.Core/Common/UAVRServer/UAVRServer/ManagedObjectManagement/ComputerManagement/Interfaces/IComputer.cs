/*
 * Defines a managed computer by its unique id, its current owner with an ownership check, its
 * install info and its agent state. The register methods record connection, configuration-update
 * and session-download events. Settable properties hold the failed flag, the next
 * installation-management time and the computer source. A parameterless CommitHandler delegate is
 * declared alongside.
 */
namespace UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces
{
    using System;

    using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
    using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;
    using UAVRServer.ManagedObjectManagement.ComputerManagement.Installation;

    using UAVR.ServerLib.AgentStatuses;

    public delegate void CommitHandler();

    public interface IComputer
    {
        string ComputerUniqId { get; }
        Owner<ComputerSettings> CurrentOwner { get; }
        bool IsCurrentOwner(string ownerName);
        void Commit();

        IInstallableItem InstallInfo { get; }

        AgentState State { get; }

        void RegisterConnection();

        void RegisterConfigurationUpdate();

        void RegisterSessionDownload();

        DateTime NextInstallationManagementTask { get; set; }

        bool IsFailed { get; set; }

        bool IsAboutToUninstall();

        string ComputerSource { get; set; }
    }
}
