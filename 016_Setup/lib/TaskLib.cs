// The task engine of the UAVR server (namespace TaskLib), missing from the tree: written from its callers in 016.
// Instant tasks run on worker threads in the order they come; deferred tasks wait until they are ready and go to the same
// workers, then are deferred again by the default period unless they rescheduled themselves.
using System;
using System.Collections.Generic;
using System.Threading;
using UAVR.Common;

namespace TaskLib
{
    public enum TaskType
    {
        NonRepeatableAsync,
        Background,
        ReconfigurationTask,
        InstallationManagementTask,
        InstallationTask,
        UnInstallationTask,
        SessionRetention,
        SessionRetentionTask,
        MessagingTask,
        ReportMailTask,
        DatabaseUploadTask,
    }

    public enum TaskExecutionStatusEnum
    {
        Completed,
        Success,
        DoneSuccess,
        Repeat,
        Failed,
    }

    public interface ITask
    {
        TaskExecutionStatusEnum Execute();
    }

    public interface IDeferredTask : ITask
    {
        bool IsReady { get; }
        DateTime NextRunTime { get; }
        void ReSchedule(TimeSpan delay);
    }

    public interface ITaskProcessor
    {
        void EnqueueTask(ITask task);
    }

    public interface IDeferredTaskProcessor
    {
        void EnqueueDeferredTask(IDeferredTask task);
        void RemoveDeferredTask(IDeferredTask task);
    }

    public abstract class BaseTask : ITask
    {
        protected BaseTask(string taskID, TaskType taskType)
        {
            TaskID = taskID;
            TaskType = taskType;
        }

        public string TaskID { get; private set; }

        public TaskType TaskType { get; private set; }

        public virtual TaskExecutionStatusEnum Execute()
        {
            return TaskExecutionStatusEnum.Completed;
        }

        public override string ToString()
        {
            return TaskType + " " + TaskID;
        }
    }

    public abstract class BaseDeferedTask : BaseTask, IDeferredTask
    {
        private readonly TimeSpan enabledCheckInterval;
        private DateTime nextRunTime = DateTime.MinValue;

        protected readonly ILogger Logger;

        protected BaseDeferedTask() : this(null, string.Empty, TaskType.Background, TimeSpan.FromMinutes(1))
        {
        }

        protected BaseDeferedTask(ILogger logger, string taskID, TaskType taskType, TimeSpan enabledCheckInterval)
            : base(taskID, taskType)
        {
            Logger = logger;
            this.enabledCheckInterval = enabledCheckInterval;
        }

        public virtual bool Enabled { get { return true; } }

        public virtual bool IsReady { get { return DateTime.Now >= nextRunTime; } }

        public DateTime NextRunTime { get { return nextRunTime; } }

        public void ReSchedule(TimeSpan delay)
        {
            nextRunTime = DateTime.Now + delay;
        }

        protected abstract bool Perform();

        public override TaskExecutionStatusEnum Execute()
        {
            if (!Enabled)
            {
                ReSchedule(enabledCheckInterval);
                return TaskExecutionStatusEnum.Repeat;
            }
            if (!IsReady)
                return TaskExecutionStatusEnum.Repeat;
            return Perform() ? TaskExecutionStatusEnum.Success : TaskExecutionStatusEnum.Failed;
        }
    }

    public class InstantTaskProcessor : ITaskProcessor
    {
        private readonly ILogger logger;
        private readonly int workersCount;
        private readonly Queue<ITask> queue = new Queue<ITask>();
        private readonly List<Thread> workers = new List<Thread>();
        private volatile bool stopping;

        public InstantTaskProcessor(ILogger logger) : this(logger, 1)
        {
        }

        public InstantTaskProcessor(ILogger logger, int workersCount)
        {
            this.logger = logger;
            this.workersCount = Math.Max(1, workersCount);
        }

        public void Start()
        {
            stopping = false;
            for (int i = 0; i < workersCount; i++)
            {
                Thread worker = new Thread(Work) { IsBackground = true, Name = "TaskWorker" + i };
                workers.Add(worker);
                worker.Start();
            }
        }

