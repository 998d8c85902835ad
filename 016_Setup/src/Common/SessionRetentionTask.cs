/*
 * Runs scheduled cleanup of session logs and of video recordings for one managed object,
 * delegating the actual deletion to SessionRetentionExecutor. Configure sets the retention
 * periods, and a null period disables that kind of retention. Each kind runs only when its
 * computed cutoff date is later than the one recorded in the shared RetentionState, so repeated
 * runs on the same day do nothing. After a successful run the task reschedules itself for the next
 * local midnight.
 */
using System;

using System.Xml.Serialization;
using TaskLib;
using System.Runtime.Remoting;
using System.Security.Authentication;
using UAVR.Common;
using UAVR.Tasks.SessionRetention;

namespace UAVR
{
    public class SessionRetentionTask : BaseDeferedTask
    {
        /// <summary>
        /// Holds the last cutoff dates already applied. It is read and updated on every run, so
        /// cleanup is not repeated for the same cutoff.
        /// </summary>
        public readonly RetentionState RetentionState;

        /// <summary>
        /// Null until Configure is called. While null, the corresponding retention is disabled.
        /// </summary>
        int? sessionLogRetentionPeriodMonths = null;
        int? videoRetentionPeriodDays = null;

        private readonly SessionRetentionExecutor retentionExecutor;
        private readonly string repCenterName;
        private readonly ILogger logger;

        public SessionRetentionTask(ILogger logger, RetentionState state, SessionRetentionExecutor retentionExecutor, String moName)
            : base(logger, moName, TaskType.SESSION_RETENTION, ServerEngineConfiguration.Instance.ConfigBasedTaskEnabledCheckInteval)
        {
            this.RetentionState = state;
            this.logger = logger;
            this.retentionExecutor = retentionExecutor;
            repCenterName = moName;
        }

        /// <summary>
        /// The session period is a plain int, so after this call session retention is always
        /// enabled. Only video retention can be switched off, by passing null.
        /// </summary>
        public void Configure(int sessionLogRetentionPeriodMonths, int? videoRetentionPeriodDays)
        {
            this.videoRetentionPeriodDays = videoRetentionPeriodDays;
            this.sessionLogRetentionPeriodMonths = sessionLogRetentionPeriodMonths;

            logger.Info("Task {0} configured: keeping videos {1} days, keeping session logs {2} months", repCenterName, videoRetentionPeriodDays, sessionLogRetentionPeriodMonths);
        }

        public void SessionCleanupAfterRetentionPeriod()
        {
            DateTime retentionDate = CalculateSessionRetentionPeriod();
            // Only a cutoff that has moved forward triggers deletion. The state is updated after
            // the executor returns, so a failed deletion is retried next time.
            if (retentionDate > RetentionState.LastSessionRetentionDate)
            {
                retentionExecutor.PerformSessionRetention(retentionDate);
                RetentionState.LastSessionRetentionDate = retentionDate;
                logger.Info("Task {0}: executed session retention for data older than {1}", repCenterName, retentionDate);
            }
            else
            {
                logger.Info("Task {0}: skipping session retention because next cleanup will be performed after {1}", repCenterName, RetentionState.LastSessionRetentionDate);
            }
        }

        protected override bool Perform()
        {
            try
            {
                if (IsSessionRetentionEnabled())
                {
                    // An exception here skips video retention for this run as well, because both
                    // steps share one try block.
                    SessionCleanupAfterRetentionPeriod();
                }
                else
                {
                    TraceService.RetentionTaskLogger.Warning("Task {0}: skipping session retention because it is disabled", repCenterName);
                }

                if (IsVideoRetentionEnabled())
                {          
                    PerformVideoRetention(); 
                }
                else
                {
                    TraceService.RetentionTaskLogger.Warning("Task {0}: skipping video retention because it is disabled", repCenterName);
                }
        
                // For example, a run at 23:00 is rescheduled one hour later.
                ReSchedule(DateTime.Now.Date.AddDays(1) - DateTime.Now);
                
                return true;
            }
            catch (Exception ex)
            {
                // On failure, the run is retried after the configured failure delay instead of
                // waiting for midnight.
                ReSchedule(ServerEngineConfiguration.Instance.ManagedObjectTaskFailDelay);
                TraceService.RetentionTaskLogger.Error(string.Format("Task {0}: failed to perform session retention", repCenterName), ex);
            }
            return true;
        }

        private void PerformVideoRetention()
        {
            DateTime retentionDate = CalculateVideoRetentionPeriod();
            if (retentionDate > RetentionState.LastVideoRetentionDate)
            {
                retentionExecutor.PerformVideoRetention(retentionDate);
                RetentionState.LastVideoRetentionDate = retentionDate;
                logger.Info("Task {0}: executed session retention for data older than {1}", repCenterName, retentionDate);
            }
            else
            {
                logger.Info("Task {0}: skipping video retention because next cleanup will be performed after {1}", repCenterName, RetentionState.LastVideoRetentionDate);
            }
        }

        public override bool Enabled
        {
            get
            {
                // False before Configure, because both periods start as null.
                return IsSessionRetentionEnabled() || IsVideoRetentionEnabled();
            }
        }

        private DateTime CalculateSessionRetentionPeriod()
        {
            // A period of 0 falls back to a one-week cutoff. For example, 3 months gives today's
            // local date minus 3 months, and 0 gives today minus 7 days.
            return sessionLogRetentionPeriodMonths == 0 ? DateTime.Now.Date.AddDays(-7) : DateTime.Now.Date.AddMonths(-sessionLogRetentionPeriodMonths.Value);
        }

        private DateTime CalculateVideoRetentionPeriod()
        {
            // Same rule in days: for example, 30 keeps 30 days of video, and 0 falls back to 7
            // days.
            return videoRetentionPeriodDays == 0 ? DateTime.Now.Date.AddDays(-7) : DateTime.Now.Date.AddDays(-videoRetentionPeriodDays.Value);
        }

        private bool IsSessionRetentionEnabled()
        {
            return sessionLogRetentionPeriodMonths != null;
        }

        private bool IsVideoRetentionEnabled()
        {
            return videoRetentionPeriodDays != null;
        }
    }
}
