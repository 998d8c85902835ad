// The SQL reporting parts of the console: the nodes of a provider's reports and report subscriptions on SQL Server
// Reporting Services, the report server paths, and the SQL Server connection checks of the wizard pages.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.SnapInLib;
using EllaVan.SqlWizard.SharedData.SRS;
using EllaVanLib.BackgroundWork;
using sessioninterfaces;

namespace EllaVan.SQLReportViewer
{
    /// <summary>
    /// The SQL reports of a provider: the reports of its product folder on the report server; each opens in the
    /// Report Manager.
    /// </summary>
    internal sealed class NodeReportFolder : BaseScopeNode
    {
        public static readonly string RootName = "SQL Reports";
        public static readonly string FeatureDescription = "The SQL reports show the collected changes from the SQL Server database through SQL Server Reporting Services. They come with the full edition of the product.";

        private readonly IChangeReporterProviderLicInfo licInfo;
        private readonly ProviderReference providerReference;

        public NodeReportFolder(IChangeReporterProviderLicInfo licInfo, ProviderReference providerReference)
            : base(false)
        {
            this.licInfo = licInfo;
            this.providerReference = providerReference;
            DisplayName = RootName;
            NodeIconHelper.ApplyIcon(this, RootIcon);
            Tag = providerReference;
            EnabledStandardVerbs = StandardVerbs.Refresh;
        }

        public static Icon RootIcon
        {
            get { return UiResources.GetIcon048(); }
        }

        public static Image LargeImage
        {
            get { return UiResources.GetImage051(); }
        }

        protected override void OnExpand(AsyncStatus status)
        {
            ListReports();
        }

        protected override void OnRefresh(AsyncStatus status)
        {
            ListReports();
        }

        private void ListReports()
        {
            Children.Clear();
            SQLReportingSettings settings = providerReference.CurrentSQLReportingSettings;
            try
            {
                using (SRS_Util srs = new SRS_Util())
                {
                    srs.Connect(settings.SRSReportServer);
                    foreach (string path in srs.ListReports("/" + licInfo.ProductName))
                        Children.Add(LinkNode(Path.GetFileName(path), settings.SRSReportManager.TrimEnd('/') + "/Pages/Report.aspx?ItemPath=" + Uri.EscapeDataString(path)));
                }
            }
            catch (Exception ex)
            {
                MessageDisplay.ShowNodeException(UiResources.GetText015(), ex, this);
            }
        }

        internal static ScopeNode LinkNode(string name, string target)
        {
            BaseScopeNode node = new BaseScopeNode(true);
            node.DisplayName = name;
            node.Tag = target;
            Microsoft.ManagementConsole.Action open = new Microsoft.ManagementConsole.Action("Open", target);
            open.Triggered += (sender, e) => Process.Start(target);
            node.ActionsPaneItems.Add(open);
            return node;
        }
    }

    internal static class SqlServerAllowRemoteConnectionsController
    {
        /// <summary>
        /// Makes sure the SQL Server takes remote connections (offering to switch them on), then waits until the
        /// check of the caller connects.
        /// </summary>
        public static void CheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, SQLReportingSettings settings,
            EllaVan.SqlServerManagement.SqlServerManagementController.CheckRemoteConnections checkConnection)
        {
            EllaVan.SqlServerManagement.SqlServerManagementController controller = new EllaVan.SqlServerManagement.SqlServerManagementController();
            if (settings.IsIntegratedSecurityEnabled)
                controller.CheckAllowRemoteConnectionsSqlServerSettings(owner, caption, settings.SQLServer);
            else
                controller.CheckAllowRemoteConnectionsSqlServerSettings(owner, caption, settings.SQLServer, settings.User, settings.Password);
            if (controller.IsError)
                throw controller.Exception;
            controller.WaitForRemoteConnectionsAllowed(checkConnection);
        }
    }
}

