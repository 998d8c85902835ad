/*
 * Connects to the SQL Server Reporting Services report server named in the reporting settings and
 * validates it, either directly or through a background worker shown behind a wait-progress
 * display with a title and message.
 */
using EllaVanLib.BackgroundWork;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.SqlWizard.SharedData.SRS;
using System.Diagnostics;
using System.Windows.Forms;


namespace EllaVan.ChangeReporterSnapIn
{
    // connect and validate SRS report server
    public static class SRSReportServerConnector
    {
        #region  connect and validate SRS report server
        public static void AsyncConnectSRSReportServer(SQLReportingSettings currentSettings, IWin32Window owner)
        {
            Trace.TraceInformation("begin new thread");
            // The worker is typed on the settings object, which DoWork hands to
            // DoConnectSRSReportServer.
            IBackgroundWorker<SQLReportingSettings> backgroundWorker = BackgroundWorkerCreator.Create<SQLReportingSettings>();
            string displayedTitle = UiResources.GetText084();
            string displayedMessage = UiResources.GetText039();
            backgroundWorker.ShowWaitProgress(displayedTitle, displayedMessage, owner);
            backgroundWorker.DoWork(DoConnectSRSReportServer, currentSettings);
            
            Trace.TraceInformation("end async connect");
        }

        public static void DoConnectSRSReportServer(SQLReportingSettings currentSettings)
        {
            ConnectSRSReportServer(currentSettings);
        }

        public static void ConnectSRSReportServer(SQLReportingSettings currentSettings)
        {
            // Connect runs before ValidateServer, and any exception from either call is not caught
            // in this method.
            SRS_Util srsUtil = new SRS_Util();
            srsUtil.Connect(currentSettings.SRSReportServer);
            srsUtil.ValidateServer();
        }

        #endregion

    }
}
