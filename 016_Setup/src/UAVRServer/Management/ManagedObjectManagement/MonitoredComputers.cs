/*
 * Keeps an in-memory map of the computers to monitor, rebuilt from computer sources, and forwards
 * the result to an underlying computer collection that tracks agent states. Configure enumerates
 * the sources while impersonating the given account, merges them into the map, and passes a
 * snapshot of the map to the collection; if enumeration throws, the map and the collection stay as
 * they were. GetAgentStatusSnapshot joins each computer's state with the agent state that shares
 * its unique id, and turns both sides into status DTOs through a StatusFactory. Every read and
 * write of the map locks on the map itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComputerCollectionManagement.Interfaces;
using UAVR.AgentStatuses;
using UAVR.Common;
using UAVR.Common.Impersonation;
using UAVR.ManagedObjectManagement.ComputerManagement;
using UAVR.ServerLib.AgentStatuses;
using UavrServer.lib.Configuration;

namespace UAVR.ManagedObjectManagement
{
    public class MonitoredComputers : IDisposable
    {
        private readonly ILogger _logger;
        private readonly IComputerCollection _baseCollection;
        private readonly IComputerIdentityProvider _computerIdentityProvider;
        /// <summary>
        /// Keyed by ComputerDefinition.GetHashCode(), so definitions with equal hash codes share
        /// one entry and a later one refreshes the earlier one.
        /// </summary>
        private readonly IDictionary<int, ComputerDefinition> _internalRepresentation = new Dictionary<int, ComputerDefinition>();

        public MonitoredComputers(IComputerIdentityProvider computerIdentityProvider, ILogger logger, IComputerCollection computerCollection)
        {
            _computerIdentityProvider = computerIdentityProvider;
            _baseCollection = computerCollection;
            _logger = logger;
        }

        public void Configure(IComputerSource[] sources, SecuredAccount account)
        {
            _logger.Debug("MonitoredComputers.Configure - BEGINS");
            // Impersonation covers only reading the sources and identifying the computers; handing
            // the list to the collection below runs after the impersonation has ended.
            using (new Impersonator(account.Username, account.Domain, account.CleanPassword))
            {
                if (!RebuildInternalCache(sources)) return;
            }
            ComputerDefinition[] currentTargets;
            // The values are copied under the lock, so the collection receives a fixed array even
            // if the map changes afterwards.
            lock (_internalRepresentation)
                currentTargets = _internalRepresentation.Values.ToArray();
            _baseCollection.ChangeMonitoredComputers(currentTargets, account);
            _logger.Debug("MonitoredComputers.Configure - FINISHED");
        }

        private bool RebuildInternalCache(IComputerSource[] targets)
        {
            List<ComputerDefinition> cache;
            // Enumeration is all or nothing: on failure the partly built list is discarded and the
            // existing map is left untouched.
            if (!ConstructInternalRepresentationByFilters(targets, out cache))
            {
                _logger.Error("EXCEPTION: GetComputerInfo(): NOTHING TO MANAGE");
                return false;
            }
            lock (_internalRepresentation)
            {
                // Starts with every current key and strikes off each one seen in the new list; the
                // keys left over are computers no longer in any source. Example: for a map {A, B}
                // and sources that give A and C, A is refreshed, C is added and B is removed.
                var currentComputers = new HashSet<int>(_internalRepresentation.Keys);

                foreach (ComputerDefinition computerDefinition in cache)
                {
                    UpsertComputerDefinition(computerDefinition);
                    currentComputers.Remove(computerDefinition.GetHashCode());
                }
                foreach (var item in currentComputers)
                {
                    ComputerDefinition current;
                    if (_internalRepresentation.TryGetValue(item, out current))
                        _logger.Debug("Removing computer from collection: {0}", current.ToString());
                    _internalRepresentation.Remove(item);
                }
            }
            return true;
        }

        private bool ConstructInternalRepresentationByFilters(IComputerSource[] filters, out List<ComputerDefinition> computersToSave)
        {
            computersToSave = new List<ComputerDefinition>();
            try
            {
                // An empty source array, or sources with no items, yields true and an empty list,
                // which makes the rebuild remove every computer.
                foreach (var filter in filters)
                    foreach (IComputerItem computerItem in filter)
                    {
                        var newComputerDefinition = new ComputerDefinition
                                                        {
                                                            InitialName = computerItem.Name,
                                                            SourceType = filter.Type,
                                                            LastRefreshTime = DateTime.Now,
                                                            ComputerIdentity = _computerIdentityProvider.Identify(computerItem.Name)
                                                        };
                        _logger.Debug("EXTRACTED COMP.: {0} FROM {1} Uniq: {2}", computerItem.Name, filter.DiscoveryObject, newComputerDefinition.ComputerIdentity.UniqID);
                        computersToSave.Add(newComputerDefinition);
                    }
                return true;
            }
            catch (Exception x)
            {
                _logger.Error(x.ToString());
                return false;
            }
        }

        private void UpsertComputerDefinition(ComputerDefinition computerDefinition)
        {
            int key = computerDefinition.GetHashCode();
            ComputerDefinition existingDefinition;
            // An existing entry keeps its object, initial name and source type; only the identity
            // and the refresh time are taken from the new definition.
            if (_internalRepresentation.TryGetValue(key, out existingDefinition))
            {
                existingDefinition.ComputerIdentity = computerDefinition.ComputerIdentity;
                existingDefinition.LastRefreshTime = computerDefinition.LastRefreshTime;
                _logger.Debug("COMPUTERS COLLECTION ENTRY REFRESHED {0}", computerDefinition);
            }
            else
            {
                _internalRepresentation[key] = computerDefinition;
                _logger.Debug("COMPUTERS COLLECTION NEW ENTRY CREATED {0}", computerDefinition);
            }
        }

        public ICollection<AgentStatusDto> GetAgentStatusSnapshot(StatusFactory statusFactory)
        {
            ComputerState[] computerSnapshots;
            // The computer states are read under the lock; the agent states are fetched from the
            // collection afterwards, outside the lock.
            lock (_internalRepresentation)
                computerSnapshots = _internalRepresentation.Values.Select(x => x.State).ToArray();
            var agentStatuses = _baseCollection.AgentStatesSnapshot;

            return ConvertSnapshots(statusFactory, computerSnapshots, agentStatuses);
        }

        /// <summary>
        /// Produces one DTO per computer, combined with its agent state when their unique ids
        /// match, then one DTO for each agent state left unmatched. Example: computers X with id 1
        /// and Y with no id, and agent states 1 and 2, give X combined with 1, Y alone, and 2
        /// alone.
        /// </summary>
        private ICollection<AgentStatusDto> ConvertSnapshots(StatusFactory converter, ComputerState[] computerSnapshot,
                                                             IDictionary<string, AgentState> agentState)
        {
            List<AgentStatusDto> statuses = new List<AgentStatusDto>();
            AgentState state;
            foreach (ComputerState entry in computerSnapshot)
            {
                if (!string.IsNullOrEmpty(entry.UniqID) && agentState.TryGetValue(entry.UniqID, out state))
                {
                    statuses.Add(converter.GetStatus(entry, state));
                    // Matched entries are removed from the given dictionary, so the loop below
                    // sees only agents with no monitored computer. The dictionary passed in is
                    // changed by this call.
                    agentState.Remove(entry.UniqID);
                }
                else
                {
                    statuses.Add(converter.GetStatus(entry));
                }
            }
            foreach (KeyValuePair<string, AgentState> it in agentState)
            {
                statuses.Add(converter.GetStatus(it.Value));
            }
            return statuses;
        }

        #region IComputerCollection Members

        /// <summary>
        /// Delegates straight to the underlying collection; the local map is not touched.
        /// </summary>
        public void ForceRemove(string computerUniqID)
        {
            _baseCollection.ForceRemove(computerUniqID);
        }
        public void Dispose()
        {
            _baseCollection.Dispose();
        }
        #endregion
    }

    /// <summary>
    /// Turns computer and agent snapshots into AgentStatusDto objects. It stamps every status with
    /// a disabled flag that is the inverse of moEnabled, and gives each agent snapshot the
    /// configured outdated threshold.
    /// </summary>
    public class StatusFactory
    {
        private readonly string _ownerName;
        private readonly bool _moEnabled;
        private readonly TimeSpan _outdatedThreshold;

        public StatusFactory(string ownerName, bool moEnabled, TimeSpan outdatedThreshold)
        {
            _ownerName = ownerName;
            _moEnabled = moEnabled;
            _outdatedThreshold = outdatedThreshold;
        }
        internal AgentStatusDto GetStatus(ComputerState currentAgentSnapshot, AgentState agentSnapshot)
        {
            if (currentAgentSnapshot == null)
                throw new ArgumentNullException("currentAgentSnapshot");
            if (agentSnapshot == null)
                throw new ArgumentNullException("agentSnapshot");

            // The threshold is written onto the caller's AgentState object before Status is built
            // from it.
            agentSnapshot.OutdatedThreshold = _outdatedThreshold;
            var state = new Status(currentAgentSnapshot, agentSnapshot);

            state.IsDisabled = !_moEnabled;
            return new AgentStatusDto(currentAgentSnapshot.UniqID, currentAgentSnapshot.InitialName, state);
        }

        internal AgentStatusDto GetStatus(ComputerState computerSnapshot)
        {
            var state = new Status(computerSnapshot);
            state.IsDisabled = !_moEnabled;
            return new AgentStatusDto(computerSnapshot.UniqID, computerSnapshot.InitialName, state);
        }

        internal AgentStatusDto GetStatus(AgentState agentSnapshot)
        {
            // Agent-only statuses take their name from the agent's ComputerName, because no
            // computer definition supplies an InitialName.
            agentSnapshot.OutdatedThreshold = _outdatedThreshold;
            var state = new Status(agentSnapshot);
            state.IsDisabled = !_moEnabled;
            return new AgentStatusDto(agentSnapshot.UniqID, agentSnapshot.ComputerName, state);
        }
    }
}
