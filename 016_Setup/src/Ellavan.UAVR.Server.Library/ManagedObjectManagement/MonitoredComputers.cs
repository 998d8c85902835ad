/*
 * Keeps a cache of monitored computers built from configured computer sources (AD containers,
 * names, IP ranges, files and others), labelled in logs and events by ManagedObect. Configure
 * refreshes one impersonator per account, loads each source under that impersonation, identifies
 * every computer, merges the results into the cache and hands the final list to the queue manager.
 * Computers from a source that failed in this pass stay cached instead of being dropped, and the
 * ids of failed sources are collected for GetFailedItems. CreateImpersonators must run before
 * loading, because loading looks impersonators up by account. Status queries join cached computer
 * states with agent states from the queue manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComputerCollectionManagement.Interfaces;
using Ellavan.UAVR.Agent.Interfaces.ComputerInformation;
using Ellavan.UAVR.AuditArchive;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.Common.Impersonation;
using Ellavan.UAVR.ConfigServer;
using UAVR;
using UAVR.ServerLib.AgentStatuses;
using sessioninterfaces.ComputerCollectionTypes;
using UAVRServer.ManagedObjectManagement.ComputerIdentification;
using UAVRServer.ManagedObjectManagement.ComputerManagement;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;
using ILogger = UAVR.Common.ILogger;
using SecureStringServices = UAVR.Common.Impersonation.SecureStringServices;

namespace UAVRServer.ManagedObjectManagement
{
	public class MonitoredComputers : IDisposable
	{
        /// <summary>
        /// Maps each definition to itself, so a lookup with a freshly built definition that
        /// compares equal returns the cached instance, which is then updated in place.
        /// </summary>
        private readonly IDictionary<ComputerDefinition, ComputerDefinition> computerCollection = new Dictionary<ComputerDefinition, ComputerDefinition>();
	    
        private readonly ILogger _logger;
        private readonly IComputerCollection _computerQueueManager;
        private readonly IComputerIdentityProvider _identityProvider;
	    private readonly ComputerItemMap computerItemMap;
        
        /// <summary>
        /// Guards computerCollection; _oldListSync separately guards _oldList.
        /// </summary>
        private readonly object _syncRoot = new object();
		private readonly object _oldListSync = new object();

	    private readonly ILogWriter _logWriter;

	    /// <summary>
	    /// Source id to source name for sources whose items failed; an entry is removed when a
	    /// later pass over that source has no errors.
	    /// </summary>
	    private readonly Dictionary<string, string> _oldList = new Dictionary<string, string>();
        private string _managedObject;
        /// <summary>
        /// Keyed by source name from GetSourceName; true means the last load of that source threw,
        /// so its cached computers are kept.
        /// </summary>
        private Dictionary<string, bool> collectionSourcesError = new Dictionary<string, bool>();
        /// <summary>
        /// Set when any source failed in the current pass; applies to cached computers whose
        /// ComputerSource is null.
        /// </summary>
        private bool commonSourceCollectionError;

        private object impersonationLock = new object();
        /// <summary>
        /// Uses SecuredAccountComparer, so sources sharing account name and password share one
        /// impersonator.
        /// </summary>
        private Dictionary<SecuredAccount, Impersonator> impersonators = new Dictionary<SecuredAccount, Impersonator>(new SecuredAccountComparer());

        
        public MonitoredComputers(IComputerIdentityProvider computerIdentityProvider,
            ILogger logger,
            IComputerCollection computerCollection,
            ILogWriter logWriter,
            ComputerItemMap computerItemMap)
        {
            this._identityProvider = computerIdentityProvider;
            this._computerQueueManager = computerCollection;
            _logger = logger;
            _logWriter = logWriter;
            this.computerItemMap = computerItemMap;
            // Seeds the cache and per-source error flags from the queue manager's current list, so
            // known computers exist before the first Configure.
            foreach (ComputerDefinition computerDefinition in computerCollection.GetCurrentComputerList())
            {
                this.computerCollection[computerDefinition] = computerDefinition;
                if (computerDefinition.ComputerSource != null)
                {
                    collectionSourcesError[computerDefinition.ComputerSource] = false;
                }
            }
        }

        public string ManagedObect
        {
            get { return _managedObject; }
            set { _managedObject = value; }
        }

        /// <summary>
        /// Rebuilds the account-to-impersonator map for the given sources, reusing existing
        /// impersonators and disposing those no longer needed. Example: old map {A, C}, sources
        /// using A, A, B gives new map {A reused, B created}, and C is disposed.
        /// </summary>
        private void CreateImpersonators(IComputerSource2[] sources)
        {
            lock (impersonationLock)
            {
                Dictionary<SecuredAccount, Impersonator> dictionary2 = new Dictionary<SecuredAccount, Impersonator>(new SecuredAccountComparer());
                foreach (IComputerSource2 source in sources)
                {
                    // Skips repeated accounts so each account is handled once.
                    if (!dictionary2.ContainsKey(source.Account))
                    {
                        Impersonator impersonator;
                        if (!impersonators.TryGetValue(source.Account, out impersonator))
                        {
                            impersonator = new Impersonator(source.Account.Domain, source.Account.Username, SecureStringServices.StringToSecureString(source.Account.CleanPassword), LogonUserLogonType.LOGON32_LOGON_NEW_CREDENTIALS);
                        }
                        dictionary2.Add(source.Account, impersonator);
                        // Taking the reused impersonator out of the old map keeps it from being
                        // treated as leftover.
                        impersonators.Remove(source.Account);
                    }
                }
                foreach (KeyValuePair<SecuredAccount, Impersonator> pair2 in impersonators)
                {
                    if (!dictionary2.ContainsKey(pair2.Key))
                    {
                        // Only impersonators whose account is absent from the new map are
                        // disposed.
                        pair2.Value.Dispose();
                    }
                }
                impersonators = dictionary2;
            }
        }

        /// <summary>
        /// Order matters: impersonators first, then the load and merge, then omissions, then the
        /// queue manager update.
        /// </summary>
        public void Configure(IComputerSource2[] sources, IEnumerable<string> omitList)
        {
            _logger.Debug("Monitored computers list - configure");
            CreateImpersonators(sources);
            _logger.Debug("Monitored computers list - create impersonators");

            // With throwProblem true, a load failure surfaces as an exception from
            // LoadComputerDefinitionList rather than as false.
            if (!CreateComputerList(sources, true))
                return;
            _logger.Debug("Monitored computers list - create computer list");
            ComputerDefinition[] items;
            lock (_syncRoot)
            {
                foreach (string omit in omitList)
                {
                    //And we must remove from cache too 
                    foreach (var computerToCache in computerCollection)
                    {
                        // Omit names are matched against OriginalName, ignoring case.
                        if (computerToCache.Key.ComputerIdentity.OriginalName.Equals(omit, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _logger.Debug("Omit collect computer {0}", computerToCache.Key.ComputerIdentity.OriginalName);
                            computerCollection.Remove(computerToCache.Key);
                            // Leaving the loop right after Remove is required, because continuing
                            // to enumerate a dictionary after changing it throws.
                            break;
                        }
                    }
                }
                // Snapshot taken under the lock so the queue manager gets a stable array.
                items = computerCollection.Keys.ToArray();
            }

            _computerQueueManager.ChangeMonitoredComputers(items);
            // The warning is raised only when there are no computers and no sources at all.
            if ((items.Length == 0) && !sources.Any())
            {
                _logWriter.AppendRecord(EventsHelper.GetCommonWarningWithoutItemEvent(ManagedObect, StringResources.MoNotIncludeItemsToCollect));
            }
            _logger.Debug("Monitored computers list - change monitored computers");
        }

        /// <summary>
        /// Loads all sources, then merges into the cache: new or changed definitions are stored,
        /// and cached ones no longer returned are removed unless their source failed.
        /// </summary>
        private bool CreateComputerList(IEnumerable<IComputerSource2> sources, bool throwProblem)
        {
            ResetCommonSourceCollectionStatus(sources);

            List<ComputerDefinition> computerDefinitionList;
            if (!LoadComputerDefinitionList(sources, throwProblem, out computerDefinitionList))
            {
                _logger.Error("Failed to load computer definition list.");
                return false;
            }
            lock (_syncRoot)
            {
                // Starts from every cached computer and strikes out each one seen in this load;
                // what remains is a removal candidate.
                var computersToRemove = new HashSet<ComputerDefinition>(computerCollection.Keys);
                foreach (var computerDefinition in computerDefinitionList)
                {
                    UpdateComputersInCache(computerDefinition);
                    computersToRemove.Remove(computerDefinition);
                }

                // Keeps candidates whose source failed this pass. Example: source "X" threw, so a
                // computer from "X" missing from the result stays cached; a computer from a clean
                // source "Y" missing from the result is removed.
                computersToRemove.RemoveWhere(by => by.ComputerSource != null ?
                    //set of ComputerDefinition sources which has collection error 
                    collectionSourcesError.ContainsKey(by.ComputerSource) && collectionSourcesError[by.ComputerSource]
                    //in case where some ComputerDefinition has ComputerSource == null and this source has collection error 
                    : commonSourceCollectionError
                );

                foreach (ComputerDefinition computersToDel in computersToRemove)
                {
                    ComputerDefinition def;
                    if (computerCollection.TryGetValue(computersToDel, out def))
                    {
                        _logger.Debug("{0} - no longer used in monitored list.", def.ToString());
                        computerCollection.Remove(computersToDel);
                        // The item map entry is removed along with the cache entry, keyed by
                        // UniqId.
                        computerItemMap.Remove(computersToDel.ComputerIdentity.UniqId);
                    }

                }
            }
            return true;
        }
        
		/// <summary>
		/// Loads every source under its account's impersonator. A source that throws on the first
		/// attempt gets a second one after the impersonation is refreshed, and the second attempt
		/// records errors per source instead of throwing.
		/// </summary>
		bool LoadComputerDefinitionList(IEnumerable<IComputerSource2> sources, bool throwProblem, out List<ComputerDefinition> list)
		{
		    list = new List<ComputerDefinition>();
            commonSourceCollectionError = false;
			try
			{
				foreach(var source in sources)
				{
                    // The indexer throws if CreateImpersonators was not run for this account; the
                    // outer catch then handles it.
                    var imp = impersonators[source.Account];
                    var tempList = new List<ComputerDefinition>();
                     try
                    {
                        imp.Impersonate();
                        // The strict overload is an iterator, so its exceptions are raised while
                        // AddRange enumerates it, inside this try.
                        tempList.AddRange(LoadFromSource(source, true));
                    }
                    catch(Exception ex)
                    {
                        _logger.Warning($"AccountName:{source.Account.AccountName} Source:{source.DiscoveryObject} Exception:{ex}");
                        //For example, try to reset to authorize the access and try again. Like on bad reset after move GSM from host to host and you still log on new host 
                       imp.Undo();
                       imp.Refresh();
                       imp.Impersonate();
                       // Items added before the failure are discarded so the retry does not
                       // duplicate them.
                       tempList.Clear();
                       tempList.AddRange(LoadFromSource(source));
                    }
                    finally
                    {
                        // Runs after both the first attempt and the retry, so impersonation is
                        // always reverted before the next source.
                        imp.Undo();
                    }
                    list.AddRange(tempList);
				}
                return true;
			}
			catch(Exception ex)
			{
				// throwProblem selects between propagating the failure and logging it and
				// returning false.
				if (throwProblem == true)
				{
				    throw;
				}
			    _logger.Error($"Failed to create computer definition list. {ex}");
			    return false;
			}
		}

        /// <summary>
        /// Lenient load for the retry: any exception that escapes marks this source and the pass as
        /// failed and returns what was collected before it.
        /// </summary>
        IEnumerable<ComputerDefinition> LoadFromSource(IComputerSource2 source)
        {
            var list = new List<ComputerDefinition>();
            try
            {
                foreach (var computerDefinition in LoadFromSource(source, false))
                    list.Add(computerDefinition);
            }
            catch (Exception ex)
            {
                var sourceName = GetSourceName(source.DiscoveryObject.Source);
                HandleCreateListException(source, ex);
                collectionSourcesError[sourceName] = true;
                commonSourceCollectionError = true;
            }
            return list;
        }    

        /// <summary>
        /// Iterator that yields one definition per item of the source, each identified and
        /// registered in computerItemMap. With throwProblem true, the first item failure ends
        /// enumeration with that exception; otherwise the item is reported and skipped.
        /// </summary>
        IEnumerable<ComputerDefinition> LoadFromSource(IComputerSource2 source, bool throwProblem)
        {
            var currentSource = source;
            string sourceName = GetSourceName(source.DiscoveryObject.Source);
            string sourceId = source.Id;
            bool hasErrors = false;

            _logger.Debug("[{0}] Loading computers from source {1} ({2}): {3}", ManagedObect, sourceName, source.Type.ToString(), source.DiscoveryObject.ToString());
            // Enumerating the source is what retrieves its items.
            foreach (IComputerItem item in (IEnumerable<IComputerItem>)source)
            {
                ComputerDefinition computerDefinition = null;
                bool created = false;
                try
                {
                    computerDefinition = new ComputerDefinition
                    {
                        InitialName = item.Name,
                        SourceType = source.Type,
                        LastRefreshTime = DateTime.Now,
                        Account = source.Account,
                        ComputerSource = sourceName
                    };
                    _logger.Debug("Identifying computer " + item.Name);
                    ComputerIdentity identity = _identityProvider.Identify(ManagedObect, sourceName, computerDefinition.InitialName);
                    _logger.Debug("Computer identified.");
                    computerDefinition.ComputerIdentity = identity;
                    _logger.Debug("Computer {0} from {1} identified as {2}", item.Name, source.DiscoveryObject.ToString(), computerDefinition.ComputerIdentity.UniqId);
                    // An invalid identity is still yielded, but the source is recorded as failed.
                    if (!identity.IsValid)
                    {
                        SaveFailedItem(sourceId, sourceName);
                        hasErrors = true;
                    }
                    var itemInfo = new ItemInfo
                    {
                        ItemValue = sourceName,
                        ItemType = source.Type.ToString(),
                        Id = currentSource.Id
                    };
                    computerItemMap.AddOrUpdate(computerDefinition.ComputerIdentity.UniqId, itemInfo);
                    created = true;
                }
                catch (Exception ex)
                {
                    _logger.Debug(string.Format("Failed to create computer definition for {0}. {1}", item.Name, ex));
                    if (throwProblem)
                    {
                        throw;
                    }
                    HandleCreateListException(currentSource, ex);
                    hasErrors = true;
                }
                // Only definitions built without an exception are yielded.
                if (created)
                    yield return computerDefinition;
            }

            // Reached only when enumeration completes; the source counts as collected even if
            // single items failed.
            collectionSourcesError[sourceName] = false;
            _logger.Debug("Computer source processed.");
            // A clean pass clears any earlier failed-item record for this source id.
            if (!hasErrors)
            {
                lock (_oldListSync)
                {
                    if (_oldList.ContainsKey(sourceId))
                        _oldList.Remove(sourceId);
                }
            }
        }

        /// <summary>
        /// Reports a source failure by source type: files and IP ranges are logged and written as
        /// events; AD containers and names are also saved as failed items; any other type is logged
        /// and rethrown as a new exception.
        /// </summary>
        void HandleCreateListException(IComputerSource2 source, Exception x)
        {
            SharedObjectSource discoveryObject = source.DiscoveryObject.Source;
            if (discoveryObject is FilePathSource)
            {
                var filePathSource = (FilePathSource)discoveryObject;
               
                    _logger.Error(string.Format(StringResources.UnableToRetrieveComputerFromFile, filePathSource.Path));
                    _logWriter.AppendRecord(EventsHelper.GetCommonErrorWithoutTargetEvent(ManagedObect, filePathSource.Path,
                        string.Format(StringResources.UnableToRetrieveComputerFromFile, filePathSource.Path)));

                return;
            }
            if (discoveryObject is ADContainerSource || discoveryObject is NameSource)
            {
                string sourceName = GetSourceName(discoveryObject);
                var itemId = source.Id;

                _logger.Error("Failed to retrieve computer items from " + sourceName + " for source " + itemId);
                _logWriter.AppendRecord(EventsHelper.GetCommonErrorWithoutTargetEvent(ManagedObect,
                    sourceName, string.Format(StringResources.FailGetAuditedComputersList, sourceName, x.Message)));

                SaveFailedItem(source.Id, sourceName);
                return;
            }
            if (discoveryObject is IPRangeSource)
            {
                string str = GetSourceName(discoveryObject);
                var itemId = source.Id;

                _logger.Error("Failed to retrieve computer items from " + str + " for source " + itemId);
                _logWriter.AppendRecord(EventsHelper.GetCommonErrorWithoutTargetEvent(ManagedObect, str, string.Format(StringResources.FailGetAuditedComputersList, str, x.Message)));

                return;
            }
            _logger.Error(string.Format("Failed to create computer definition list for source {0}. {1}", source.DiscoveryObject.ToString(), x.Message));
            throw new Exception(string.Format("Failed to create computer definition list for source {0}. {1}", source.DiscoveryObject.ToString(), x.Message));
        }

        /// <summary>
        /// Returns the dictionary itself, not a copy.
        /// </summary>
        public Dictionary<string, string> GetFailedItems()
        {
            lock (_oldListSync)
            {
                return _oldList;
            }
        }

        /// <summary>
        /// The first recorded name for a source id wins; later failures do not overwrite it.
        /// </summary>
        void SaveFailedItem(string failedSourceId, string failedInfo)
		{
			lock (_oldListSync)
			{
                if (!_oldList.ContainsKey(failedSourceId))
                    _oldList.Add(failedSourceId, failedInfo);
			}
		}

        /// <summary>
        /// Builds the name used as the key for error flags and ComputerSource: canonical name,
        /// include range text, plain name, or ToString for other types.
        /// </summary>
        string GetSourceName(SharedObjectSource source)
        {
		    if (source is ADContainerSource)
            {
                return ((ADContainerSource)source).CanonicalName;
            }
            if (source is IPRangeSource)
            {
                return ((IPRangeSource)source).IncludeRange.ToString();
            }
            if (source is NameSource)
            {
                return ((NameSource)source).Name;
            }
            return source.ToString();
        }

        /// <summary>
        /// Updates the cached instance in place so references held elsewhere see the new identity,
        /// time, account and source; unknown definitions are added.
        /// </summary>
        private void UpdateComputersInCache(ComputerDefinition computerDefinition)
        {
            lock (_syncRoot)
            {
                ComputerDefinition removedComputer;
                if (computerCollection.TryGetValue(computerDefinition, out removedComputer))
                {
                    removedComputer.ComputerIdentity = computerDefinition.ComputerIdentity;
                    removedComputer.LastRefreshTime = computerDefinition.LastRefreshTime;
                    removedComputer.Account = computerDefinition.Account;
                    removedComputer.ComputerSource = computerDefinition.ComputerSource;
                    _logger.Debug("{0} - update state", computerDefinition.ToString());
                }
                else
                {
                    computerCollection[computerDefinition] = computerDefinition;
                    _logger.Debug("{0} - save to cache", computerDefinition.ToString());
                }
            }
        }

        /// <summary>
        /// Copies computer states under the lock, then joins them with the queue manager's agent
        /// states outside it.
        /// </summary>
        public ICollection<AgentStatusDto> GetAgentStatusSnapshot(StatusFactory statusFactory)
        {
            ComputerState[] snapshotList;
            lock (_syncRoot)
            {
                snapshotList = computerCollection.Values.Select(x => x.State).ToArray();
            }
            IDictionary<string, AgentState> stateList = _computerQueueManager.AgentStatesSnapshot;
            return CreateStatusList(statusFactory, snapshotList, stateList);
        }

        /// <summary>
        /// Pairs each computer state with the agent state of the same UniqId and removes matched
        /// entries from stateList, so agents left over are appended alone. Example: states for x
        /// and y, agents {x, z} gives x with its agent, y alone, then z.
        /// </summary>
        static ICollection<AgentStatusDto> CreateStatusList(StatusFactory statusFactory, IEnumerable<ComputerState> snapshotList, IDictionary<string, AgentState> stateList)
        {
            var list = new List<AgentStatusDto>();
            foreach (ComputerState computerState in snapshotList)
            {
                AgentState agentState;
                // An empty or null UniqId never matches an agent.
                if (!string.IsNullOrEmpty(computerState.UniqId) && stateList.TryGetValue(computerState.UniqId, out agentState))
                {
                    list.Add(statusFactory.GetStatus(computerState, agentState));
                    stateList.Remove(computerState.UniqId);
                }
                else
                {
                    list.Add(statusFactory.GetStatus(computerState));
                }
            }
            list.AddRange(stateList.Select(x => statusFactory.GetStatus(x.Value)));
            return list;
        }

        public void ForceRemove(string computerUniqId)
        {
            _computerQueueManager.ForceRemove(computerUniqId);
        }

	    /// <summary>
	    /// Linear search over the cache, matching UniqId by ordinal comparison that ignores case;
	    /// state is null when nothing matches.
	    /// </summary>
	    public bool GetComputerState(string computerId, out ComputerState state)
	    {
            if (computerId == null) { throw new ArgumentNullException("computerId"); }

            lock (_syncRoot)
	        {
	            var computer = computerCollection.Keys.FirstOrDefault(x => x.ComputerIdentity.UniqId.Equals(computerId, StringComparison.OrdinalIgnoreCase));
	            if (computer != null)
	            {
	                state = computer.State;
	                _logger.Debug("Computer request for [{0}] method [{1}]", computerId, state);
	                return true;
	            }
	            state = null;
	            _logger.Debug("Computer [{0}] not found.", computerId);

	        }
	        return false;
	    }

        /// <summary>
        /// Syncs error flags with the current source names: new names start false, names still
        /// configured keep their flag, names no longer configured are dropped. Example: flags {A:
        /// true, B: false}, sources A and C gives {A: true, C: false}.
        /// </summary>
        void ResetCommonSourceCollectionStatus(IEnumerable<IComputerSource2> sources)
        {
            var notValidSource = new HashSet<string>(collectionSourcesError.Keys);
            foreach (IComputerSource2 source in sources)
            {
                string sourceName = GetSourceName(source.DiscoveryObject.Source);
                if (!collectionSourcesError.ContainsKey(sourceName))
                {
                    collectionSourcesError[sourceName] = false;
                    continue;
                }
                notValidSource.Remove(sourceName);
            }
            //String now not valid 
            foreach (string st in notValidSource)
                collectionSourcesError.Remove(st);
        }

        /// <summary>
        /// Disposes the queue manager and every impersonator in the current map.
        /// </summary>
        public void Dispose()
        {
            _computerQueueManager.Dispose();
            foreach (var pair in impersonators.Values)
            {
                pair.Dispose();
            }
        }

        private sealed class SecuredAccountComparer : IEqualityComparer<SecuredAccount>
        {
            /// <summary>
            /// Accounts are equal when both account name and clean password match by ordinal string
            /// equality.
            /// </summary>
            public bool Equals(SecuredAccount x, SecuredAccount y)
            {
                return (x.AccountName == y.AccountName) && (x.CleanPassword == y.CleanPassword);
            }

            public int GetHashCode(SecuredAccount x)
            {
                // Hashes the same two fields with ordinal hashing, so equal accounts hash equally.
                return StringComparer.Ordinal.GetHashCode(x.AccountName) ^ StringComparer.Ordinal.GetHashCode(x.CleanPassword);
            }
        }
    }
}
