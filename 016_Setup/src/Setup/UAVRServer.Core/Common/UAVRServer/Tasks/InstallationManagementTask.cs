/*
 * Resumes agent installation work across the computer registry. Execute makes three passes over
 * fresh registry snapshots: computers with a pending operation, failed computers with a recorded
 * start time, and outdated but enabled agents. Each selected computer that passes an online check
 * gets an InstallationTask or UnInstallationTask queued on the task processor, and offline pending
 * computers are marked failed. Afterwards ClearOrfan runs, the registry is saved, and Repeat is
 * returned whatever happened.
 */
namespace UavrServer.Tasks
{
    using System;

    using UAVR;

    using TaskLib;

    using UAVR.AgentStatuses;
    using UAVR.Common.InstalledProductsSearcher;

    using UAVRServer.AgentInstallation;
    using UAVRServer.AgentInstallation.Interfaces;
    using UAVRServer.ManagedObjectManagement;
    using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
    using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;
    using UAVRServer.Tasks.InstallationTasks;

    using UavrServer.ManagedObjectManagement.ComputerManagement;

    using Ellavan.UAVR.Common.EventLog;
    using UAVR.ServerLib.AgentStatuses;

    /// <summary>
    /// Assures computers installation and de-installation.
    /// </summary>
    public class InstallationManagementTask : BaseTask
    {
        private readonly IComputerRegistry computerRegistry;
        private readonly ITaskProcessor taskProcessor;
        /// <summary>
        /// The installer, searcherFactory and eventLogWriter fields are not used directly; they are
        /// only handed on to each queued task.
        /// </summary>
        private readonly IAgentInstaller installer;
        private readonly IInstalledProductSearcherFactory searcherFactory;
        /// <summary>
        /// Decides which agents count as outdated and enabled for the third pass.
        /// </summary>
        private readonly IAgentStatusByConfigResolver statusResolver;
        private readonly ILogWriter eventLogWriter;

        public InstallationManagementTask(IComputerRegistry globalComputerRegistry, ITaskProcessor installationProcessor, IAgentInstaller agentInstaller, IInstalledProductSearcherFactory productSearcherFactory, IAgentStatusByConfigResolver agentStatusResolver, ILogWriter logWriter)
            : base(Resources.InstallationManagementTask, TaskType.InstallationManagementTask)
        {
            installer = agentInstaller;
            computerRegistry = globalComputerRegistry;
            taskProcessor = installationProcessor;
            searcherFactory = productSearcherFactory;
            statusResolver = agentStatusResolver;
            eventLogWriter = logWriter;
        }

        /// <inheritdoc/>
        public override TaskExecutionStatusEnum Execute()
        {
            // An exception outside the per-computer handlers, for example from GetFiltered, skips
            // the remaining passes along with ClearOrfan and Save; it is logged and Repeat is
            // still returned.
            try
            {
                // fix pending start operations
                SharedComputer[] computers = computerRegistry.GetFiltered(IsPending);

                foreach (var computer in computers)
                    ResumePendingOperation(computer);

                // resume failed operations that have a start time

                computers = computerRegistry.GetFiltered(IsFailed);

                // Only failed computers whose install state carries a start time are retried; the
                // others are left as they are.
                foreach (var computer in computers)
                    if (computer.InstallInfo != null && computer.InstallInfo.State != null && computer.InstallInfo.State.StartTime != null && computer.InstallInfo.State.StartTime != null)
                        ResumeFailedOperation(computer);

                // resume outdated agents

                computers = computerRegistry.GetFiltered(IsOutdatedEnabledAgent);

                foreach (var computer in computers)
                    UpdateOutdatedAgent(computer);

                // Cleanup and Save follow all three passes, so the single Save comes after every
                // change the passes make, such as offline pending computers marked failed.
                computerRegistry.ClearOrfan();

                computerRegistry.Save();
            }
            catch (Exception ex)
            {
                UAVR.TraceService.ConfigurationLogger.Error(String.Format(Resources.StateIsBrokenItemsWereIgnored, this), ex);
            }

            // Repeat is returned on success and after a logged failure alike.
            return TaskExecutionStatusEnum.Repeat;
        }

        /// <summary>
        /// Neither InstallInfo nor its State is null-checked, so every registered computer must
        /// have both.
        /// </summary>
        private static bool IsPending(IComputer x)
        {
            return x.InstallInfo.State.Status == InstallationStatus.Pending;
        }

