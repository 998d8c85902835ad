/*
 * Scheduled task that e-mails the managed object's report through MailSender. Until Configure
 * stores a configuration, Enabled is false and each run only logs a warning. A run sends when a
 * named forced-mail wait handle exists or when the schedule check allows it. It then sends either
 * the normal report, with sessions received since the shared reporter state's last session time,
 * or the license-expired report. Perform reschedules with a success or failure delay and returns
 * true in both cases.
 */
using System;
using System.Threading;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.Common.Helpers;
using Ellavan.UAVR.ServerLib;
using Ellavan.UAVR.ServerLib.Configuration;
using UAVR.Licensing;
using TaskLib;
using UAVR;
using UAVR.Common;
using UAVR.ServerLib;
using UAVR.Tasks.Reporting;

namespace UAVRServer.Tasks.Reporting
{
    public class ReportMailTask : BaseDeferedTask
    {      
        private readonly ILogger logger;
        private readonly ISessionDatabase sessionDatabase;
        private readonly string moName;
        private readonly ReporterState reporterState;
        private readonly ILogWriter logWriter;
        private ManagedObjectDefinition managedObjectConfiguration;        
        private SlidingSchedule schedule;
        private DateTime nextMailTime;       
        private DateTime? lastMailSendTime;

        public ReportMailTask(ILogger logger, string moName, ISessionDatabase sessionDb, ReporterState state, ILogWriter logWriter)
            : base(logger, moName, TaskType.MessagingTask, UAVR.ServerEngineConfiguration.Instance.ConfigBasedTaskEnabledCheckInteval)
        {           
            this.logger = logger;            
            this.sessionDatabase = sessionDb;           
            this.moName = moName;
            this.reporterState = state;
            this.logWriter = logWriter;
        }

        private ManagedObjectDefinition ManagedObjectConfiguration
        {
            get { return managedObjectConfiguration; }
        }

        private void SetManagedObjectConfiguration(ManagedObjectDefinition configuration)
        {
            managedObjectConfiguration = configuration;
        }

