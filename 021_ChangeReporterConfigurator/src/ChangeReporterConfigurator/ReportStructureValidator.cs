using System;
using System.IO;
using EllaVan.ChangeReporterConfigurator;
using EllaVanLib;

namespace EllaVan.SQLReportViewer
{
    /// <summary>
    /// The report structure of a provider on its report server: the provider's folder, the data source that points at
    /// its database, and its reports (the .rdl files of [provider install folder]\Reports\[provider name]).
    /// </summary>
    public sealed class ReportStructureValidator : IDisposable
    {
        private const string DataSourceName = "DataSource";
        private readonly ProviderReference reference;
        private readonly SRS srs = new SRS();
        private readonly string userName;
        private readonly string password;
        private readonly bool skipCreds;

        /// <summary>Connects with the running user's account.</summary>
        public ReportStructureValidator(ProviderReference reference)
            : this(reference, null, null, true)
        {
        }

        public ReportStructureValidator(ProviderReference reference, string userName, string password, bool skipCreds)
        {
            this.reference = reference;
            this.userName = userName;
            this.password = password;
            this.skipCreds = skipCreds;
        }

        private ReportsManager Reports
        {
            get { return new ReportsManager(reference.ProviderName, ProviderInstallPathAccessor.InstallPath(reference), 0); }
        }

        private void Connect()
        {
            srs.Connect(reference.SQLReportingSettings.SRSReportServer, userName, password, skipCreds);
        }

        /// <summary>Whether the report server holds every report of the provider.</summary>
        public bool ValidateStructure()
        {
            Connect();
            ReportsManager reports = Reports;
            CatalogItemPaths paths = new CatalogItemPaths(srs.ListItems("/" + reports.RootReportFolderName, true));
            return reports.LoadReportList().TrueForAll(report => paths.Contains(SRSReporting.ReportSRSPath(report)));
        }

        /// <summary>Creates the provider's folder, its data source (rewritten only where asked) and uploads its reports.</summary>
        public void RestoreStructure(bool overwriteDataSource)
        {
            Connect();
            SQLReportingSettings settings = reference.SQLReportingSettings;
            ReportsManager reports = Reports;
            string connectionString = DB_Utils.GetConnectionString(settings.SQLServer, settings.DataBase);
            srs.ConfigureDataSource(DataSourceName, reports.ReportFolderPath, reports.RootReportFolderName, connectionString,
                settings.IsIntegratedSecurityEnabled ? null : settings.User, settings.Password, overwriteDataSource);
            foreach (Report report in reports.LoadReportList())
                srs.UploadReportDefintion(Path.GetDirectoryName(report.SourcePath), report.SourcePath, reports.RootReportFolderName, report.Name, DataSourceName);
        }

        public void Dispose()
        {
            srs.Dispose();
        }

        private sealed class CatalogItemPaths : System.Collections.Generic.HashSet<string>
        {
            public CatalogItemPaths(EllaVan.SqlWizard.SharedData.SRS.CatalogItem[] items)
                : base(Array.ConvertAll(items, item => item.Path), StringComparer.OrdinalIgnoreCase)
            {
            }
        }
    }
}
