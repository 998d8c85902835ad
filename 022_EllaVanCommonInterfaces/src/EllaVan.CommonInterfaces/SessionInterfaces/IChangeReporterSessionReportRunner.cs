/*
 * Declares a session report runner. It is initialized with two sessions and a report file path,
 * then run or stopped, and it reports a running, stopped or completed status. Progress is raised
 * through the delegate declared at the end of the namespace.
 */
namespace EllaVan.ChangeReporterSessionProvider
{
    enum SessionReportRunnerStatus
    {
        rsRunning = 0,
        rsStopped = 1,
        rsCompleted = 2,
    }

    interface IChangeReporterSessionReportRunner
    {
        void Initialize(IChangeReporterSession firstSession, IChangeReporterSession secondSession, string strReportFilePath);

        void Run();

        void Stop();

        SessionReportRunnerStatus Status { get; }

        event ReportRunnerProgressStatusEvent OnStatusHandler;
    }
    delegate void ReportRunnerProgressStatusEvent(IChangeReporterSessionReportRunnerProgressStatus status);
}
