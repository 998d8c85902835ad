/*
 * Keeps one in-memory map of shared computers, keyed by unique id and compared case-insensitively,
 * and hands them out to owners. The whole set is written through a persistence provider. Owners
 * attach through AccuireComputer, which creates a computer and starts its installation only the
 * first time its id is seen. They detach through ReleaseComputer, which starts uninstallation only
 * when the releasing owner is the current one. Every read or swap of the map happens under
 * syncRoot, and reads return copies or arrays so callers can iterate without the lock. Load
 * replaces the map wholesale from storage, and Save, hooked to each computer's Committing event,
 * writes a snapshot back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UAVR;
using UAVR.AgentStatuses;
using UAVRServer.ManagedObjectManagement;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;
using UAVRServer.Persistence;

namespace UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry
{
    public class GlobalComputerRegistry : IComputerRegistry
    {
        /// <summary>
        /// Used only by Load, which reads every stored record, and by Save, which writes the full
        /// list at once.
        /// </summary>
        private readonly IPersistenceProvider<SharedComputerRegistryRecord> persistenceProvider;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Not readonly because Load swaps in a whole new dictionary. The case-insensitive comparer
        /// makes ids "PC1" and "pc1" one entry.
        /// </summary>
        private IDictionary<string, SharedComputer> computersById = new Dictionary<string, SharedComputer>(StringComparer.InvariantCultureIgnoreCase);

        public GlobalComputerRegistry(IPersistenceProvider<SharedComputerRegistryRecord> provider)
        {
            persistenceProvider = provider;
        }

        public IComputer AccuireComputer(ComputerIdentity computerIdentity, string ownerName, ComputerSettings settings)
        {
            // An invalid identity returns null without logging or touching the map, so callers
            // must handle a null computer.
            if (!computerIdentity.IsValid)
            {
                return null;
            }

            TraceService.GlobalRegistryLogger.Debug("AccuireComputer in GlobalComputerRegistry: ORIGINAL NAME {0}, UNIQID {1}, OWNER {2}", computerIdentity.OriginalName, computerIdentity.UniqId, ownerName);

            lock (syncRoot)
            {
                SharedComputer computer;
                // First sighting of this id: the owner is set up before StartInstallation so that
                // CurrentOwner reflects the owner just registered.
                if (!computersById.TryGetValue(computerIdentity.UniqId, out computer))
                {
                    computer = new SharedComputer(computerIdentity.UniqId);
                    computer.SetupOwner(ownerName, settings);
                    computer.InstallInfo.StartInstallation(computer.CurrentOwner.Data);
                    // Save is hooked only when the computer is created (here or in Load), so a
                    // repeat acquire never subscribes it twice.
                    computer.Committing += Save;
                    computersById[computerIdentity.UniqId] = computer;
                }
                else
                {
                    // A known id gets no new installation; only the owner registration runs, and
                    // the existing install state is kept.
                    computer.SetupOwner(ownerName, settings);
                }

                TraceService.GlobalRegistryLogger.Debug("AccuireComputer in GlobalComputerRegistry: ORIGINAL NAME {0}, UNIQID {1}, OWNER {2}, SUCCESS", computerIdentity.OriginalName, computerIdentity.UniqId, ownerName);

                return computer;
            }
        }
        
        public void UpdateComputerSettings(ComputerIdentity computerIdentity, string ownerName, ComputerSettings settings)
        {
            if (!computerIdentity.IsValid)
            {
                return;
            }

            lock (syncRoot)
            {
                SharedComputer computer;
                // Unknown ids are ignored here, whereas AccuireComputer would create the computer.
                if (computersById.TryGetValue(computerIdentity.UniqId, out computer))
                {
                    computer.SetupOwner(ownerName, settings);
                }
            }
        }

        public IEnumerable<IComputer> GetComputersForOwner(string ownerName)
        {
            lock (syncRoot)
            {
                var result = new List<IComputer>();
                // Computers hands back a copy of the values, and the result goes out as an array,
                // so callers never hold a live view of the map.
                foreach (var computer in Computers)
                {
                    if (computer.HasOwner(ownerName))
                    {
                        result.Add(computer);
                    }
                }

                return result.ToArray();
            }
        }
        
        public void ReleaseComputer(IComputer computer, string ownerName)
        {
            TraceService.GlobalRegistryLogger.Debug("ReleaseComputer in GlobalComputerRegistry: NAME {0}, UNIQID {1}, OWNER {2}", computer.State.ComputerName, computer.ComputerUniqId, ownerName);

            lock (syncRoot)
            {
                SharedComputer serverComputer;
                // An unknown id does nothing beyond the two log lines.
                if (computersById.TryGetValue(computer.ComputerUniqId, out serverComputer))
                {
                    // This return leaves the whole method, so the SUCCESS and RETURN log lines
                    // below are skipped.
                    if (serverComputer.CurrentOwner == null)
                        return;

                    // Only the current owner starts uninstallation; a queued owner behind it is
                    // just dropped and the install state is left alone.
                    if (serverComputer.IsCurrentOwner(ownerName)) //if we dont found it now we shouldnt start uninstall
                    {
                        serverComputer.InstallInfo.StartUnInstallation(serverComputer.CurrentOwner.Data);
                        TraceService.GlobalRegistryLogger.Debug("  GlobalComputerRegistry: COMPUTER {0} - {1}, STARTED UNINSTALATION", computer.State.ComputerName, computer.ComputerUniqId);
                    }

                    // Runs whether or not the owner was current, so the next queued owner, if any,
                    // may become current.
                    serverComputer.RemoveOwner(ownerName);

                    TraceService.GlobalRegistryLogger.Debug("ReleaseComputer in GlobalComputerRegistry: NAME {0}, UNIQID {1}, OWNER {2}, SUCCESS",  computer.State.ComputerName, computer.ComputerUniqId, ownerName);
                }
            }

            // Logged after the lock is released, reading the passed computer's State again.
            TraceService.GlobalRegistryLogger.Debug("ReleaseComputer RETURN NAME {0}, UNIQID {1}, OWNER {2}", computer.State.ComputerName, computer.ComputerUniqId, ownerName);
        }

        public void ClearOrfan()
        {
            lock (syncRoot)
            {
                var unregisteredComputerKeys = new List<string>();
                // Picks computers with no current owner whose installation status is anything
                // other than InNotInstalled; computers in that status stay even when ownerless.
                foreach (var e in Computers.Where(x => x.CurrentOwner == null && x.InstallInfo.State.Status != InstallationStatus.InNotInstalled))
                {
                    TraceService.GlobalRegistryLogger.Debug("ClearOrfan: COMPUTER {0}", e.ComputerUniqId);
                    unregisteredComputerKeys.Add(e.ComputerUniqId);
                }

                // Keys are gathered first and removed in a second pass. Removed computers keep
                // their Committing subscription.
                foreach (var e in unregisteredComputerKeys)
                {
                    computersById.Remove(e);
                }
            }
        }

        /// <summary>
        /// Each read builds a new list; changing it does not change the registry, but the
        /// SharedComputer objects in it are the shared instances.
        /// </summary>
        public ICollection<SharedComputer> Computers
        {
            get
            {
                lock (syncRoot)
                {
                    return new List<SharedComputer>(computersById.Values);
                }
            }
        }

        public void Load()
        {
            // Built without the lock; the lock is taken only for the swap below, so readers see
            // either the old map or the complete new one.
            var newComputersDictionary = new Dictionary<string, SharedComputer>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var item in persistenceProvider.Load())
            {
                // Initial install settings come from the record's install name and account; the
                // source tag is copied as stored.
                var computer = new SharedComputer(item.UniqID, item.GetAgentState(), new ComputerSettings
                {
                    ComputerName = item.InstallInfoRecord.ComputerName, 
                    Account = item.InstallInfoRecord.Account
                }) { ComputerSource = item.ComputerSource };

                computer.Committing += Save;

                // Owners are replayed in the order the record lists them, as Save stored them from
                // the computer's Owners.
                foreach (var owner in item.Owners)
                {
                    computer.SetupOwner(
                        owner.Name,
                        new ComputerSettings
                        {
                            ComputerName = owner.ComputerName, 
                            Account = owner.Account, 
                            SourceType = owner.SourceType
                        });
                }

                TraceService.GlobalRegistryLogger.Debug("Loading UNIQID {0}, Owner {1}, STATE {2}, InstallInfo {3}",
                    computer.ComputerUniqId,
                    computer.CurrentOwner == null ? "NULL" : computer.CurrentOwner.OwnerName,
                    computer.InstallInfo.State.ToString(),
                    computer.State.ToString());

                // If two stored ids differ only in case, the later record replaces the earlier
                // one.
                newComputersDictionary[computer.ComputerUniqId] = computer;
            }

            lock (syncRoot)
            {
                computersById = newComputersDictionary;
            }
        }

        public void Save()
        {
            List<SharedComputerRegistryRecord> persistentComputer;
            // The snapshot is taken under the lock and the provider write happens after it is
            // released, so storage I/O does not block other registry calls.
            lock (syncRoot)
            {
                persistentComputer = computersById.Values.Select(x => new SharedComputerRegistryRecord(x.ComputerUniqId, x.Owners, x.InstallInfo.Settings, x.State) { ComputerSource = x.ComputerSource }).ToList();
            }
            persistenceProvider.Save(persistentComputer);
        }

        public SharedComputer[] GetFiltered(Func<IComputer, bool> predicat)
        {
            lock (syncRoot)
            {
                // The predicate runs while syncRoot is held, so a slow predicate stalls every
                // other registry call.
                return computersById.Values.Where(x=>predicat(x)).ToArray();
            }
        }

        public IComputer GetComputerByUniqId(string uniqId)
        {
            lock (syncRoot)
            {
                SharedComputer computer;
                // Returns null for an unknown id.
                return computersById.TryGetValue(uniqId, out computer) ? computer : null;
            }
        }

        public IComputer GetComputerByName(string name)
        {
            lock (syncRoot)
            {
                // Linear scan with an exact, case-sensitive match on the install settings' name,
                // not the id; the first match in dictionary order wins.
                foreach (var computeKeyValue in computersById)
                {
                    SharedComputer computer = computeKeyValue.Value;
                    if (computer.InstallInfo.Settings.ComputerName == name)
                        return computeKeyValue.Value;
                }
                return null;
            }
        }
    }
}
