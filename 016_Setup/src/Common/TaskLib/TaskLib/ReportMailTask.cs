/*
 * Emails a report of newly received sessions for one managed object. Configure supplies the
 * object's definition, and Perform calls PerformMailing and then reschedules. A mailing is sent
 * only when mail is enabled, the schedule allows it, and the database has sessions received after
 * the last reported one. The shared ReporterState records when the last mailing happened and the
 * newest session time already reported, so the next run picks up from there.
 */
using System;

using System.Xml.Serialization;
using TaskLib;
using System.Runtime.Remoting;
using System.Security.Authentication;
using System.Collections.Generic;
using System.Xml.Xsl;
using UAVR.ManagedObjectManagement.ComputerManagement.Installation;
using UAVR.Common;
using UAVR.ServerLib;
using UAVR.Licensing;
using UavrServer.lib.Configuration;
using UAVR.Common.Policy;

namespace UAVR.Tasks.Reporting
{
    public class ReportMailTask : BaseDeferedTask
    {
        private readonly ISessionDatabase sessionDB;
        private readonly string mo;
        private readonly IReportFormatter reportFormatter;
        private readonly IEMailSender mailSender;

        public readonly ReporterState State;

        private readonly ILogger logger;
        /// <summary>
        /// Null until Configure is called, which keeps Enabled false until then.
        /// </summary>
        private ManagedObjectDefinition moConfig;

        public ReportMailTask(
            ILogger logger, 
            string moName,
            ISessionDatabase sessionDb, 
            IReportFormatter reportFormatter,
            IEMailSender mailSender,
            ReporterState state)
            : base(logger, moName, TaskType.MAIL_REPORT, ServerEngineConfiguration.Instance.ConfigBasedTaskEnabledCheckInteval)
        {
            this.mailSender = mailSender;
            this.logger = logger;
            this.sessionDB = sessionDb;
            this.mo = moName;
            this.State = state;
            this.reportFormatter = reportFormatter;
        }

        private ManagedObjectDefinition MO
        {
            get { return moConfig; }
            set { moConfig = value; }
        }

        public override bool Enabled
        {
            get 
            { 	 
                // Every link in the chain must be present: the definition, its SMTP settings, and
                // an enabled mail configuration.
                return MO != null 
                    && MO.RootConfig.SmtpSettings != null
                    && MO.ServerConfiguration.mailCfg != null 
                    && MO.ServerConfiguration.mailCfg.IsEnabled;
            }
        }

        public void Configure(UavrServerConfiguration cfg, ManagedObjectDefinition moConfig)
        {
            logger.Info("Task MO={0}: Configuration was changed", mo);
            
            this.moConfig = moConfig;
        }

        private void PerformMailing()
        {
            if (!Enabled)
            {
                logger.Warning("Task MO={0}: Skipping Mail Report Generation because it is disabled", mo);
                return;
            }

            if (NeedToWaitForScheduledMailing())
            {
                logger.Debug("Task MO={0}: Skipping Mail Report Generation because Last mailing time = {1}", mo, State.lastMailingTime);
                return;
            }

            // Set before sessions are fetched, so a run that finds no sessions still counts as a
            // mailing for the schedule check.
            State.lastMailingTime = DateTime.Now;
            logger.Debug("Task MO={0}: Mail report generation was started. lastMailingTime = {1}, ReportStartTimeString = {2}", mo, State.lastMailingTime, MO.ServerConfiguration.mailCfg.ReportStartTimeString);

            // Returns sessions received after the last reported session time stored in State.
            var lastSessions = sessionDB.GetLastRecievedSessions(State.lastSessionTime);

            if (lastSessions.Count == 0)
            {
                logger.Info("Task MO={0}: skipping mailing because there are no new sessions", mo);
                return;
            }

            mailSender.SendEMail(
                    string.Format(StringResources.EMailReportSubject, MO.DisplayName),
                    reportFormatter.FormatReport(new MailReportData(ProductInfo.GetLicenseInfo(), MO, sessionDB.PublicPath, lastSessions)),
                    MO.ServerConfiguration.mailCfg.GetRecipients());

            // Updated only after SendEMail returns, so if sending throws, the same sessions are
            // fetched and sent on the next attempt.
            State.lastSessionTime = FindMaxTime(lastSessions);

            logger.Info("Task MO={0}: mailing - number of sessions = {1} from date = {2}", mo, lastSessions.Count, State.lastSessionTime);
        }

        private bool NeedToWaitForScheduledMailing()
        {
            // Waiting applies only when ReportPeriod is positive and a mailing has happened
            // before. With a period of 0 or less, every run may send.
            if (MO.ServerConfiguration.mailCfg.ReportPeriod > 0 
                    && State.lastMailingTime != null 
                    && State.lastMailingTime > MO.ServerConfiguration.mailCfg.GetNextSendingTime(DateTime.Now))
                return true;

            return false;

        }
        /// <summary>
        /// Returns the latest received time among the sessions, or null for an empty sequence. For
        /// example, the times 10:00, 12:00 and 11:00 give 12:00.
        /// </summary>
        private DateTime? FindMaxTime(IEnumerable<SessionInfo> sessions)
        {
            DateTime? maxTime = null;
            foreach (var session in sessions)    
            {
                if (maxTime != null && session.recievedTime <= maxTime)
                    continue;

                maxTime = session.recievedTime;
            }

            return maxTime;
        }

        protected override bool Perform()
        {
            try
            {
                PerformMailing();

                // On success, the task runs again after MailTaskRescheduleOnSuccess. On failure,
                // it runs again after the failure delay. Perform returns true either way.
                ReSchedule(ServerEngineConfiguration.Instance.MailTaskRescheduleOnSuccess);

                return true;
            }
            catch (Exception ex)
            {
                ReSchedule(ServerEngineConfiguration.Instance.ManagedObjectTaskFailDelay);
                this.logger.Error(string.Format("Mailing task failed (MO = {0}) ", mo), ex);
            }
            return true;
        }
    }
}
