/*
 * Periodically pulls the sessions received since the stored watermark from the session database
 * and passes them to SessionImporter for upload. The importer reports new watermarks through
 * UpdateLastSessionTimes, which writes them into the shared replication state and signals the
 * change. The next run's query therefore starts from there. Perform picks the next delay by
 * outcome: the success interval, or the failure delay after any exception. Such an exception is
 * also written to the job log and the trace.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ConfigServer;
using Ellavan.UAVR.ServerLib;
using UAVR;
using UAVR.Common;
using UAVR.ServerLib;

namespace UAVRServer.Tasks.SessionReplication
{
    class DataUploadTask : TaskLib.BaseDeferedTask
    {
        private readonly SessionDatabase sessionDatabase;
        private readonly string sessionsStoragePath;
        private readonly NetworkCredential archiveAccount;
        private readonly string archiveRootPath;
        private readonly string archiveMoPath;
        private readonly string stsMoPath;
        private readonly string stsName;
        private readonly SRSReplicationState state;
        /// <summary>
        /// Invoked after every watermark update so the owner of state learns that it changed.
        /// </summary>
        private readonly Action markChanged;
        private readonly ILogWriter jobLogger;
        private readonly ILogger logger;
        private readonly string managedObjectGuid; 
        private readonly ISessionsMap sessionsMap;

        public DataUploadTask(SessionDatabase sessionDatabase,
                         string archiveRootPath,
                         string stsMoPath,
                         string archiveMoPath,
                         NetworkCredential archiveAccount,
                         string sessionsStoragePath,
                         string stsName,
                         string managedObjectGuid, 
                         SRSReplicationState state,
                         Action markChanged, 
                   ISessionsMap sessionsMap,
                         ILogWriter jobLogger, ILogger logger)
            : base(TraceService.SessionReplicationTaskLogger, stsName, TaskLib.TaskType.Background, ServerEngineConfiguration.Instance.RegistryBasedTaskEnabledCheckInteval)
        {
            this.sessionDatabase = sessionDatabase;
            this.sessionsStoragePath = sessionsStoragePath;
            this.archiveAccount = archiveAccount;
            this.archiveMoPath = archiveMoPath;
            this.archiveRootPath = archiveRootPath;
            this.stsName = stsName;
            this.managedObjectGuid = managedObjectGuid;
            this.stsMoPath = stsMoPath;
            this.state = state;
            this.markChanged = markChanged;
            this.jobLogger = jobLogger;
            this.logger = logger;
            this.sessionsMap = sessionsMap;
        }

        public override bool Enabled { get { return true; } }

        protected override bool Perform()
        {
            try
            {
                UploadData();
                // Reached only if UploadData did not throw; an exception skips it and takes the
                // failure delay instead.
                ReSchedule(ServerEngineConfiguration.Instance.SessionReplicationRescheduleOnSuccess);
            }
            catch (Exception ex)
            {
                jobLogger.AppendRecord(
                    EventsHelper.GetCommonWarningWithoutItemEvent(managedObjectGuid,
                        string.Format(StringResources.UnableToSaveToDatabase, ex.Message)));
                ReSchedule(ServerEngineConfiguration.Instance.ManagedObjectTaskFailDelay);
                TraceService.SessionReplicationTaskLogger.Error(
                    string.Format("[SessionReplicationTask] Replicator [MonitoredItem '{0}']: Session load failed.", stsName), ex);
            }
            // Always true, even after an exception; a failure shows only in the job log, the trace
            // and the delay chosen.
            return true;
        }

        private void UploadData()
        {
            // Without a stored watermark the query starts at SqlDateTime.MinValue, the earliest
            // value the SQL Server datetime type accepts, so the first run covers every stored
            // session.
            List<SessionInfo> sessionsInfo = state.lastLoadedSessionTime.HasValue
                                                 ? sessionDatabase.GetLastSessionsSinceRecieveTime(state.lastLoadedSessionTime.Value)
                                                 : sessionDatabase.GetLastSessionsSinceRecieveTime(System.Data.SqlTypes.SqlDateTime.MinValue.Value);
            TraceService.SessionReplicationTaskLogger.Debug(
                    "[SessionReplicationTask] Replicator [Managed object '{0}']: Unprocessed sessions count {1}, from time: {2}",
                    stsName, sessionsInfo.Count,
                    state.lastLoadedSessionTime != null
                        ? state.lastLoadedSessionTime.Value.ToString(CultureInfo.InvariantCulture)
                        : "none");
            if (sessionsInfo.Count > 0)
            {
                // Sessions reach the importer newest end time first; its watermark calculation
                // uses only minimums and maximums, so the result does not depend on this order.
                SessionImporter loader = new SessionImporter(
                    sessionsInfo.OrderByDescending(x => x.EndTime),
                    stsMoPath, archiveMoPath, archiveAccount, sessionsStoragePath,
                    sessionDatabase.PublicPath, managedObjectGuid, stsName, archiveRootPath, UpdateLastSessionTimes,
                     sessionsMap,
                    jobLogger, logger);
                loader.Import();
                // The importer's callback may already have changed state.lastLoadedSessionTime, so
                // this logs the value as it stands after the import.
                TraceService.SessionReplicationTaskLogger.Info(
                    "[SessionReplicationTask] Replicator [MonitoredItem '{0}']: Loaded up to [{1}] session by LastModification time.",
                    stsName, state.lastLoadedSessionTime);
            }
        }

        /// <summary>
        /// Leaves a watermark unchanged when its argument is null, but calls markChanged on every
        /// invocation.
        /// </summary>
        private void UpdateLastSessionTimes(DateTime? recievedTime, DateTime? startTime)
        {
            if(recievedTime != null)
                state.lastLoadedSessionTime = recievedTime;

            if(startTime != null)
                state.lastLoadedSessionStartTime = startTime;

            markChanged();
        }

    }
}
