/*
 * Tracks and controls the scheduled task behind one provider reference. A Windows Forms timer
 * polls the Task Scheduler, records whether the task is missing or disabled, and raises
 * ProviderTaskStatusChanged when its state changes. Each poll is serialized by a named mutex built
 * from the provider and managed object names. RunTask pauses polling, starts the task, and waits
 * up to 20 seconds for it to report Running, using a one-shot threading timer as the timeout flag.
 * TerminateTask stops a running task and kills its session process, then polls again.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32.TaskScheduler;
using EllaVanLib;
using sessioninterfaces;
using TaskStatus = EllaVanLib.TaskScheduler.TaskStatus;

namespace EllaVan.ChangeReporterConfigurator
{
    public class ProviderTaskSettings
    {
        public delegate void ProviderTaskStatusChangedHandler(object sender, ProviderTaskStatusChangedEventArgs e);

        /// <summary>
        /// Backing delegate for the event. The add and remove accessors update it with
        /// compare-and-swap instead of a lock.
        /// </summary>
        private ProviderTaskStatusChangedHandler providerTaskStatusChangedHandler;
        private System.Windows.Forms.Timer timer;
        private TaskState shedTaskSt;
        private bool taskDeleted;
        private bool taskDisabled;
        private ProviderReference _ProviderReference;
        private System.Threading.TimerCallback timerDelegate;
        private System.Threading.Timer runTaskTimer;
        private bool taskCanNotRun;
        private TaskService taskService;

        /// <summary>
        /// Each accessor retries until CompareExchange confirms that no other thread replaced the
        /// delegate between the read and the write, so concurrent subscriptions are not lost.
        /// </summary>
        public event ProviderTaskStatusChangedHandler ProviderTaskStatusChanged
        {
            add
            {
                ProviderTaskStatusChangedHandler expected;
                ProviderTaskStatusChangedHandler old = providerTaskStatusChangedHandler;
                do
                {
                    expected = old;
                    ProviderTaskStatusChangedHandler updated = (ProviderTaskStatusChangedHandler)Delegate.Combine(expected, value);
                    old = System.Threading.Interlocked.CompareExchange(ref providerTaskStatusChangedHandler, updated, expected);
                } while (!ReferenceEquals(old, expected));
            }
            remove
            {
                ProviderTaskStatusChangedHandler expected;
                ProviderTaskStatusChangedHandler old = providerTaskStatusChangedHandler;
                do
                {
                    expected = old;
                    ProviderTaskStatusChangedHandler updated = (ProviderTaskStatusChangedHandler)Delegate.Remove(expected, value);
                    old = System.Threading.Interlocked.CompareExchange(ref providerTaskStatusChangedHandler, updated, expected);
                } while (!ReferenceEquals(old, expected));
            }
        }

        public ProviderTaskSettings(ProviderReference providerReference) : this(providerReference, 5000)
        {
        }


        /// <summary>
        /// The status is read once straight away, but the polling timer stays off until
        /// StartPolling is called. The timeout timer is created dormant with infinite due time and
        /// is armed only by RunTask.
        /// </summary>
        public ProviderTaskSettings(ProviderReference providerReference, int interval)
        {
            _ProviderReference = providerReference;
            // A Windows Forms timer raises Tick on the thread whose message loop created it.
            // Polling therefore needs that loop to be running.
            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(DisplayTimeEvent);
            timer.Interval = interval;

            SetTaskStatus();
            EnableTimer(false);

            timerDelegate = new TimerCallback(Temp);
            runTaskTimer = new System.Threading.Timer(timerDelegate, null, Timeout.Infinite, Timeout.Infinite);
            taskCanNotRun = false;
        }


        // The Task Scheduler is opened when a task is read: it is a service of Windows only.
        private TaskService Service()
        {
            return taskService ?? (taskService = new TaskService());
        }

        public void StartPolling()
        {
            EnableTimer(true);
        }


        public void StopPolling()
        {
            EnableTimer(false);
        }


        private void EnableTimer(bool enabled)
        {
            timer.Enabled = enabled;
        }


        public TaskStatus TaskStatus
        {
            get
            {
                return ConvertTaskStateToStatus(shedTaskSt);
            }
        }


        public bool TaskDeleted
        {
            get
            {
                return taskDeleted;
            }
        }


        public bool TaskDisabled
        {
            get
            {
                return taskDisabled;
            }
        }


        public ProviderReference Provider
        {
            get
            {
                return _ProviderReference;
            }
        }

        private void DisplayTimeEvent(object sender, EventArgs e)
        {
            SetTaskStatus();
        }

        private void SetTaskStatus()
        {

            string name = _ProviderReference.ProviderDisplayName + "_" + _ProviderReference.ManagedObjectName;
            int num = name.GetHashCode();
            // The mutex name is the hash of display name plus "_" plus managed object name.
            // Instances watching the same provider and object therefore share one named mutex,
            // even across processes.
            System.Threading.Mutex mutex = new System.Threading.Mutex(false, num.ToString());
            // A failure while waiting is swallowed, and the status check runs anyway.
            try { mutex.WaitOne(); }
            catch { }
            // With no schedule task attached, none of the fields or the state are updated and no
            // event is raised.
            if (_ProviderReference.ScheduleTask != null)
            {

                Task task = Service().GetTask(_ProviderReference.ScheduleTask.Name);
                taskDeleted = (task == null);
                if (task != null)
                {
                    // A task with no principal user ID is treated as deleted even though it
                    // exists.
                    taskDeleted = (string.IsNullOrEmpty(task.Definition.Principal.UserId));
                    taskDisabled = !task.Enabled;
                    // The event fires only on a real state change. For example, Ready then Running
                    // raises it with STH_TASK_READY as old and STH_TASK_RUNNING as new.
                    if (shedTaskSt != task.State)
                    {
                        TaskState previusState = shedTaskSt;
                        shedTaskSt = task.State;
                        if (providerTaskStatusChangedHandler != null) // if handler exist
                            providerTaskStatusChangedHandler(this, new ProviderTaskStatusChangedEventArgs(_ProviderReference, ConvertTaskStateToStatus(previusState), ConvertTaskStateToStatus(shedTaskSt)));
                    }
                }
                else // task not exists
                {
                    // Unlike the branch above, this branch raises the event on every poll while
                    // the task is missing. Because Unknown converts to STH_TASK_READY, the old and
                    // new statuses can both show READY.
                    TaskState previusState = shedTaskSt;
                    shedTaskSt = TaskState.Unknown;

                    if (providerTaskStatusChangedHandler != null) // if handler exist
                        providerTaskStatusChangedHandler(this, new ProviderTaskStatusChangedEventArgs(_ProviderReference, ConvertTaskStateToStatus(previusState), ConvertTaskStateToStatus(shedTaskSt)));
                }
            }
            try
            {
                mutex.ReleaseMutex();
            }
            catch { }
        }

        /// <summary>
        /// Callback of the 20-second run timer. Setting the flag is what makes RunTask's wait loop
        /// give up.
        /// </summary>
        public void Temp(object obj)
        {
            taskCanNotRun = true;
        }


        /// <summary>
        /// Only Running and Disabled map to their own status. Unknown, Queued and every other state
        /// report STH_TASK_READY.
        /// </summary>
        static public TaskStatus ConvertTaskStateToStatus(TaskState state)
        {
            switch (state)
            {
                case TaskState.Ready:
                    return TaskStatus.STH_TASK_READY;

                case TaskState.Running:
                    return TaskStatus.STH_TASK_RUNNING;

                case TaskState.Disabled:
                    return TaskStatus.STH_TASK_DISABLED;

                default:
                    return TaskStatus.STH_TASK_READY;
            }
        }

        /// <summary>
        /// Several statuses collapse to Ready, and NOT_READY falls to Unknown. Converting a status
        /// to a state and back therefore does not always return the original status.
        /// </summary>
        static public TaskState ConvertTaskStatusToState(TaskStatus status)
        {
            switch (status)
            {
                case TaskStatus.STH_TASK_READY:
                case TaskStatus.STH_TASK_QUEUED:
                case TaskStatus.STH_TASK_RESELVED:
                case TaskStatus.STH_TASK_COMPLETED:
                    return TaskState.Ready;

                case TaskStatus.STH_TASK_RUNNING:
                    return TaskState.Running;

                case TaskStatus.STH_TASK_DISABLED:
                    return TaskState.Disabled;

                case TaskStatus.STH_TASK_NOT_READY:
                default:
                    return TaskState.Unknown;
            }
        }

        /// <summary>
        /// Polling is paused for the whole run so a timer tick cannot update the state while this
        /// method waits. A disabled task throws DisabledTaskException before anything is started.
        /// </summary>
        public void RunTask()
        {
            EnableTimer(false);
            CheckDisabledTask();

            if (_ProviderReference.ScheduleTask.Status != TaskStatus.STH_TASK_RUNNING)
            {
                string name = null;
                try
                {
                    name = _ProviderReference.ScheduleTask.AccountName;
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Error to access task account: {0}", new object[] { ex });
                }

                // An empty or unreadable account name means the task is not started; the status is
                // only refreshed.
                if (string.IsNullOrEmpty(name))
                {
                    SetTaskStatus();
                    return;
                }

                _ProviderReference.ScheduleTask.Run();
                // Arms the one-shot timeout: Temp fires once after 20000 ms.
                runTaskTimer.Change(20000, Timeout.Infinite);

                // Clears any flag left set by an earlier run's timer firing late, so the new wait
                // starts clean.
                taskCanNotRun = false;
                // Checks every 500 ms until the task reports Running. That is about 40 checks
                // before the 20-second timer sets taskCanNotRun.
                while (true)
                {
                    if (_ProviderReference.ScheduleTask.Status == TaskStatus.STH_TASK_RUNNING)
                        break;

                    int num1 = _ProviderReference.ScheduleTask.ExitCode;
                    Trace.TraceInformation("Starting task '{0}'. Status: {1}. Exit code: {2}.", new object[] { _ProviderReference.ScheduleTask.Name, _ProviderReference.ScheduleTask.Status.ToString(), num1 });

                    if (taskCanNotRun)
                    {
                        // Resets the flag and disarms the timer before throwing
                        // ScheduleTaskTimeoutException, so the next run starts without a pending
                        // timeout.
                        taskCanNotRun = false;
                        runTaskTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        throw new ScheduleTaskTimeoutException();
                    }
                    Thread.Sleep(500);
                }

                int exitCode = _ProviderReference.ScheduleTask.ExitCode;

                // On success the status is refreshed, which can raise the change event, before
                // polling resumes.
                SetTaskStatus();
                EnableTimer(true);
            }
        }

        private void CheckDisabledTask()
        {
            if (_ProviderReference.ScheduleTask.Status == TaskStatus.STH_TASK_DISABLED)
                throw new DisabledTaskException(_ProviderReference.ProviderDisplayName);
        }

        /// <summary>
        /// The session process is killed by the provider's order number only when the task was in
        /// Running state. Otherwise the method just refreshes the status and restarts polling.
        /// </summary>
        public void TerminateTask()
        {
            EnableTimer(false);
            Task task = Service().GetTask(_ProviderReference.ScheduleTask.Name);
            if (task.State == TaskState.Running)
            {
                task.Stop();
                Shared_Methods.Kill_Session_Process(_ProviderReference.ProviderOrder);
            }
            SetTaskStatus();
            EnableTimer(true);
        }


    }
}
