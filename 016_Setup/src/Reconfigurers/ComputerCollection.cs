/*
 * Keeps one owner's set of monitored computers in step with a computer registry, mapping each
 * computer definition to the computer object the registry returned for it.
 * ChangeMonitoredComputers compares the current keys with a new list: dropped computers are
 * released or sent into uninstallation, kept ones have their settings pushed back to the registry,
 * and new ones are acquired. Restore rebuilds the map from what the registry already holds for
 * this owner. ForceRemove and Dispose release entries without looking at installation state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UAVR;
using static UAVR.TraceService;
using UAVRServer.ManagedObjectManagement;
using UAVRServer.ManagedObjectManagement.ComputerManagement;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;
using AgentStatuses = UAVR.ServerLib.AgentStatuses;
using InstallationStatus = UAVR.AgentStatuses.InstallationStatus;
using InstallationOperationType = UAVR.AgentStatuses.InstallationOperationType;

namespace UavrServer.ManagedObjectManagement.ComputerManagement
{
    public class ComputerCollection : IComputerCollection, IDisposable
    {
        /// <summary>
        /// Keys use the dictionary's default equality for ComputerDefinition, so a kept computer
        /// stays under the definition it was first stored with.
        /// </summary>
        readonly IDictionary<ComputerDefinition, IComputer> m_Computers =
            new Dictionary<ComputerDefinition, IComputer>();

        /// <summary>
        /// Taken by ChangeMonitoredComputers, AgentStatesSnapshot, Restore and ForceRemove around
        /// their access to m_Computers.
        /// </summary>
        readonly object m_LockObject = new object();
        readonly IComputerRegistry m_Registry;
        readonly string m_OwnerName;
        /// <summary>
        /// Used only to pick, for each kept computer, the matching entry in the incoming list so
        /// the newer settings are applied.
        /// </summary>
        readonly ComputerDefinitionUniqEquality m_comparator = new ComputerDefinitionUniqEquality();

        public ComputerCollection(string name, IComputerRegistry computerRegistry)
        {
            m_OwnerName = name;
            m_Registry = computerRegistry;
        }

        /// <summary>
        /// All three passes run under one lock, so a concurrent snapshot or ForceRemove sees either
        /// the old set or the fully reconfigured one.
        /// </summary>
        public void ChangeMonitoredComputers(ComputerDefinition[] newComputers)
        {
            lock (m_LockObject)
            {
                var colReconfigurator = new ComputerCollectionReconfigurator(m_Computers.Keys, newComputers);

                DoForEach(colReconfigurator.OldItems, owner =>
                    ReleaseComputerIfNotOwner(owner, m_OwnerName)
                    );

                DoForEach(colReconfigurator.SameItems, computer =>
                                                                {
                                                                    // The incoming definition is used rather than the
                                                                    // stored key, because it carries the updated source,
                                                                    // account and source type.
                                                                    ComputerDefinition same = Array.Find(newComputers,
                                                                        definition => m_comparator.Equals(definition,
                                                                                                          computer));
                                                                    ReassignComputer(same, m_OwnerName);
                                                                }
                    );

                DoForEach(colReconfigurator.NewItems, computer =>
                                                          {
                                                              AcquireComputer(computer, m_OwnerName);
                                                          }
                    );
            }
        }

        public ComputerDefinition[] GetCurrentComputerList()
        {
            // Builds fresh ComputerDefinition instances from the six copied properties, so callers
            // changing the returned objects do not alter the dictionary keys.
            ComputerDefinition devfiniton;
            var holder = new List<ComputerDefinition>();
            foreach (var key in m_Computers.Keys)
            {
                devfiniton = key;
                holder.Add(new ComputerDefinition()
                               {
                                   Account = devfiniton.Account,
                                   InitialName = devfiniton.InitialName,
                                   SourceType = devfiniton.SourceType,
                                   LastRefreshTime = devfiniton.LastRefreshTime,
                                   ComputerIdentity = devfiniton.ComputerIdentity,
                                   ComputerSource = devfiniton.ComputerSource
                               });
            }

            return holder.ToArray();
        }

        void AcquireComputer(ComputerDefinition definition, string owner)
        {
            ComputerCollectionLogger.Debug("Acquiring computer {0}", definition);
            // A null result from the registry means the computer is not recorded at all; it is not
            // retried and is absent from later snapshots.
            var agent = m_Registry.AccuireComputer(definition.ComputerIdentity, owner, new ComputerSettings()
                                                        {
                                                            ComputerName = definition.ComputerIdentity.OriginalName,
                                                            SourceType = definition.SourceType,
                                                            Account = definition.Account
                                                        });
            var computer = agent;
            if (computer != null)
            {
                computer.ComputerSource = definition.ComputerSource;
                m_Computers[definition] = computer;
            }
        }

        /// <summary>
        /// Despite the log text, nothing is released here: the existing entry keeps its dictionary
        /// key and only its source and registry settings are refreshed.
        /// </summary>
        void ReassignComputer(ComputerDefinition definition, string owner)
        {
            // An invalid identity has no usable UniqId to match on, so the call does nothing.
            if (!definition.ComputerIdentity.IsValid)
                return;

            ComputerCollectionLogger.Debug("Releasing computer {0}", definition);

            // Matches by UniqId ignoring case, e.g. a stored "PC01" matches an incoming "pc01"; no
            // match leaves the collection unchanged.
            var oldDefinition = m_Computers.Keys.FirstOrDefault(x=>x.ComputerIdentity.UniqId.Equals(definition.ComputerIdentity.UniqId, StringComparison.InvariantCultureIgnoreCase));
            if (oldDefinition == null)
                return;

            var computer = m_Computers[oldDefinition];
            computer.ComputerSource = definition.ComputerSource;
            m_Registry.UpdateComputerSettings(definition.ComputerIdentity, owner, new ComputerSettings()
            {
                ComputerName = definition.ComputerIdentity.OriginalName,
                SourceType = definition.SourceType,
                Account = definition.Account
            });
            // A computer still listed for this owner whose last uninstall has stopped is
            // reinstalled with the current owner's data.
            var agentState = computer.InstallInfo.State;
            if (computer.IsCurrentOwner(owner) &&
                agentState.Status == InstallationStatus.Stopped && agentState.Type == InstallationOperationType.Uninstall)
                computer.InstallInfo.StartInstallation(computer.CurrentOwner.Data);
        }

        void DoForEach<T>(IEnumerable<T> items, Action<T> action)
        {
            foreach (T key in items)
            {
                action.Invoke(key);
            }
        }

        /// <summary>
        /// When another owner now holds the computer it is simply released; otherwise the outcome
        /// depends on the installation state checked below.
        /// </summary>
        void ReleaseComputerIfNotOwner(ComputerDefinition definition, string owner)
        {
            ComputerCollectionLogger.Debug("Releasing computer {0}", definition);
            var computer = m_Computers[definition];
            if(!computer.IsCurrentOwner(owner))
                ReleaseComputer(definition, owner);
            else
            {
                var state = computer.InstallInfo.State;

                // An uninstall already running or stopping is left to finish; the entry stays in
                // the map until a later call releases it.
                if (
                    state.Type == InstallationOperationType.Uninstall
                    && (state.Status == InstallationStatus.Started
                        || state.Status == InstallationStatus.Stopping))
                {
                    return;
                }

                // Groups as (Install or InstallVerify while Started) or (Uninstall while Stopped);
                // both cases release immediately without starting an uninstall.
                if (
                    (state.Type == InstallationOperationType.Install ||
                    state.Type == InstallationOperationType.InstallVerify) &&
                    (state.Status == InstallationStatus.Started) ||
                    (state.Type == InstallationOperationType.Uninstall && state.Status == InstallationStatus.Stopped))
                {
                    ReleaseComputer(definition, owner);
                    return;
                }
                
                // Any other state starts an uninstall and keeps the entry, so a later
                // reconfiguration without this computer reaches the Uninstall-Stopped branch and
                // releases it.
                computer.InstallInfo.StartUnInstallation(computer.CurrentOwner.Data);
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException if the definition is absent; the
        /// registry is told before the local entry is dropped.
        /// </summary>
        void ReleaseComputer(ComputerDefinition definition, string owner)
        {
            var agent = m_Computers[definition];
            m_Registry.ReleaseComputer(agent, owner);
            m_Computers.Remove(definition);
        }

        public IDictionary<string, AgentStatuses.AgentState> AgentStatesSnapshot
        {
            get
            {
                lock (m_LockObject)
                {
                    // Entries with invalid identities are skipped; ToDictionary throws if two
                    // states share a UniqId differing only in case, such as "A1" and "a1".
                    return m_Computers
                        .Where(x => x.Key.ComputerIdentity.IsValid)
                        .Select(x => x.Value.State)
                        .ToDictionary(x => x.UniqId, StringComparer.InvariantCultureIgnoreCase);
                }
            }
        }

        public void Restore()
        {
            lock (m_LockObject)
            {
                var computers = m_Registry.GetComputersForOwner(m_OwnerName);
                // Clearing first discards whatever this collection held, so the result matches
                // only what the registry returns for the owner.
                m_Computers.Clear();
                foreach (var computer in computers)
                {
                    // Rebuilt from the owner's stored data; LastRefreshTime is not set, so
                    // restored keys carry its default value.
                    var definition = new ComputerDefinition()
                                         {
                                             InitialName = computer.CurrentOwner.Data.ComputerName,
                                             SourceType = computer.CurrentOwner.Data.SourceType,
                                             ComputerIdentity = new ComputerIdentity(computer.CurrentOwner.Data.ComputerName, computer.ComputerUniqId),
                                             Account = computer.CurrentOwner.Data.Account,
                                             ComputerSource = computer.ComputerSource
                                         };
                    // Duplicates under the key equality keep the first computer returned by the
                    // registry.
                    if (!m_Computers.ContainsKey(definition))
                        m_Computers[definition] = computer;

                }
            }
        }

        public void Dispose()
        {
            // ToArray snapshots the keys because ReleaseComputer removes each entry while the loop
            // runs.
            foreach (var definition in m_Computers.Keys.ToArray())
            {
                ReleaseComputer(definition, m_OwnerName);
            }
        }

        public void ForceRemove(string uniqId)
        {
            lock (m_LockObject)
            {
                // Same case-insensitive UniqId match as ReassignComputer; an unknown id is
                // ignored, and a match is released without the ownership or installation checks
                // used in reconfiguration.
                var definition = m_Computers.Keys.FirstOrDefault(x => StringComparer.InvariantCultureIgnoreCase.Compare(x.ComputerIdentity.UniqId, uniqId) == 0);
                if (definition != null)
                    ReleaseComputer(definition, m_OwnerName);
            }
        }
    }
}
