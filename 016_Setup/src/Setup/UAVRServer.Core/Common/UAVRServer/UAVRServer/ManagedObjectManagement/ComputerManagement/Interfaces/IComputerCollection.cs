namespace UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces
{
	#region Using Directives

	using System;
    using System.Collections.Generic;

	using UAVR.ServerLib.AgentStatuses;

	#endregion

	public interface IComputerCollection : IDisposable
	{
		/// <summary>
		/// A snapshot of current computer collection states. Each state is immutable.
		/// </summary>
        IDictionary<string, AgentState> AgentStatesSnapshot { get; }

        void ForceRemove(string uniqId);

        /// <summary>
        /// Takes the full new list of monitored computers, which GetCurrentComputerList then
        /// returns.
        /// </summary>
        void ChangeMonitoredComputers(ComputerDefinition[] newComputers);

        ComputerDefinition[] GetCurrentComputerList();
	}
}
