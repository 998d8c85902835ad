using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace EllaVanLib.TaskScheduler
{
    /// <summary>
    /// The scheduled task of a product program (its job): the task's name, the command-line parameters it runs the
    /// program with, and writing the task with this program, its parameters, account and schedule.
    /// </summary>
    public static class CScheduledTaskMaster
    {
        private static string jobName = string.Empty;

        /// <summary>Whether a task written without a schedule gets the default one (daily at 3:00).</summary>
        public static bool bSetTriggerForNCRMTasks;

        public static void SetJobName(string name)
        {
            jobName = name;
        }

        public static string GetJobName()
        {
            return jobName;
        }

        /// <summary>The parameters of the job's task; empty when there is no such task.</summary>
        public static string GetCmdLineParameters()
        {
            using (ScheduledTasks tasks = new ScheduledTasks())
            {
                Task task = string.IsNullOrEmpty(jobName) ? null : tasks.OpenTask(jobName);
                if (task == null)
                    return string.Empty;
                using (task)
                    return task.Parameters;
            }
        }

        /// <summary>
        /// Writes the job's task: this program with the parameters, under the account, enabled or not. errText tells what
        /// stops the task or would keep it from running (no schedule). False when the task cannot be written.
        /// </summary>
        public static bool SetScheduledTaskInfo(string parameters, bool enabled, string userName, string password, ref string errText)
        {
            try
            {
                using (ScheduledTasks tasks = new ScheduledTasks())
                {
                    Task task = tasks.OpenTask(jobName) ?? tasks.CreateTask(jobName);
                    using (task)
                    {
                        task.ApplicationName = Assembly.GetEntryAssembly().Location;
                        task.WorkingDirectory = Path.GetDirectoryName(task.ApplicationName);
                        task.Parameters = parameters;
                        task.Flags = enabled ? task.Flags & ~TaskFlags.Disabled : task.Flags | TaskFlags.Disabled;
                        if (task.Triggers.Count == 0 && bSetTriggerForNCRMTasks)
                            task.Triggers.Add(new DailyTrigger(3, 0));
                        task.SetAccountInformation(userName, password);
                        task.Save();
                        if (task.Triggers.Count == 0)
                            errText = "The task has no schedule: set it with Schedule...";
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot write the task {0}: {1}", jobName, ex.Message);
                errText = ex.Message;
                return false;
            }
        }

        /// <summary>Shows the schedule of the job's task; whether the task has a schedule (false when there is no task).</summary>
        public static bool ShowPages()
        {
            using (ScheduledTasks tasks = new ScheduledTasks())
            {
                Task task = string.IsNullOrEmpty(jobName) ? null : tasks.OpenTask(jobName);
                if (task == null)
                    return false;
                using (task)
                {
                    task.DisplayPropertySheet(Task.PropPages.Schedule, IntPtr.Zero, jobName);
                    return task.Triggers.Count > 0;
                }
            }
        }

        /// <summary>The warning shown when a report needs two snapshots and there are fewer.</summary>
        public static string GetReportWarningNoSnapshots()
        {
            return "A report compares two snapshots, and there are fewer. Run the task to collect the next snapshot.";
        }
    }
}
