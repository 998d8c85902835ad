/*
 * Progress snapshot of a running session report: a status text and an integer percentage.
 */
namespace EllaVan.ChangeReporterSessionProvider
{
    interface IChangeReporterSessionReportRunnerProgressStatus
    {
        string RunningReportStatus { get; }
        int RunningReportPercentStatus { get; }
    }
}
