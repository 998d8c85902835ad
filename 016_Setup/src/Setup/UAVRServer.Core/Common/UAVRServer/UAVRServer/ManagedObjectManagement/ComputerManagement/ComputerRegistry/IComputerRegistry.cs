/*
 * Tracks computers that named owners acquire, update and release by identity. Lookups go by owner,
 * unique id, name or predicate, and GetFiltered returns its matches as an array. Load and Save act
 * on the registry as a whole, and ClearOrfan is a separate cleanup call.
 */
namespace UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry
{
    using System;
    using System.Collections.Generic;

    using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;

    using UavrServer.ManagedObjectManagement.ComputerManagement;

    public interface IComputerRegistry
    {
        IComputer AccuireComputer(ComputerIdentity computerIdentity, string ownerName, ComputerSettings settings);

        void UpdateComputerSettings(ComputerIdentity computerIdentity, string ownerName, ComputerSettings settings);

        void ReleaseComputer(IComputer computer, string ownerName);

        IEnumerable<IComputer> GetComputersForOwner(string ownerName);

        void Load();

        void Save();

        SharedComputer[] GetFiltered(Func<IComputer, bool> predicat);

        void ClearOrfan();

        IComputer GetComputerByUniqId(string uniqId);

        IComputer GetComputerByName(string name);
    }
}
