using System.Collections.Generic;
using EllaVanLib;
using sessioninterfaces;
using SQLCRLib.ServerSessions.Version1;

/// <summary>The names of the SQL change reporter's tasks: one task a managed object (no provider of the console is SQL's).</summary>
internal sealed class ScheduleTaskNames : ProductTaskNames
{
    public ScheduleTaskNames()
        : base("SQL Change Reporter", eSessionProvider.none)
    {
    }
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