        private static bool IsFailed(IComputer x)
        {
            return x.IsFailed;
        }

        /// <summary>
        /// Enablement is only asked about once the agent is found outdated, and both must hold.
        /// </summary>
        private bool IsOutdatedEnabledAgent(IComputer x)
        {
            if (!statusResolver.IsAgentOutDated(x.State))
                return false;

            return this.statusResolver.IsAgentEnabled(x.State);
        }

        /// <summary>
        /// Offline computers are skipped with no state change, so they stay failed for a later run.
        /// Install and Upgrade both queue an InstallationTask, Delete queues an UnInstallationTask,
        /// and other operation types queue nothing. Errors are logged per computer, so one bad
        /// entry does not stop the loop.
        /// </summary>
        private void ResumeFailedOperation(IComputer x)
        {
            try
            {
                if (!RemoteComputerInspector.CheckOnline(x.InstallInfo.Settings.ComputerName))
                    return;

                switch (x.InstallInfo.State.Type)
                {
                    case InstallationOperationType.Upgrade:
                    case InstallationOperationType.Install:

                        TraceService.InstallationTaskLogger.Info(String.Format(Resources.TryingAgainInstall, x));

                        taskProcessor.EnqueueTask(new InstallationTask(x, installer, searcherFactory, eventLogWriter));

                        break;

                    case InstallationOperationType.Delete:

                        TraceService.InstallationTaskLogger.Info(String.Format(Resources.TryingAgainUninstall, x));

                        taskProcessor.EnqueueTask(new UnInstallationTask(x, installer, searcherFactory, eventLogWriter));

                        break;
                }
            }
            catch (Exception ex)
            {
                UAVR.TraceService.InstallationTaskLogger.Error(String.Format(Resources.ErrorOccuredDuringProcessingOfTask, x), ex);
            }
        }

        /// <summary>
        /// Unlike the failed pass, an offline computer here is marked failed with the
        /// ComputerOffline message instead of being skipped. When online, Install and Upgrade
        /// resume through InstallationTask and Delete through UnInstallationTask, while other types
        /// stay pending.
        /// </summary>
        private void ResumePendingOperation(IComputer x)
        {
            try
            {
                InstallationState state = x.InstallInfo.State;

                if (!RemoteComputerInspector.CheckOnline(x.InstallInfo.Settings.ComputerName))
                {
                    if (state.Status == InstallationStatus.Pending)
                        x.InstallInfo.Fail(InstallationMessages.ComputerOffline);

                    return;
                }

                // resume pending operations

                if (state.Status == InstallationStatus.Pending)
                {
                    if (state.Type == InstallationOperationType.Install || state.Type == InstallationOperationType.Upgrade)
                    {
                        TraceService.InstallationTaskLogger.Info(String.Format(Resources.TryingAgainInstall, x));

                        taskProcessor.EnqueueTask(new InstallationTask(x, installer, searcherFactory, eventLogWriter));
                    }
                    else if (state.Type == InstallationOperationType.Delete)
                    {
                        TraceService.InstallationTaskLogger.Info(String.Format(Resources.TryingAgainUninstall, x));

                        taskProcessor.EnqueueTask(new UnInstallationTask(x, installer, searcherFactory, eventLogWriter));
                    }
                }
            }
            catch (Exception ex)
            {
                UAVR.TraceService.InstallationTaskLogger.Error(String.Format(Resources.ErrorOccuredDuringProcessingOfTask, x), ex);
            }
        }

        /// <summary>
        /// Only an online agent whose last recorded operation was Install or Upgrade gets an
        /// InstallationTask; after a Delete, or while offline, the computer is skipped with no
        /// state change.
        /// </summary>
        private void UpdateOutdatedAgent(IComputer x)
        {
            try
            {
                if (!RemoteComputerInspector.CheckOnline(x.InstallInfo.Settings.ComputerName))
                    return;

                InstallationState state = x.InstallInfo.State;

                if (state.Type == InstallationOperationType.Install || state.Type == InstallationOperationType.Upgrade)
                {
                    TraceService.InstallationTaskLogger.Info(String.Format(Resources.TryingUpdateOutOfDateAgent, x));

                    taskProcessor.EnqueueTask(new InstallationTask(x, installer, searcherFactory, eventLogWriter));
                }
            }
            catch (Exception ex)
            {
                UAVR.TraceService.InstallationTaskLogger.Error(String.Format(Resources.ErrorOccuredDuringProcessingOfTask, x), ex);
            }
        }
    }
}
