// UAVR.Tasks.Common, missing from the tree: the deferred wrapper that repeats a task and the task that starts the service's
// scheduled work. Written from MainService's calls.
using System;
using Ellavan.UAVR.Common.EventLog;
using TaskLib;
using UAVR.Common;

namespace UAVR.Tasks.Common
{
    public class GenericDeferredTask : BaseDeferedTask
    {
        private readonly ITask task;
        private readonly TimeSpan period;

        public GenericDeferredTask(ILogger logger, ITask task, TimeSpan period)
            : base(logger, task.ToString(), TaskType.Background, period)
        {
            this.task = task;
            this.period = period;
        }

        protected override bool Perform()
        {
            try
            {
                return task.Execute() != TaskExecutionStatusEnum.Failed;
            }
            finally
            {
                ReSchedule(period);
            }
        }
    }

    public class StartServiceTask : ITask
    {
        private readonly Action start;
        private readonly IDeferredTaskProcessor processor;
        private readonly IDeferredTask[] tasks;
        private readonly ILogWriter logWriter;

        public StartServiceTask(Action start, IDeferredTaskProcessor processor, IDeferredTask first, IDeferredTask second,
            IDeferredTask third, ILogWriter logWriter)
        {
            this.start = start;
            this.processor = processor;
            this.tasks = new[] { first, second, third };
            this.logWriter = logWriter;
        }

        public TaskExecutionStatusEnum Execute()
        {
            try
            {
                start();
            }
            catch (Exception ex)
            {
                logWriter.AppendRecord(EventsHelper.GetCommonWarningWithoutMoEvent(ex.Message));
                TraceService.CommonLogger.Error("The configuration tracker did not start.", ex);
            }
            foreach (IDeferredTask task in tasks)
                processor.EnqueueDeferredTask(task);
            return TaskExecutionStatusEnum.Completed;
        }
    }
}
