/*
 * Runs one session report under a new progress bar form. The saver gets that form as its progress
 * bar, a ServerSessionReportTask carries the inputs, and the form runs the task.
 */
using System.Collections.Generic;

using EllaVanLib;
using SQLCRLib;
using SQLCRLib.ServerSessions.Version1;

static class ReportRunner
{
    internal static bool Run(SessionReportSaver runIndicator, List<ServerSession> sessions, CTaskInfo task, string mo, ReportContentType reportContentType)
    {
        // A single report is shown as row 1 of 1.
        return RunWithProgressBar(runIndicator, 1, 1, sessions, task, mo, reportContentType);
    }

    internal static bool RunWithProgressBar ( SessionReportSaver runIndicator, int rowId, int rowCount, List<ServerSession> sessions, CTaskInfo task, string mo, ReportContentType reportContentType)
    {
        var form = new EllaVanLib.ProgressBarF();
        
        runIndicator.ProgressBar = form;
        ServerSessionReportTask cl = new ServerSessionReportTask(form, runIndicator, rowId, rowCount, sessions, task, mo, reportContentType);

        form.Do(cl);

        // The result is the task's own completion flag.
        return cl.IsCompleted();
    }
}
