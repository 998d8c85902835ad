/*
 * Runs whichever deferred task was last handed to SetNextTask as its own work, so the inner task
 * can be swapped while this wrapper stays scheduled. Perform reports failure only when the inner
 * task returns Failed, and it swallows exceptions from that task.
 */
using System;
using TaskLib;
using UAVR;
using Ellavan.UAVR.ServerLib;
using UAVRServer.Tasks.SessionReplication;

namespace UAVRServer.Tasks.SafeChangeableTask
{
    class SafeChangeableTask : BaseDeferedTask
    {
        private BaseDeferedTask changeableTask;

        public SafeChangeableTask(UAVR.Common.ILogger logger, string taskID, TaskType taskType)
            : base(logger, taskID, taskType, ServerEngineConfiguration.Instance.ConfigBasedTaskEnabledCheckInteval)
        {
        }

        public override bool Enabled { get { return true; } }

        public bool SetNextTask(BaseDeferedTask newTask)
        {
            changeableTask = newTask;
            return true;
        }

        protected override bool Perform()
        {
            bool result = true;
            try
            {
                // Reads the field once, so the null check and Execute act on the same task even if
                // SetNextTask replaces it in between.
                BaseDeferedTask task = changeableTask;
                if (task != null && task.Execute() == TaskExecutionStatusEnum.Failed)
                {
                    result = false;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public override bool IsReady { get { return changeableTask != null && changeableTask.IsReady; } }
    }
}