        /// <summary>
        /// True only when a configuration is set, it has a mail section, mail is enabled and the
        /// configuration as a whole is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return ManagedObjectConfiguration != null
                       && ManagedObjectConfiguration.ServerConfiguration.mailCfg != null
                       && ManagedObjectConfiguration.ServerConfiguration.mailCfg.IsEnabled
                   && ManagedObjectConfiguration.ServerConfiguration.configurationEnabled;
            }
        }

       
        /// <summary>
        /// nextMailTime is recomputed from the current UTC time only on the first call or when the
        /// daily first start time changes; a change of period alone keeps the existing anchor and
        /// just replaces the schedule.
        /// </summary>
        public void Configure(ManagedObjectDefinition moConfig)
        {
            logger.Info("Configuring Normal mail sending task for managed object [{0}]", moName);
            SetManagedObjectConfiguration(moConfig);
            SlidingSchedule parsedSchedule = new SlidingSchedule(ManagedObjectConfiguration.ServerConfiguration.mailCfg.ReportStartTime, TimeSpan.FromHours(moConfig.ServerConfiguration.mailCfg.ReportPeriod));
            
            if(schedule ==null || schedule.FirstStartTimeOfDay!=parsedSchedule.FirstStartTimeOfDay)
                nextMailTime = parsedSchedule.ComputeFirstStartTime(DateTime.UtcNow);
            
            schedule = parsedSchedule;
        }

        private void Process()
        {
            if(!Enabled)
            {
                logger.Warning("Sending normal e-mail notifications is disabled for [{0}]", moName);
                return;
            }

            try
            {
                // OpenExisting succeeds only if the named handle exists, which marks a forced send
                // that skips the timing check; when it throws, the schedule check below decides.
                EventWaitHandle.OpenExisting(Program.ForceMailWaitHandleName);               
                logger.Info("Sending e-mail normal notification with forced start.");
            }
            catch (Exception)
            {
                // A true result means the report is not due yet, so the run ends without sending.
                if (EnoughTimeSinceLastMail())
                {
                    logger.Debug("[{0}]Notification task is reviewing the alert action processing validity requirements (only at startup). WindowStateTracker / ReporterState.lastMailSentTimestamp: [{1}]",
                                 moName, reporterState.lastMailingTime);
                    return;
                }
            }

            // Both timestamps are set before the license lookup, so a run that then fails to get
            // license information still counts as this period's send.
            reporterState.lastMailingTime = DateTime.Now;
            lastMailSendTime = DateTime.UtcNow;

            logger.Debug("[{0}] Sending mail report at [{1}], configured for [{2}]", 
                moName, reporterState.lastMailingTime, ManagedObjectConfiguration.ServerConfiguration.mailCfg.ReportStartTimeString);

            LicenseInfo license = null;
            try
            {
                var licenseInfo = UAVR.ServerLib.ProductInfo.GetLicenseInfo();
                license = licenseInfo;
            }
            catch (Exception ex)
            {
                UAVR.TraceService.CommonLogger.Warning("Failed to build normal report: failed to retrieve license information.", new object[] { ex });
                logWriter.AppendRecord(
                                EventsHelper.GetCommonWarningWithoutItemEvent(
                                    ManagedObjectConfiguration.DisplayName,
                                    @"Failed to build normal report: failed to retrieve license information."));
                return;
            }

            MailSender mSender = new MailSender(logger,logWriter,moName);
           
            if (license.IsValid)
            {
                var sessions = sessionDatabase.GetLastRecievedSessions(reporterState.lastSessionTime);
                var data = new MailReportData(license, ManagedObjectConfiguration, sessionDatabase.PublicPath, sessions);

                mSender.SendNormalReport(data);

                // The high-water mark moves to the newest received time among the sessions just
                // reported; with no sessions it stays put and the next query starts from the same
                // point.
                if (sessions.Count > 0)
                {
                    var lastReceivedSessionTime = new DateTime();
                    foreach (var session in sessions)
                    {
                        if (session.recievedTime > lastReceivedSessionTime)
                            lastReceivedSessionTime = session.recievedTime;
                    }
                    reporterState.lastSessionTime = lastReceivedSessionTime;
                }

                logger.Info("Managed object: [{0}], normal e-mail notification sent with [{1}] sessions, state info [{2}]", moName, sessions.Count, reporterState.lastSessionTime);
            }
            else
            {
                // The license-expired report reads neither video path nor sessions, so both are
                // passed as null.
                var data = new MailReportData(license, ManagedObjectConfiguration, null, null);
                mSender.SendLicenseExpiredReport(data);
                logger.Info("Managed object: [{0}], license invalid e-mail notification sent successfully.", moName);
            }
        }

        /// <summary>
        /// Returns true when sending should be skipped. That is the case when the period is
        /// positive and either the last send in this process is at or after the start of the
        /// interval ending at the next scheduled time, or now is still before nextMailTime.
        /// Example: 24-hour interval, next time 08:00 tomorrow, last send 09:00 today gives true. A
        /// period of 0 always gives false, so every run sends.
        /// </summary>
        private bool EnoughTimeSinceLastMail()
        {
            var now = DateTime.UtcNow;
            var nextSendingTime = schedule.ComputeNextStartTime(nextMailTime, now);
            
            var isReportSentBeforeNextScheduledPossibleIntervalStarted = lastMailSendTime.HasValue && (lastMailSendTime.Value >= nextSendingTime.Add(-schedule.Interval));
            var isInvalidConfigurationOccured = now < nextMailTime;
            
            return ManagedObjectConfiguration.ServerConfiguration.mailCfg.ReportPeriod > 0
                   && (isReportSentBeforeNextScheduledPossibleIntervalStarted || isInvalidConfigurationOccured);
        }

        /// <summary>
        /// Returns true whatever happens; the outcome only picks the reschedule delay, and a
        /// failure also writes an error log and an event with the exception message.
        /// </summary>
        protected override bool Perform()
        {            
            try
            {
                Process();               
                var result = true;               
                {
                    ReSchedule(UAVR.ServerEngineConfiguration.Instance.MailTaskRescheduleOnSuccess);
                }
                return result;
            }
            catch (Exception ex)
            {
                ReSchedule(UAVR.ServerEngineConfiguration.Instance.ManagedObjectTaskFailDelay);
                logger.Error(string.Format(@"[{0}] Mail report task error", moName), ex);
                logWriter.AppendRecord(
                    EventsHelper.GetCommonWarningWithoutItemEvent(
                        ManagedObjectConfiguration.DisplayName,
                        string.Format(StringResources.EmailDeliveryFailed, ex.Message)));
            } 
            return true;
        }
    }
}
