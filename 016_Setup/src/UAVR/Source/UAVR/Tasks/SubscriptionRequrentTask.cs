/*
 * Deferred task that sends provider subscription e-mails for one monitored object and then
 * reschedules itself. Configure must supply SMTP settings and an account before the task counts as
 * enabled. Each Perform run impersonates that account and calls SubscriptionDeliveryHelper with
 * parameters built from the object name and its subscriptions folder. It logs any returned errors
 * as warnings. With no errors the next run is the following day at 03:00; otherwise it comes after
 * the configured failure delay.
 */
using System;
using TaskLib;
using UAVR.AgentLib.Configuration;
using UAVR.Alerts.Delivery;
using UAVR.AlertSettings;
using UAVR.Common;
using UAVR.Common.Impersonation;
using EllaVan.SubscriptionHelper;
using EllaVan.SubscriptionHelper.Configuration;
using UavrServer.lib.Configuration;

namespace UAVR.Tasks
{
    public class SubscriptionRequrentTask : BaseDeferedTask
    {
        private readonly string moName;
        private SecuredAccount account;
        private EllaVan.SubscriptionHelper.SMTPSettings smtpSettings;

        public SubscriptionRequrentTask( string moName) : 
            base(TraceService.SubscriptionSendTaskLogger, 
            moName,
            TaskType.Subscriptions,
            ServerEngineConfiguration.Instance.ConfigBasedTaskEnabledCheckInteval)
        {
            this.moName = moName;
        }

        /// <summary>
        /// Converts the settings into the SubscriptionHelper type; calling again replaces both
        /// stored values.
        /// </summary>
        public void Configure(EllaVan.ChangeReporterConfigurator.SMTPSettings settings,SecuredAccount account)
        {
            this.account = account;
            this.smtpSettings = GetSmtpSettings(settings);
        }

        private EllaVan.SubscriptionHelper.SMTPSettings GetSmtpSettings(EllaVan.ChangeReporterConfigurator.SMTPSettings x)
        {
            EllaVan.SubscriptionHelper.SMTPSettings result = new EllaVan.SubscriptionHelper.SMTPSettings(
                x.ServerName, x.Port,x.FromAddress, x.UseSmtpAuthChecked,
                x.UseSSL, x.UseSSLImpliced, x.UserName,
                x.FIPSUnencryptedUserPassword );
            return result;
        }

        public override bool Enabled
        {
            get
            {
                // Stays false until Configure has stored non-null settings and account.
                return smtpSettings != null && account != null;
            }
        }

        protected override bool Perform()
        {
            try
            {
                string fileStorageFolder = Paths.ProviderSubscriptionsFolder
                .GetPath(moName, StringResources.ProviderSubscriptionsFolder);

                string group = string.Empty;
                string emailtemplateName = string.Empty;
                // Group and e-mail template name are passed as empty strings.
                SubscriptionDeliveryParameters p = new SubscriptionDeliveryParameters(StringResources.ConfigFileName, StringResources.ProviderSubscriptionsFolder,
                    moName, fileStorageFolder, smtpSettings.SenderAddress, group, emailtemplateName);

                string[] errors;
                using (new Impersonator(account.Username, account.Domain, account.CleanPassword))
                {
                    SubscriptionDeliveryHelper.SendSubscriptions(smtpSettings, p, out errors);
                }

                foreach (string error in errors)
                {
                    TraceService.SubscriptionSendTaskLogger.Warning(error);
                }

                // A single error is enough to take the failure delay instead of the daily slot.
                if (errors.Length == 0)
                    ScheduleNextSendforTommorrow();
                else
                    ScheduleNextError();
            }
            catch (Exception ex)
            {
                TraceService.SubscriptionSendTaskLogger.Error(String.Format("Task for the monitored object '{0}' has fail.", moName), ex);
                ScheduleNextError();
            }
            // Always returns true, even after an exception, which is logged and turned into a
            // failure reschedule.
            return true;
        }

        private void ScheduleNextError()
        {
            ReSchedule(ServerEngineConfiguration.Instance.ManagedObjectTaskFailDelay);
        }

        private void ScheduleNextSendforTommorrow()
        {
            // Example: at 14:30 the target is tomorrow 00:00 plus 3 hours, so the delay is 12 h 30
            // min. At 02:00 the delay is 25 h, because the target is always on the following day.
            ReSchedule(DateTime.Now.Date.AddDays(1).AddHours(3) - DateTime.Now);
        }

    }
}
