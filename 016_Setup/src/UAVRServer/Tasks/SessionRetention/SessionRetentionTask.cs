/*
 * Runs retention for one managed object as a deferred task that reschedules itself. Perform acts
 * only after Configure has set a non-null period. It derives a UTC cutoff from local midnight
 * minus the period and runs retention only when the replication state's last loaded session
 * started after that cutoff. Video retention and then session retention each run only if the
 * cutoff is later than the matching date in the retention state. That date is advanced only after
 * the executor returns, so a cutoff is not processed twice. After a pass the task waits until the
 * next local midnight; after an exception it writes an event log warning and retries after the
 * configured fail delay.
 */
using System;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Common.EventLog;
using UAVR;
using UAVR.Common;
using UAVRServer.Tasks.SessionReplication;

namespace UAVRServer.Tasks.SessionRetention
{
    public class SessionRetentionTask : TaskLib.BaseDeferedTask
    {
        private readonly UAVR.Tasks.SessionRetention.RetentionState _retentionState;
        /// <summary>
        /// Null means not configured, and zero selects the default of seven days in
        /// GetRetentionDate.
        /// </summary>
        private int? _localVideoRetentionPeriodDays;
        private readonly SessionRetentionExecutor _retentionExecutor;

        private readonly string _moName;
        private readonly string _moDisplayName;
        private readonly ILogger _logger;
        private readonly SRSReplicationState _replicationState;
        private readonly ILogWriter _logWriter;

        public SessionRetentionTask(ILogger logger,
                                    SRSReplicationState replicationState,
                                    UAVR.Tasks.SessionRetention.RetentionState retentionState,
                                    SessionRetentionExecutor retentionExecutor,
                                    string moName,
                                    string moDisplayName,
                                    ILogWriter logWriter)
            : base(logger, moName, TaskLib.TaskType.SessionRetention, UAVR.ServerEngineConfiguration.Instance.ConfigBasedTaskEnabledCheckInteval)
        {
            _retentionState = retentionState;
            _logger = logger;
            _replicationState = replicationState;
            _retentionExecutor = retentionExecutor;
            _moName = moName;
            _logWriter = logWriter;
            _moDisplayName = moDisplayName;
        }

        /// <summary>
        /// Until this is called with a non-null value, each Perform only logs "not configured" and
        /// reschedules.
        /// </summary>
        public void Configure(int? localVideoRetentionPeriodDays)
        {
            _localVideoRetentionPeriodDays = localVideoRetentionPeriodDays;
            _logger.Info("Session Retention task for {0} is configured. Local Video retention period is {1}.", _moName, localVideoRetentionPeriodDays);
        }

        private void PerformSessionRetention(DateTime currentRetentionDate)
        {
            var lastSessionRetentionDate = _retentionState.LastSessionRetentionDate.ToUniversalTime();
            // Comparing in UTC against the stored last date prevents rerunning deletion for a
            // cutoff already done; the state is updated only if the executor returns without
            // throwing.
            if (currentRetentionDate > lastSessionRetentionDate)
            {
                _retentionExecutor.PerformSessionRetention(currentRetentionDate);
                _retentionState.LastSessionRetentionDate = currentRetentionDate;
                _logger.Info("Session Retention task for {0} is completed. Last retention date is {1}.", _moName, currentRetentionDate);
            }
            else
            {
                _logger.Info("No sessions to delete for {0}. Last retention date is {1}.", _moName, lastSessionRetentionDate);
            }
        }

        protected override bool Perform()
        {
            try
            {
                if (IsConfigured())
                {
                    DateTime? startDateFromSession = _replicationState.lastLoadedSessionStartTime;
                    DateTime retentionDate = GetRetentionDate().ToUniversalTime();

                    // A null start time means nothing has been loaded yet, so no deletion happens.
                    if (startDateFromSession != null && startDateFromSession > retentionDate)
                    {
                        //Perform session retention
                        PerformVideoRetention(retentionDate);
                        // Video retention runs first; it finds its files through GetSessions on
                        // the database, and session retention then calls DeleteSessions for the
                        // same cutoff.
                        PerformSessionRetention(retentionDate);
                    }
                    else
                    {
                        UAVR.TraceService.RetentionTaskLogger.Warning("{0} retention task - no sessions to delete", _moName);
                    }
                }
                else
                {
                    UAVR.TraceService.RetentionTaskLogger.Warning("{0} retention task - not configured", _moName);
                }
                // Calculation Next Retention Task Date
                var currentTime = DateTime.Now.Date;
                // The delay runs to the next local midnight: at 22:30 it is 1 hour 30 minutes.
                ReSchedule(currentTime.AddDays(1) - DateTime.Now);
                return true;
            }
            catch (Exception ex)
            {
                _logWriter.AppendRecord(EventsHelper.GetCommonWarningWithoutItemEvent(_moDisplayName, string.Format(StringResources.UnableToDeleteOldVideo, ex.Message)));
                // A failure retries after the configured fail delay instead of waiting for
                // midnight, and Perform still returns true.
                ReSchedule(UAVR.ServerEngineConfiguration.Instance.ManagedObjectTaskFailDelay);
                UAVR.TraceService.RetentionTaskLogger.Error(string.Format("Error retention executor task. {0}", _moName), ex);
            }
            return true;
        }

        private void PerformVideoRetention(DateTime currentRetentionPeriod)
        {
            var lastVideoRetentionDate = _retentionState.LastVideoRetentionDate.ToUniversalTime();
            if (currentRetentionPeriod > lastVideoRetentionDate)
            {
                _retentionExecutor.PerformVideoRetention(currentRetentionPeriod);
                _retentionState.LastVideoRetentionDate = currentRetentionPeriod;
                _logger.Info("Session Retention task for {0} is completed. Last retention date is {1}.", _moName, currentRetentionPeriod);
            }
            else
            {
                _logger.Info("No videos to delete for {0}. Last retention date is {1}.", _moName, lastVideoRetentionDate);
            }
        }

        /// <summary>
        /// The task reports itself enabled even when unconfigured; Perform handles that case by
        /// logging and rescheduling.
        /// </summary>
        public override bool Enabled
        {
            get { return true; }
        }

        private DateTime GetRetentionDate()
        {
            // A period of 30 gives a cutoff 30 days before today's local midnight; zero gives 7
            // days.
            if (_localVideoRetentionPeriodDays == 0)
                return DateTime.Now.Date.AddDays(-7);
            return DateTime.Now.Date.AddDays(-_localVideoRetentionPeriodDays.Value);
        }

        private bool IsConfigured()
        {
            return _localVideoRetentionPeriodDays != null;
        }
    }
}
