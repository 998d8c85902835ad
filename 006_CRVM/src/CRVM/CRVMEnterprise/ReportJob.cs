using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using CRVMLib;
using EllaVanLib;
using EllaVanLib.DataBase.CRVM;

/// <summary>
/// The scheduled job, run with the task's command line: exports the configuration of the vCenter/ESX server into a
/// new snapshot, compares it with the previous one, writes the change report and the configuration overview beside the
/// snapshots, and mails them to the administrators and the configuration administrators.
/// </summary>
internal sealed class ReportJob
{
    private const string ErrorMarkerFile = "LastRun.errors";

    public void Run(string[] args)
    {
        CTaskInfo taskInfo = ReadTaskInfo(args);
        if (taskInfo == null)
            return;
        Program.CurrentTaskInfo = taskInfo;
        string server = taskInfo.strDomainName;
        CEventLog.GetInstance().LogEvent("Information", "The change report task of " + server + " started.");

        string folder = SnapshotRepository.GetSnapshotFolder(taskInfo.strSavePath, AD_Utils.GetUnicName(server));
        Directory.CreateDirectory(folder);
        List<DateTime> dates = SnapshotRepository.GetSnapshotDates(taskInfo.strSavePath, server);
        string previous = dates.Count > 0 ? Path.Combine(folder, SnapshotRepository.GetSnapshotFileName(dates[dates.Count - 1])) : string.Empty;
        string snapshot = Path.Combine(folder, SnapshotRepository.GetSnapshotFileName(DateTime.UtcNow));

        try
        {
            new PermissionExporter().ExportPermissions(server, taskInfo.uname, taskInfo.upass, snapshot, Path.Combine(folder, ErrorMarkerFile));
        }
        catch (Exception ex)
        {
            Trace.TraceError("The snapshot of {0} was not taken: {1}", server, ex.Message);
            CEventLog.GetInstance().LogEvent("Error", "The snapshot of " + server + " was not taken: " + ex.Message);
            SendMail(taskInfo, taskInfo.lstAdminAddrs, "VMware Change Reporter: the snapshot of " + server + " was not taken",
                "<p>" + WebUtility.HtmlEncode(ex.Message) + "</p>");
            return;
        }

        ReportGenerator generator = new ReportGenerator();
        CRVMChanges changes = null;
        string existingReport = string.Empty;
        string changeReport = String.Format(Resources2.GetResourceText64(), string.Empty).Replace("<DomainInfo/>", String.Empty)
            + generator.BuildChangeReport(previous, snapshot, string.Empty, string.Empty, ref existingReport, ref changes);
        string changeReportFile = Path.ChangeExtension(snapshot, "htm");
        File.WriteAllText(changeReportFile, changeReport, Encoding.UTF8);

        string configurationFile = Path.ChangeExtension(snapshot, "config.htm");
        File.Copy(generator.CreateReportText(string.Empty, string.Empty, changes), configurationFile, true);

        SendMail(taskInfo, taskInfo.lstAdminAddrs, "VMware Change Reporter: changes on " + server, changeReport);
        SendMail(taskInfo, taskInfo.lstConfAdminAddrs, "VMware Change Reporter: configuration of " + server, File.ReadAllText(configurationFile));
        CEventLog.GetInstance().LogEvent("Information", "The change report of " + server + " was written to " + changeReportFile + ".");
    }

    /// <summary>Tells the administrators that the task did not run because the licence has expired.</summary>
    public void SendStatusMail(string[] args)
    {
        CTaskInfo taskInfo = ReadTaskInfo(args);
        if (taskInfo == null)
            return;
        SendMail(taskInfo, taskInfo.lstAdminAddrs, "VMware Change Reporter: the licence has expired",
            "<p>The licence of VMware Change Reporter has expired: the changes on " + WebUtility.HtmlEncode(taskInfo.strDomainName) + " are no longer reported.</p>");
    }

    private static CTaskInfo ReadTaskInfo(string[] args)
    {
        CTaskInfo taskInfo = new CTaskInfo();
        if (CmdLineParser.ParseParams(String.Join(" ", args), taskInfo))
            return taskInfo;
        Trace.TraceError("The task's command line is wrong: {0}", String.Join(" ", args));
        CEventLog.GetInstance().LogEvent("Error", "The task's command line is wrong: " + String.Join(" ", args));
        return null;
    }

    private static void SendMail(CTaskInfo taskInfo, ArrayList recipients, string subject, string html)
    {
        if (recipients.Count == 0)
            return;
        try
        {
            using (MailMessage message = new MailMessage())
            using (SmtpClient client = new SmtpClient(taskInfo.strSmtpServer, taskInfo.nSmtpPort))
            {
                message.From = new MailAddress(taskInfo.strSmtpUser);
                foreach (string recipient in recipients)
                    message.To.Add(recipient);
                message.Subject = subject;
                message.Body = html;
                message.IsBodyHtml = true;
                client.Send(message);
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError("The mail \"{0}\" was not sent: {1}", subject, ex.Message);
        }
    }
}
