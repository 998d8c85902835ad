/*
 * Installation state of one computer: it starts an installation, upgrade or uninstallation with
 * given settings, exposes the current state and settings, and ends the operation with Complete or
 * Fail and a message.
 */
namespace UAVRServer.ManagedObjectManagement.ComputerManagement.Installation
{
    using UAVR.ServerLib.AgentStatuses;

    using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;

    public interface IInstallableItem
    {
        void StartInstallation(ComputerSettings settings);

        void StartUpgrade(ComputerSettings settings);

        void StartUnInstallation(ComputerSettings settings);

        InstallationState State { get; }

        ComputerSettings Settings { get; }

        void Complete();

        void Fail(string message);
    }
}
