/*
 * Declares a commit contract with a Committing event, and a disposable computer collection. The
 * collection exposes agent states keyed by string, removes a computer by unique id, and replaces
 * the monitored computers under one account.
 */
using System;
using System.Collections.Generic;
using UAVR.AgentLib.Interface;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;
using UAVR.ServerLib.AgentStatuses;
using UavrServer.lib.Configuration;

namespace UAVR.ManagedObjectManagement.ComputerManagement
{
    public delegate void CommitHandler();

    public interface ICommitable
    {
		event CommitHandler Committing;

        void Commit();
    }

	public interface IComputerCollection : IDisposable
	{
		IDictionary<string, AgentState> AgentStatesSnapshot { get; }

		void ForceRemove(string uniqID);

		void ChangeMonitoredComputers(ComputerDefinition[] newComputers, SecuredAccount account);
	}
}