namespace EllaVan.SQLReportViewer.Subscription
{
    /// <summary>
    /// The report subscriptions of a provider: the subscription files in the provider's subscription data folder.
    /// </summary>
    internal sealed class NodeRootSubscription : BaseScopeNode
    {
        public static readonly string RootName = "Subscriptions";
        public static readonly string FeatureDescription = "Subscriptions send the reports by e-mail on a schedule. They come with the full edition of the product.";

        private readonly ProviderReference providerReference;

        public NodeRootSubscription(ChangeReporterConfiguration configuration, ProviderReference providerReference)
            : base(false)
        {
            this.providerReference = providerReference;
            DisplayName = RootName;
            NodeIconHelper.ApplyIcon(this, RootIcon);
            Tag = configuration;
        }

        public static Icon RootIcon
        {
            get { return UiResources.GetIcon066(); }
        }

        public static Image LargeImage
        {
            get { return UiResources.GetImage074(); }
        }

        protected override void OnExpand(AsyncStatus status)
        {
            Children.Clear();
            string folder = providerReference.SupportedInterface<IChangeReporterSubscriptionProvider>().GetSubscriptionDataPath(providerReference);
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder))
                Children.Add(NodeReportFolder.LinkNode(Path.GetFileNameWithoutExtension(file), file));
        }
    }
}

namespace EllaVan.SRSPath
{
    /// <summary>Where SQL Server Express and its Reporting Services are found on this computer by default.</summary>
    internal static class ReportsServerDefaultConstants
    {
        public static readonly string SqlServerInstance = "localhost\\SQLEXPRESS";
        public static readonly string ReportServerUrl = "http://localhost/ReportServer_SQLEXPRESS";
        public static readonly string ReportManagerUrl = "http://localhost/Reports_SQLEXPRESS";
    }

    /// <summary>
    /// Finds the Reporting Services of a SQL Server before the settings are used: the given report server, or else the
    /// one of the SQL Server's computer, must answer.
    /// </summary>
    internal sealed class SRSPathController
    {
        public string ReportServer { get; private set; }

        public string ReportManager { get; private set; }

        /// <returns>true when the report server answered at other paths than the given ones (ReportServer and ReportManager hold them)</returns>
        public bool CheckBeforeStart(string sqlServer, string user, string password, bool integratedSecurity, string reportServer, string reportManager, IWin32Window owner)
        {
            ReportServer = reportServer;
            ReportManager = reportManager;
            if (Answers(reportServer, integratedSecurity ? null : user, password))
                return false;
            ReportServer = EllaVanLib.DB_Utils.ChangeSRSDependentPath(sqlServer, ReportsServerDefaultConstants.ReportServerUrl);
            ReportManager = EllaVanLib.DB_Utils.ChangeSRSDependentPath(sqlServer, ReportsServerDefaultConstants.ReportManagerUrl);
            if (!Answers(ReportServer, integratedSecurity ? null : user, password))
                throw new InvalidOperationException("No report server answers at " + reportServer + " or " + ReportServer + ".");
            return true;
        }

        private static bool Answers(string reportServer, string user, string password)
        {
            try
            {
                using (SRS_Util srs = new SRS_Util())
                    srs.Connect(reportServer, user, password);
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("The report server {0} does not answer: {1}", reportServer, ex.Message);
                return false;
            }
        }
    }
}

namespace EllaVan.ChangeReporterSnapIn
{
    internal static class SQLServerConnector
    {
        /// <summary>Connects to the SQL Server of the settings behind a progress window; a failure is thrown.</summary>
        public static void AsyncConnectSQLServer(SQLReportingSettings settings, IWin32Window owner)
        {
            IBackgroundWorker<SQLReportingSettings> worker = BackgroundWorkerCreator.Create<SQLReportingSettings>();
            worker.ShowWaitProgress(UiResources.GetText084(), "Connecting to the SQL Server...", owner);
            worker.DoWork(current => EllaVan.ProviderInteropController.ProviderDatabaseController.CheckSqlServer(current.SQLServer, current.IsIntegratedSecurityEnabled, current.User, current.Password), settings);
        }
    }
}
