/*
 * Mirrors report changes found on a reporting server into report files in a local folder tree. The
 * constructor checks the server settings, subscribes to the watcher's Created and Deleted events,
 * and loads the current report and folder lists through ReportsManager. ScanForChanges asks the
 * watcher to compare the server against the reports folder. The handlers react to the watcher's
 * events: a created report is downloaded and written to a new local file, and a deleted one is
 * removed through ReportsManager. Failures inside the handlers are traced, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EllaVan.SQLReportViewer;
using EllaVan.ChangeReporterConfigurator;
using System.IO;
using EllaVan.SqlWizard.SharedData.SRS;
using System.Diagnostics;

/// <summary>
/// Summary description for ReportSynchronizer
/// </summary>
internal sealed class ReportSynchronizer
{
    private ReportServerWatcher watcher;
    private ReportsManager manager;

    private List<Report> reportsList;
    private List<ReportFolder> folderList;

    private string sqlReportServerUrl;
    
    public ReportSynchronizer(string reportServerUrl, string loginUserName, string loginPassword, int integratedSecurity)
    {
        CommonFuncs.IsSRSSettingsConfigured(reportServerUrl);

        this.sqlReportServerUrl = reportServerUrl;

        this.watcher = new ReportServerWatcher(reportServerUrl);
        // The lambdas unpack the event args. Deleted drops the item path because deletion matches
        // by name alone.
        watcher.Created += new ReportServerWatcher.ReportServerEventHandler((object sender, ReportServerEventArgs e) => Report_Created(e.ItemName, e.ItemPath, e.Source, e.Type));
        watcher.Deleted += new ReportServerWatcher.ReportServerEventHandler((object sender, ReportServerEventArgs e) => Report_Deleted(e.ItemName, e.Source, e.Type));

        this.manager = new ReportsManager(loginUserName, loginPassword, integratedSecurity);

        // reportsList is the in-memory list that Report_Deleted searches. Report_Created appends
        // to it, so a report created earlier in the same run can still be found.
        reportsList = manager.LoadReportList();

        folderList = manager.LoadReportFolderList();
    }

    public void ScanForChanges()
    {
        SQLReportConfiguration configuration = manager.LoadReportsFromReportsFolder();

        watcher.ScanReportServerModifications(configuration.RootReport, true);
    }

    private void Report_Created(string name, string path, ReportSource source, ItemTypeEnum itemType)
    {
        // && binds tighter than ||, so the handler returns for any item that is neither a Report
        // nor a LinkedReport, and for any item whose source is File, whatever its type.
        if (itemType != ItemTypeEnum.Report && itemType != ItemTypeEnum.LinkedReport || source == ReportSource.File)
            return;

        // The server path is translated into a local directory under BaseReportFolderPath.
        string folderDrivePath = SRSReporting.SRSToDrivePath(manager.BaseReportFolderPath, path);

        SRS reportingService = new SRS();

        try
        {
            reportingService.Connect(GetServerUrl());

            // The file name is built from the item name and a fixed looked-up extension, the same
            // extension Report_Deleted matches on.
            Report newReport = manager.CreateNewReport(Path.Combine(folderDrivePath, string.Format(StringTable.GetString(-2060407792), name, StringTable.GetString(-2060407769))));
            string sourceCode = reportingService.DownloadReport(SRSReporting.ReportSRSPath(newReport));

            // The report is added to the list before the file is written, so it stays in
            // reportsList even if the write fails.
            reportsList.Add(newReport);

            File.WriteAllText(newReport.SourcePath, sourceCode);
        }
        catch (Exception e)
        {
            string exceptionDetails = string.Format(StringTable.GetString(-2060407793), name, GetServerUrl());

            Trace.TraceWarning(string.Format(StringTable.GetString(-2060407600), StringTable.GetString(-2060407619), exceptionDetails, e.ToString()));
        }
        finally
        {
            // Disposing in finally releases the service object whether the connect, the download
            // or the write failed.
            reportingService.Dispose();
        }

    }

    private void Report_Deleted(string name, ReportSource source, ItemTypeEnum itemType)
    {
        // Unlike Report_Created, this handler ignores LinkedReport items and lets Unknown items
        // through.
        if (source == ReportSource.File || (itemType != ItemTypeEnum.Report && itemType != ItemTypeEnum.Unknown))
            return;

        // Only the first report with a matching name and extension is deleted. No path is
        // compared, so same-named reports in different folders are not told apart.
        Report report = reportsList.Find(delegate(Report query) { return (query.Name == name) && (query.Extension == StringTable.GetString(-2060407769)); });

        if (report != null)
        {
            try
            {
                // The report is not removed from reportsList after deletion.
                ReportsManager.DeleteReport(report);
            }
            catch (Exception e)
            {
                Trace.TraceError(StringTable.GetString(-2060407660), name, e.ToString());
            }
        }
    }

    public string GetServerUrl()
    {
        return this.sqlReportServerUrl;
    }
}
