using System;
using System.IO;
using System.Threading;
using Ellavan.Interop;
using Ellavan.UAVR.ConfigServer;
using Ellavan.UAVR.ServerLib.Configuration;
using UAVR.ServerLib;
using UAVRServer.Tasks.Reporting;
using Xunit;

namespace UAVRServer.Tests
{
    [Collection("ConfigServerFolder")]
    public class MailReportTests
    {
        [Fact]
        public void TheUnlicensedProductsReportTaskMailsTheLicenceExpiredReportThroughTheNotificationClient()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-mail-" + Guid.NewGuid().ToString("N"));
            ConfigServerFactory.Folder = folder;
            try
            {
                var mail = new global::Configuration.MailConfiguration { IsEnabled = true, ReportPeriod = 24, ReportStartTime = TimeSpan.FromHours(8) };
                var mo = new ManagedObjectDefinition
                {
                    Name = "alpha",
                    DisplayName = "alpha",
                    RootConfig = new RootConfiguration { ArchivePath = folder },
                    ServerConfiguration = new global::Configuration.ServerConfiguration { mailCfg = mail },
                };
                var task = new ReportMailTask(UAVR.TraceService.ReportMailTaskLogger, "alpha", new SessionDatabase { StoragePath = folder },
                    new UAVR.Tasks.Reporting.ReporterState(), null);
                task.Configure(mo);
                using (new EventWaitHandle(false, EventResetMode.ManualReset, @"Global\UAVRServerForceMail"))
                    task.Execute();

                string[] sent = Directory.GetFiles(Path.Combine(folder, "Outbox"));
                Assert.Single(sent);
                string message = File.ReadAllText(sent[0]);
                Assert.Contains("ReportName=\"UAVR License Expired Report\" ManagedObject=\"alpha\"", message);
                Assert.Contains("LicenseDaysLeft=\"0\"", message);
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
