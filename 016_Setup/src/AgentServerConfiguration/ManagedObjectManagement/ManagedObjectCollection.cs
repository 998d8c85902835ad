/*
 * Keeps the server's set of managed objects in a case-insensitive name map, rebuilt from persisted
 * state by LoadState and from configuration by PerformReconfiguration. Every reader and writer
 * takes innerMonitor only long enough to copy or swap the map, then does slow work such as status
 * updates, computer refreshes and disposal on the copy, outside the lock. Each managed object is
 * built by the factory with SaveState as its callback, so an object can ask the collection to
 * persist the retention, report and replication state of all objects at once.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using Ellavan.UAVR.ConfigServer;
using Ellavan.UAVR.ConfigServer.Statuses;
using UAVR.Common;
using UAVR.Common.Helpers;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ConfigurationModel;
using Ellavan.UAVR.ServerLib.Configuration;
using Ellavan.UAVR.ServerLib.Share;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UavrServer.lib;
using UAVRServer.ManagedObjectManagement;
using UAVRServer.Persistence;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace UavrServer.ManagedObjectManagement
{
	public class ManagedObjectCollection : IConfigurableItem, IDisposable
	{
		private readonly ILogger logger;
		private readonly IManagedObjectFactory moFactory;
		private readonly object innerMonitor = new object();
		/// <summary>
		/// Replaced wholesale by LoadState and reconfiguration rather than edited in place; keys
		/// ignore case, so "Server1" and "SERVER1" name the same object.
		/// </summary>
		private IDictionary<string, ManagedObject> moDictionary = new Dictionary<string, ManagedObject>(StringComparer.InvariantCultureIgnoreCase);
		private readonly IPersistenceProvider<ManagedObjectPersistenceRecord> persistenceProvider;
		private readonly ILogWriter eventLogWriter;
		/// <summary>
		/// Latches on the first stopping call; after that every UpdateManagedObjectsState call
		/// returns at once, so a later call with false cannot report objects as running again.
		/// </summary>
		private bool isStoppingInProgress;
		
		public ManagedObjectCollection(ILogger logger, IManagedObjectFactory moFactory, IPersistenceProvider<ManagedObjectPersistenceRecord> persistenceProvider, ILogWriter logWriter)
		{
			this.persistenceProvider = persistenceProvider;
			this.logger = logger;
			this.moFactory = moFactory;
			this.eventLogWriter = logWriter;
		}

		public void Dispose()
		{
			// The lock is held for the whole loop, and a failing Dispose is only logged so the
			// remaining objects are still disposed.
			lock (innerMonitor)
			{
				foreach (var managedObjectPair in moDictionary)
				{
					try
					{
						managedObjectPair.Value.Dispose();
					}
					catch (Exception ex)
					{
						logger.Warning(string.Format("Cannot dispose managedObject [{0}] Error: {1}", managedObjectPair.Key, ex), new object[0]);
					}
				}
			}
		}

		public void UpdateManagedObjectsState(bool isStopping)
		{
			if (isStoppingInProgress)
			{
				return;
			}
			if (isStopping)
			{
				isStoppingInProgress = true;
			}
			// Status reporting works on a copy taken under the lock, so StatusHelper calls don't
			// hold innerMonitor.
			var data = new Dictionary<string, ManagedObject>();
			lock (innerMonitor)
			{
				foreach (var managedObject in moDictionary)
				{
					data.Add(managedObject.Key, managedObject.Value);
				}
			}
			// Objects with no configuration, or whose server configuration is disabled, get no
			// status update.
			foreach (var pair in from x in data
			                      where
				                      (x.Value.Configuration != null) &&
				                      x.Value.Configuration.ServerConfiguration.configurationEnabled
			                      select x)
			{
				var status = isStopping ? DataCollectionStatusDto.GetStoppedStatus() : DataCollectionStatusDto.GetRunningStatus();
				StatusHelper.SetStatus(pair.Key, status, pair.Value.GetItemsStatuses());
			}
		}

		public void UpdateMonitoredItems()
		{
			// Copy under the lock, then update outside it; objects still without configuration are
			// skipped.
			var dictionary = new Dictionary<string, ManagedObject>();
			lock (innerMonitor)
			{
				foreach (var moPair in moDictionary)
				{
					dictionary.Add(moPair.Key, moPair.Value);
				}
			}
			foreach (var mo in from moPair in dictionary
			                   where moPair.Value.Configuration != null
			                   select moPair.Value)
			{
				mo.UpdateMonitoredObjectsStatuses();
			}
		}

		public void PerformReconfiguration(UavrServerConfiguration uavrServerConfiguration)
		{
			logger.Info("Start re-configuration.", new object[0]);
			// HandleException is passed to DoSafe, and the finish message is logged only when
			// DoSafe returns true.
			if (!SafeMethodHelper.DoSafe(new Action<UavrServerConfiguration>(PerformReconfigurationInternal), uavrServerConfiguration, new Action<Exception>(HandleException)))
			{
				return;
			}
			logger.Info("Finish re-configuration.", new object[0]);
		}

		[SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "The application trace must be write to file system")]
		[SuppressMessage("Microsoft.Usage", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "uavr share resource shouldn't be empty")]
		private void CreateShareIfNeededExt(string sessionStorageResource)
		{
			try
			{
				var commonSettings = new ConfigurationHelper(logger, eventLogWriter).GetUavrCommonConfigurationSettings();
				// With a custom share nothing is created or checked, and the method returns before
				// touching the file system.
				if (commonSettings.UseCustomShare)
				{
					logger.Debug("Uses custom share. Share won't be created. Not implemented currently.", new object[]
						{sessionStorageResource});
					return;
				}
				if (!Directory.Exists(sessionStorageResource))
				{
					logger.Debug("Create session storage [{0}]", new object[]
						{sessionStorageResource});
					Directory.CreateDirectory(sessionStorageResource);
				}
				var stopwatch = Stopwatch.StartNew();
				logger.Debug("Start CreateIfNeeded for uavr session share.", new object[0]);

				var auditArchiveShare = new AuditArchiveShare(logger, eventLogWriter);
				auditArchiveShare.CreateShareIfNeeded(sessionStorageResource, commonSettings.DefaultVideoShareName);

				stopwatch.Stop();
				logger.Debug("End CreateShareIfNeededExt for uavr share. ElapsedTime = {0}", new object[]
					{stopwatch.Elapsed});
			}
			catch (Exception ex)
			{
				logger.Error("Error in CreateShareIfNeededExt", ex);
			}
		}
		
		private void PerformReconfigurationInternal(UavrServerConfiguration uavrServerConfiguration)
		{
			CreateShareIfNeededExt(uavrServerConfiguration.AbsoluteSessionStorage);
			// The new map is filled completely before being swapped into moDictionary, so Find
			// never sees a half-built set.
			IDictionary<string, ManagedObject> dictionary = new Dictionary<string, ManagedObject>(StringComparer.InvariantCultureIgnoreCase);
			IDictionary<string, ManagedObject> dictionary2;
			string[] names;
			string[] array;
			string[] array2;
			lock (innerMonitor)
			{
				dictionary2 = moDictionary;
				// The three outputs are used as keys to drop (names), keys present in both old and
				// new (array) and keys to add (array2); old keys that the helper puts in neither
				// kept list do not carry over to the new map.
				CollectionHelper.DetermineStringSetDifference(dictionary2.Keys.ToArray(),
					uavrServerConfiguration.ManagedObjectNames.ToArray(), out names, out array,
					out array2, StringComparer.InvariantCultureIgnoreCase);
				foreach (var text in array2)
				{
					// New objects get the factory's SaveState callback and their configuration
					// before they are published.
					var to = uavrServerConfiguration.Find(text);
					var managedObject = moFactory.CreateManagedObject(to.Name, SaveState);
					managedObject.UpdateConfiguration(to);
					dictionary[text] = managedObject;
				}
				foreach (var text2 in array)
				{
					var to2 = uavrServerConfiguration.Find(text2);
					// Existing objects are kept as the same instances, so their loaded retention
					// and report state survives reconfiguration.
					var managedObject2 = dictionary2[text2];
					managedObject2.UpdateConfiguration(to2);
					dictionary[text2] = managedObject2;
				}
				moDictionary = dictionary;
			}
			// Dropped objects are disposed after the swap and outside the lock, so Find can no
			// longer return an object that is being disposed.
			foreach (var name in names)
			{
				logger.Info("Stopping managedObject [{0}].", new object[]
					{name});
				dictionary2[name].Dispose();
			}
		}

		public void RefreshComputerStatus()
		{
			ManagedObject[] array;
			lock (innerMonitor)
			{
				// The refresh runs on a snapshot, so reconfiguration may replace the map while
				// computers are being refreshed.
				array = moDictionary.Values.ToArray();
			}
			(from x in array
			 select new Action(x.RefreshComputerCollection)
			 into x
			 select x.BeginInvoke(null, null).AsyncWaitHandle).ToList().ForEach(delegate(WaitHandle x)
				{
					x.WaitOne();
				});
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Nothing will be done if moName is null")]
		public ManagedObject Find(string moName)
		{
			// Returns null when no object has that name; the lookup ignores case.
			ManagedObject result;
			lock (innerMonitor)
			{
				if (moDictionary.TryGetValue(moName, out result))
				{
					return result;
				}
			}
			return null;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It's safe because the values are not mandatory and should have default values")]
		internal void LoadState()
		{
			logger.Debug("Start load state", new object[0]);
			var dictionary = new Dictionary<string, ManagedObject>(StringComparer.InvariantCultureIgnoreCase);
			// Each record becomes a fresh object whose retention, report and replication
			// timestamps are copied from the stored record.
			foreach (var managedObjectPersistenceRecord in persistenceProvider.Load())
			{
				var managedObject = moFactory.CreateManagedObject(managedObjectPersistenceRecord.Name, SaveState);
				managedObject.RetentionState.LastSessionRetentionDate = managedObjectPersistenceRecord.RetentionState.LastSessionRetentionDate;
				managedObject.RetentionState.LastVideoRetentionDate = managedObjectPersistenceRecord.RetentionState.LastVideoRetentionDate;
				managedObject.ReportState.lastMailingTime = managedObjectPersistenceRecord.ReportState.lastMailingTime;
				managedObject.ReportState.lastSessionTime = managedObjectPersistenceRecord.ReportState.lastSessionTime;
				managedObject.SrsReplicationState.lastLoadedSessionTime = managedObjectPersistenceRecord.SRSReplicationState.lastLoadedSessionTime;
				managedObject.SrsReplicationState.lastLoadedSessionStartTime = managedObjectPersistenceRecord.SRSReplicationState.lastLoadedSessionStartTime;
				// Entries are keyed by the object's Guid, not the record's Name; if two records
				// give the same Guid, the later one wins.
				dictionary[managedObject.Guid] = managedObject;
				logger.Debug("Restored state for ", new object[]
					{managedObject.Guid});
			}
			lock (innerMonitor)
			{
				// The loaded map replaces the current one entirely in a single swap under the
				// lock.
				moDictionary = dictionary;
			}
			logger.Debug("End load state", new object[0]);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It's safe because the values are not mandatory and should have default values")]
		internal void SaveState()
		{
			logger.Debug("Start save state", new object[0]);
			lock (innerMonitor)
			{
				// The records are built and saved while the lock is held, so the saved list
				// matches one consistent set of objects, and the map cannot be swapped until
				// saving finishes.
				persistenceProvider.Save(
					moDictionary.Values.Select(
						x => new ManagedObjectPersistenceRecord(x.Guid, x.RetentionState, x.ReportState, x.SrsReplicationState)).
						ToList());
			}
			logger.Debug("End save state", new object[0]);
		}

		private void HandleException(Exception exception)
		{
			// Error sink used by DoSafe during reconfiguration.
			logger.Error("ManagedObjectManagement Worker unhandled exception", exception);
		}
	}
}
