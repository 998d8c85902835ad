using System;

namespace EllaVanLib.TaskScheduler
{
    /// <summary>
    /// Status of a scheduled task (the SCHED_S_TASK_* values of the Task Scheduler).
    /// </summary>
    public enum TaskStatus
    {
        STH_TASK_READY = 0x41300,
        STH_TASK_RUNNING = 0x41301,
        STH_TASK_DISABLED = 0x41302,
        STH_TASK_COMPLETED = 0x41304,
        STH_TASK_NOT_READY = 0x41305,
        STH_TASK_RESELVED = 0x41306,
        STH_TASK_QUEUED = 0x41325,
        Running = STH_TASK_RUNNING
    }

    /// <summary>
    /// Options of a scheduled task (the TASK_FLAG_* values of the Task Scheduler).
    /// </summary>
    [Flags]
    public enum TaskFlags
    {
        Disabled = 0x4,
        RunOnlyIfLoggedOn = 0x2000,
        RequireProvideUserCredentialsEveryStart = 0x4000,
        TASK_FLAG_DISABLED = Disabled
    }
}
