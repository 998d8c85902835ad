using System.Collections.Generic;
using EllaVanLib;
using sessioninterfaces;
using SQLCRLib.ServerSessions.Version1;

/// <summary>
/// The names of the SQL change reporter's tasks: one task a managed object, named
/// "EllaVan Management Console - SQL Change Reporter - [managed object]"; the free edition's task has the old name.
/// </summary>
internal sealed class ScheduleTaskNames : IScheduleTasksNames
{
    private const string prefix = "EllaVan Management Console";
    private const string productName = "SQL Change Reporter";

    public string MiddlePart { get { return productName; } }
    public string OldTaskName { get { return "EllaVan " + productName; } }
    public string LongTaskNameSuffix { get { return prefix + " - " + productName + " - {0}"; } }
    public ProviderParameterStyle providerParameterStyle { get { return ProviderParameterStyle.Raw; } }
    public eSessionProvider providerEnum { get { return eSessionProvider.none; } }
}

/// <summary>Builds a report under the progress dialog, which can cancel it.</summary>
internal static class TaskLauncher
{
    private sealed class ReportJob : ILongTask
    {
        private readonly ChangeReportBuilder builder;
        private readonly List<ServerSession> sessions;

        public ReportJob(ChangeReportBuilder builder, List<ServerSession> sessions)
        {
            this.builder = builder;
            this.sessions = sessions;
        }

        public void RunTask()
        {
            builder.BuildReport(sessions);
            builder.ProgressBar.Complete();
        }

        public void CancelTask()
        {
            builder.SetStopped(true);
        }
    }

    public static void RunWithProgress(ChangeReportBuilder builder, List<ServerSession> sessions)
    {
        using (ProgressBarF progress = new ProgressBarF())
        {
            builder.ProgressBar = progress;
            progress.Do(new ReportJob(builder, sessions));
        }
    }
}
