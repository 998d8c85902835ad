/*
 * Periodic task that copies sessions from the local session database into an SRS database, picking
 * up only sessions received since the time stored in an SRSReplicationState. Enabled allows a run
 * only with valid connection settings, the reporting feature switched on, and usable credentials
 * when Windows authentication is used. Perform runs LoadingSessions, impersonating that account
 * under Windows authentication. It then reschedules itself with the success delay, or with the
 * failure delay when an exception escaped.
 */
using System;
using System.Linq;
using UavrServer.lib.Configuration;
using UAVR.Common;
using UAVR.Common.Impersonation;
using UAVR.ServerLib;
using UAVR.ServerLib.Database;
using TaskLib;

namespace UAVR.SessionReplication
{
    class SRSReprlicationTask:BaseDeferedTask
    {
        private readonly SessionDatabase _localSessionDb;
        private readonly string _instanceName;
        private readonly DbSettings _dbSettings;
        private readonly DbImporter _dbImporter;
        private readonly SecuredAccount _credentialsByWhomSessionReplicationIsPerformed;
        /// <summary>
        /// Replication watermark, changed in place after each import, so any holder of the same
        /// instance can persist the new value.
        /// </summary>
        private readonly SRSReplicationState _state;

        public SRSReprlicationTask(SessionDatabase localSessionDb, string publicDir, 
            string instanceName, string computerToReplicateTo, 
            SecuredAccount credentialsByWhomSessionReplicationIsPerformed, SRSReplicationState state)
            : base(TraceService.SessionReplicationTaskLogger, instanceName, TaskLib.TaskType.Periodic, ServerEngineConfiguration.Instance.RegistryBasedTaskEnabledCheckInteval)
        {
            _credentialsByWhomSessionReplicationIsPerformed = credentialsByWhomSessionReplicationIsPerformed;
            _localSessionDb = localSessionDb;
            _instanceName = instanceName;
            _state = state;
            _dbSettings = new DbSettings(_instanceName);
            // The settings and the importer are built once here and reused by every run.
            _dbImporter = new DbImporter(_dbSettings, publicDir, localSessionDb.PublicPath, computerToReplicateTo);

        }

        #region AbstractClasses members
        public override bool Enabled
        {
            get
            {
                if (!_dbSettings.IsValid)
                {
                    TraceService.SessionReplicationTaskLogger.Warning("{0}: DIS CONNECTION WITH SRS IS NOT VALID {1} DISABLING SRS REPLICATION", _instanceName, _dbSettings.ConnectionString);
                    return false;
                }
                if (!_dbSettings.IsReportingEnabled)
                {
                    TraceService.SessionReplicationTaskLogger.Warning("{0}: SRS.Reporting FEATURE IS NOT ENABLED IN SRS.Server DISABLING SRS REPLICATION", _instanceName);
                    return false;
                }
                // SQL authentication needs no account. Windows authentication needs one that
                // SecuredAccount.IsValid accepts, because Perform impersonates it.
                if (_dbSettings.IsWindowsAuthenticationMode && !SecuredAccount.IsValid(_credentialsByWhomSessionReplicationIsPerformed))
                {
                    TraceService.SessionReplicationTaskLogger.Warning("{0}: WINDOWS AUTHENTIFICATION MODE FOR SRS IS SELECTED, BUT CREDENTIALS FOR USE WITH SRS ARE PROVIDED {1} DISABLING SRS REPLICATION", _instanceName, _credentialsByWhomSessionReplicationIsPerformed);
                    return false;
                }
                return true;
            }
        }
        protected override bool Perform()
        {
            try
            {
                if (!_dbSettings.IsWindowsAuthenticationMode)
                {
                    LoadingSessions();
                }
                else
                {
                    using (new Impersonator(_credentialsByWhomSessionReplicationIsPerformed.Username,
                            _credentialsByWhomSessionReplicationIsPerformed.Domain, _credentialsByWhomSessionReplicationIsPerformed.CleanPassword))
                        LoadingSessions();
                }

                // Also reached when LoadingSessions returns early on a failed connection check,
                // because that path logs instead of throwing.
                ReSchedule(ServerEngineConfiguration.Instance.SessionReplicationRescheduleOnSuccess);
            }
            catch (Exception x)
            {
                // Any exception, including one from the import, skips the watermark update, so the
                // next run retries from the same time stamp.
                ReSchedule(ServerEngineConfiguration.Instance.ManagedObjectTaskFailDelay);
                TraceService.SessionReplicationTaskLogger.Error(string.Format("{0}: SESSION REPLICATION TO SRS FAILED.Reschedule for next iteration", _instanceName), x);
            }
            // Returns true whether or not the run failed; the outcome shows only in the chosen
            // reschedule delay.
            return true;
        }
        #endregion

        private void LoadingSessions()
        {
            if (!_dbSettings.CheckConnection())
            {
                TraceService.SessionReplicationTaskLogger.Error(string.Format("{0}: SESSION REPLICATION TO SRS FAILED", _instanceName));
                return;
            }
            var fromTimeStamp = _state.lastLoadedSessionTime;

            // Without a watermark every session is requested, starting from SqlDateTime.MinValue,
            // the earliest value a SQL Server datetime column accepts.
            var sessions = fromTimeStamp.HasValue
                               ? _localSessionDb.GetLastSessionsSinceRecieveTime(fromTimeStamp.Value)
                               : _localSessionDb.GetLastSessionsSinceRecieveTime(System.Data.SqlTypes.SqlDateTime.MinValue.Value);
            TraceService.SessionReplicationTaskLogger.Debug("{0}: SRS REPLICATION: {1} SESSIONS FOUND SINCE {2}", _instanceName, sessions.Count, fromTimeStamp.HasValue ? fromTimeStamp.Value.ToLongTimeString() : "-BEGINING-");

            if (sessions.Count > 0)
            {
                // The target database is ensured only when there is something to import.
                _dbSettings.EnsureSRSDBExist();
                _dbImporter.ImportSessions(sessions);
                // The watermark advances to the newest receive time in the batch, and only after
                // ImportSessions returns; for example, sessions received at t1, t3 and t2 with t1
                // < t2 < t3 leave t3.
                _state.lastLoadedSessionTime = sessions.Max(x => x.recievedTime);
                TraceService.SessionReplicationTaskLogger.Info("{0}: {1} IS NEW LAST TIME STAMP FOR SRS REPLICATION", _instanceName, _state.lastLoadedSessionTime);
            }

        }
    }
}
