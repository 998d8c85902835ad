// The report-server client of the console's tools (010's EMCUtils, 034, 040): a provider's local report files and
// their folders, the report server's items compared with them, and the connection that downloads a report.
using System;
using System.Collections.Generic;
using System.IO;
using EllaVan.SqlWizard.SharedData.SRS;

namespace EllaVan.SQLReportViewer
{
    /// <summary>A connection to a report server (http://server/ReportServer).</summary>
    public class SRS : SRS_Util
    {
        /// <summary>Connects with the given account, or with the running user's where skipCreds is set.</summary>
        public void Connect(string reportServerUrl, string userName, string password, bool skipCreds)
        {
            if (skipCreds)
                Connect(reportServerUrl);
            else
                Connect(reportServerUrl, userName, password);
        }

        public void ValidateReportServer()
        {
            ValidateServer();
        }
    }

    /// <summary>Where a report item was seen.</summary>
    public enum ReportSource
    {
        File,
        Server
    }

    /// <summary>A report definition file (.rdl) in a provider's reports folder.</summary>
    public class Report
    {
        public Report(string sourcePath, string baseFolder)
        {
            SourcePath = sourcePath;
            BaseFolder = baseFolder;
        }

        public string SourcePath { get; private set; }

        /// <summary>The reports folder the report's server path is relative to.</summary>
        public string BaseFolder { get; private set; }

        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(SourcePath); }
        }

        public string Extension
        {
            get { return Path.GetExtension(SourcePath); }
        }
    }

    /// <summary>A folder of a provider's reports folder, with its reports and subfolders.</summary>
    public class ReportFolder
    {
        public ReportFolder(string path)
        {
            Path = path;
            Reports = new List<Report>();
            Folders = new List<ReportFolder>();
        }

        public string Path { get; private set; }
        public List<Report> Reports { get; private set; }
        public List<ReportFolder> Folders { get; private set; }
    }

    /// <summary>The reports of a provider read from its reports folder.</summary>
    public class SQLReportConfiguration
    {
        public ReportFolder RootReport { get; set; }
    }

    /// <summary>The report files of a provider: [install folder]\Reports\[provider name]\... mirrors /[provider name]/... on the report server.</summary>
    public class ReportsManager
    {
        public const string ReportExtension = ".rdl";
        private readonly string providerName;
        private readonly string installPath;

        /// <param name="providerOrder">The provider's place among the installed ones; its reports folder is the same whatever it is.</param>
        public ReportsManager(string providerName, string installPath, int providerOrder)
        {
            this.providerName = providerName;
            this.installPath = installPath;
        }

        public string BaseReportFolderPath
        {
            get { return Path.Combine(installPath, "Reports"); }
        }

        /// <summary>The folder of the provider's reports on the report server.</summary>
        public string RootReportFolderName
        {
            get { return providerName; }
        }

        public string ReportFolderPath
        {
            get { return Path.Combine(BaseReportFolderPath, RootReportFolderName); }
        }

        public List<Report> LoadReportList()
        {
            List<Report> reports = new List<Report>();
            if (Directory.Exists(ReportFolderPath))
                foreach (string file in Directory.GetFiles(ReportFolderPath, "*" + ReportExtension, SearchOption.AllDirectories))
                    reports.Add(new Report(file, BaseReportFolderPath));
            return reports;
        }

        public List<ReportFolder> LoadReportFolderList()
        {
            List<ReportFolder> folders = new List<ReportFolder>();
            if (Directory.Exists(ReportFolderPath))
                foreach (string folder in Directory.GetDirectories(ReportFolderPath, "*", SearchOption.AllDirectories))
                    folders.Add(new ReportFolder(folder));
            return folders;
        }

        public SQLReportConfiguration LoadReportsFromReportsFolder()
        {
            return new SQLReportConfiguration { RootReport = LoadFolder(ReportFolderPath) };
        }

        private ReportFolder LoadFolder(string path)
        {
            ReportFolder folder = new ReportFolder(path);
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path, "*" + ReportExtension))
                    folder.Reports.Add(new Report(file, BaseReportFolderPath));
                foreach (string subfolder in Directory.GetDirectories(path))
                    folder.Folders.Add(LoadFolder(subfolder));
            }
            return folder;
        }

        public Report CreateNewReport(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new Report(path, BaseReportFolderPath);
        }

        public static void DeleteReport(Report report)
        {
            File.Delete(report.SourcePath);
        }
    }

    /// <summary>Report server paths and the local paths of the same items.</summary>
    public static class SRSReporting
    {
        public static string SRSToDrivePath(string baseFolder, string srsPath)
        {
            return Path.Combine(baseFolder, srsPath.Trim('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public static string ReportSRSPath(Report report)
        {
            string relative = report.SourcePath.Substring(report.BaseFolder.Length).TrimStart(Path.DirectorySeparatorChar, '/');
            return "/" + Path.ChangeExtension(relative, null).Replace(Path.DirectorySeparatorChar, '/');
        }
    }

    public class ReportServerEventArgs : EventArgs
    {
        public string ItemName { get; set; }

        /// <summary>The report server folder of the item.</summary>
        public string ItemPath { get; set; }

        public ReportSource Source { get; set; }
        public ItemTypeEnum Type { get; set; }
    }

    /// <summary>
    /// Compares the items of a report server folder with the local reports folder of the same name: an item only on
    /// the server is Created, a local report that the server no longer holds is Deleted.
    /// </summary>
    public class ReportServerWatcher
    {
        public delegate void ReportServerEventHandler(object sender, ReportServerEventArgs e);

        public event ReportServerEventHandler Created;
        public event ReportServerEventHandler Deleted;

        private readonly string reportServerUrl;

        public ReportServerWatcher(string reportServerUrl)
        {
            this.reportServerUrl = reportServerUrl;
        }

        public void ScanReportServerModifications(ReportFolder root, bool recursive)
        {
            string serverFolder = "/" + Path.GetFileName(root.Path);
            CatalogItem[] items;
            using (SRS srs = new SRS())
            {
                srs.Connect(reportServerUrl);
                items = srs.ListItems(serverFolder, recursive);
            }

            HashSet<string> local = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Report report in LocalReports(root, recursive))
                local.Add(SRSReporting.ReportSRSPath(report));
            HashSet<string> server = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (CatalogItem item in items)
            {
                server.Add(item.Path);
                if (!local.Contains(item.Path) && item.Type != ItemTypeEnum.Folder && Created != null)
                    Created(this, new ReportServerEventArgs { ItemName = item.Name, ItemPath = ParentPath(item.Path), Source = ReportSource.Server, Type = item.Type });
            }
            foreach (Report report in LocalReports(root, recursive))
            {
                string path = SRSReporting.ReportSRSPath(report);
                if (!server.Contains(path) && Deleted != null)
                    Deleted(this, new ReportServerEventArgs { ItemName = report.Name, ItemPath = ParentPath(path), Source = ReportSource.Server, Type = ItemTypeEnum.Report });
            }
        }

        private static IEnumerable<Report> LocalReports(ReportFolder folder, bool recursive)
        {
            foreach (Report report in folder.Reports)
                yield return report;
            if (recursive)
                foreach (ReportFolder subfolder in folder.Folders)
                    foreach (Report report in LocalReports(subfolder, true))
                        yield return report;
        }

        private static string ParentPath(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash <= 0 ? "/" : path.Substring(0, slash);
        }
    }

    public static class CommonFuncs
    {
        /// <summary>Whether a report server URL is set: an absolute http or https address.</summary>
        public static bool IsSRSSettingsConfigured(string reportServerUrl)
        {
            Uri uri;
            return Uri.TryCreate(reportServerUrl, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
