/*
 * Contract for a registry that hands computers to named owners: acquire by identity with owner
 * settings, update those settings and release. Computers can be looked up by owner, by predicate
 * or by unique id. Load and Save handle persistence.
 */
using System;
using System.Xml.Serialization;
using UAVR.Common;
using UavrServer.ManagedObjectManagement.ComputerManagement;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;
using UAVR.ManagedObjectManagement.ComputerManagement.Installation;
using UAVR.ManagedObjectManagement;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UavrServer.lib.Configuration;

namespace UavrServer.ComputerRegistry
{
	public interface IComputerRegistry
	{
		IComputer AccuireComputer(ComputerIdentity computerIdentity, string ownerName, ComputerSettings settings);

		void UpdateComputerSettings(ComputerIdentity computerIdentity, string ownerName, 
			ComputerSettings settings);
		
		void ReleaseComputer(IComputer computer, string ownerName);

		IComputer[] GetComputersForOwner(string ownerName);

		void Load();

		void Save();

        IComputer[] GetFiltered(Func<IComputer, bool> predicat);

		void ClearOrfan();

		IComputer GetComputerByUniqID(string uniqID); 
	}
}
