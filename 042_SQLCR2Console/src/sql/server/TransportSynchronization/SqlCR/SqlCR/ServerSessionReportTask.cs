/*
 * Runs session report saving as a cancellable long task. The constructor passes the progress range
 * to the saver. RunTask saves the reports and then completes the optional progress bar. CancelTask
 * marks both this task and the saver as aborted.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using EllaVanLib;
using SQLCRLib;
using SQLCRLib.ServerSessions.Version1;

sealed class ServerSessionReportTask: ILongTask
{
  ProgressBarF                              progressBar=null;
  bool                                      aborted=false;

  SessionReportSaver                        reportSaver=null;

  List<ServerSession>                       sessions=null;
  CTaskInfo                                 task=null;
  string                                    logFolder=string.Empty;
  ReportContentType                         reportType=default(ReportContentType);

  public ServerSessionReportTask(
    ProgressBarF                              progressBar,
    SessionReportSaver                        sessionAnalyzer,
    int                                       parCount,
    int                                       parMinCount,
    List<ServerSession>                       parSessions,
    CTaskInfo                                 parTask,
    string                                    parLogFolder,
    ReportContentType                         parReportType
    )
  {
    sessions=parSessions;
    task=parTask;
    logFolder=parLogFolder;
    reportSaver=sessionAnalyzer;
    reportType=parReportType;

    if(progressBar!=null) this.progressBar=progressBar;
    // parCount becomes the saver's start value and parMinCount its end value.
    sessionAnalyzer.ProgressStart=parCount;
    sessionAnalyzer.ProgressEnd=parMinCount;
  }

  public bool IsAborted() => aborted;

  /// <summary>
  /// Completion follows the saver's abort flag, not this task's own flag, so it shows whether
  /// saving was cancelled.
  /// </summary>
  public bool IsCompleted() => !reportSaver.IsAborted();

  public void RunTask()
  {
    reportSaver.SaveSessionReports(sessions,task,logFolder,reportType);
    if(progressBar!=null)
    {
      progressBar.Complete();
      // Clearing the reference means a later RunTask call skips the progress bar instead of
      // completing it again.
      progressBar=null;
    }
  }

  public void CancelTask()
  {
    aborted=true;
    reportSaver.SetAborted(true);
  }
}
