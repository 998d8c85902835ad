/*
 * Contract for an item whose installation state and settings can be read, which starts an install,
 * upgrade or uninstall with given settings and then completes or fails.
 */
using UAVR.ServerLib.AgentStatuses;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry;

namespace UAVR.ManagedObjectManagement.ComputerManagement.Installation
{
	public interface IInstallableItem
	{
		InstallationState State { get; }
        ComputerSettings Settings { get; }

		void StartInstallation(ComputerSettings settings);

		void StartUpgrade(ComputerSettings settings);

		void StartUnInstallation(ComputerSettings settings);

		void Complete();

		void Fail(string message);
	}
}
