using UAVR.ManagedObjectManagement.ComputerManagement.Installation;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVR.ServerLib.AgentStatuses;

namespace UavrServer.ManagedObjectManagement.ComputerManagement
{
	public interface IComputer
	{
		string ComputerUniqID { get; }
        
		/// <summary>
		/// Gets the first ownership
		/// </summary>
		Owner<ComputerSettings> CurrentOwner { get; }

		bool IsCurrentOwner(string ownerName);

		/// <summary>
		/// Comming changes
		/// </summary>
		void Commit();

		IInstallableItem InstallInfo { get; }

		/// <summary>
		/// Carries the connection, configuration-update and session-download times plus an
		/// InstallationState, the same values SharedComputerRegistryRecord persists.
		/// </summary>
		AgentState State { get; }

		/// <summary>
		/// Registration of last Connection time
		/// </summary>
		void RegisterConnection();

		/// <summary>
		/// Registration of last Configuration Update time
		/// time
		/// </summary>
		void RegisterConfigurationUpdate();

		/// <summary>
		/// Registration of last Session download
		/// time
		/// </summary>
		void RegisterSessionDownload();
	
	}
}