        public void EnqueueTask(ITask task)
        {
            lock (queue)
            {
                queue.Enqueue(task);
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>Stops the workers: they finish the queue when waitForQueue, the running tasks get correctStopTimeout to end,
        /// then interruptTimeout after an interrupt.</summary>
        public void Stop(bool waitForQueue, TimeSpan correctStopTimeout, TimeSpan interruptTimeout)
        {
            lock (queue)
            {
                if (!waitForQueue)
                    queue.Clear();
                stopping = true;
                Monitor.PulseAll(queue);
            }
            foreach (Thread worker in workers)
            {
                if (!worker.Join(correctStopTimeout))
                {
                    worker.Interrupt();
                    worker.Join(interruptTimeout);
                }
            }
            workers.Clear();
        }

        internal void Run(ITask task)
        {
            try
            {
                TaskExecutionStatusEnum result = task.Execute();
                logger?.Debug("Task {0} ended: {1}.", task, result);
            }
            catch (ThreadInterruptedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logger?.Error("Task " + task + " failed.", ex);
            }
        }

        private void Work()
        {
            try
            {
                while (true)
                {
                    ITask task;
                    lock (queue)
                    {
                        while (queue.Count == 0 && !stopping)
                            Monitor.Wait(queue);
                        if (queue.Count == 0)
                            return;
                        task = queue.Dequeue();
                    }
                    Run(task);
                }
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }

    public class CompositeProcessor : ITaskProcessor, IDeferredTaskProcessor
    {
        private readonly ILogger logger;
        private readonly InstantTaskProcessor workers;
        private readonly TimeSpan readyCheckInterval;
        private readonly TimeSpan defaultReDeferPeriod;
        private readonly List<IDeferredTask> deferred = new List<IDeferredTask>();
        private readonly HashSet<IDeferredTask> running = new HashSet<IDeferredTask>();
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private Thread scheduler;

        public CompositeProcessor(ILogger logger, int workersCount, TimeSpan readyCheckInterval, TimeSpan defaultReDeferPeriod)
        {
            this.logger = logger;
            this.workers = new InstantTaskProcessor(logger, workersCount);
            this.readyCheckInterval = readyCheckInterval;
            this.defaultReDeferPeriod = defaultReDeferPeriod;
        }

        public void Start()
        {
            stopEvent.Reset();
            workers.Start();
            scheduler = new Thread(Schedule) { IsBackground = true, Name = "DeferredTaskScheduler" };
            scheduler.Start();
        }

        public void Stop(bool waitForQueue, TimeSpan correctStopTimeout, TimeSpan interruptTimeout)
        {
            stopEvent.Set();
            scheduler?.Join(correctStopTimeout);
            workers.Stop(waitForQueue, correctStopTimeout, interruptTimeout);
        }

        public void EnqueueTask(ITask task)
        {
            workers.EnqueueTask(task);
        }

        public void EnqueueDeferredTask(IDeferredTask task)
        {
            lock (deferred)
                if (!deferred.Contains(task))
                    deferred.Add(task);
        }

        public void RemoveDeferredTask(IDeferredTask task)
        {
            lock (deferred)
                deferred.Remove(task);
        }

        private void Schedule()
        {
            do
            {
                List<IDeferredTask> ready = new List<IDeferredTask>();
                lock (deferred)
                {
                    foreach (IDeferredTask task in deferred)
                    {
                        try
                        {
                            if (!running.Contains(task) && task.IsReady)
                                ready.Add(task);
                        }
                        catch (Exception ex)
                        {
                            logger?.Error("Task " + task + " cannot tell if it is ready.", ex);
                        }
                    }
                    foreach (IDeferredTask task in ready)
                        running.Add(task);
                }
                foreach (IDeferredTask task in ready)
                    workers.EnqueueTask(new DeferredRun(this, task));
            }
            while (!stopEvent.WaitOne(readyCheckInterval));
        }

        private void Done(IDeferredTask task)
        {
            if (task.NextRunTime <= DateTime.Now)
                task.ReSchedule(defaultReDeferPeriod);
            lock (deferred)
                running.Remove(task);
        }

        private class DeferredRun : ITask
        {
            private readonly CompositeProcessor owner;
            private readonly IDeferredTask task;

            public DeferredRun(CompositeProcessor owner, IDeferredTask task)
            {
                this.owner = owner;
                this.task = task;
            }

            public TaskExecutionStatusEnum Execute()
            {
                try
                {
                    return task.Execute();
                }
                finally
                {
                    owner.Done(task);
                }
            }

            public override string ToString()
            {
                return task.ToString();
            }
        }
    }
}
