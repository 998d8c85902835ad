/*
 * Tracks one computer's agent installation, upgrade or uninstallation as a small state machine and
 * drives its retry schedule. Start methods check whether the requested operation is allowed from
 * the current type and status. They then reset the record to Pending through UpdateStartState.
 * Complete and Fail report the outcome, and SetRawStatus turns each status change into side
 * effects on the shared IComputer: it clears or sets IsFailed and sets the next installation task
 * time with growing back-off. All public operations and the State snapshot take the same lock.
 */
using UAVR.ManagedObjectManagement.ComputerManagement.Installation;
using System;
using System.Linq;
using UAVR.ServerLib.AgentStatuses;
using UAVR;
using UAVR.AgentStatuses;
using UAVR.ManagedObjectManagement;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;    

namespace UAVRServer.ManagedObjectManagement.ComputerManagement.Installation
{
    public class InstallationInfo : IInstallableItem
    {
        public InstallationInfo(IComputer computer)
        {
            this.computer = computer;
        }

        /// <summary>
        /// Restoring from a saved state goes through SetRawStatus, so a restored Failed status
        /// again schedules a retry and sets IsFailed. Because the status is set before the complete
        /// time, the Complete log line shows the time as it stood before the restore.
        /// </summary>
        public InstallationInfo(InstallationState state, ComputerSettings settings, IComputer computer)
        {
            this.computer = computer;
            SetType(state.Type);
            SetRawStatus(state.Status);
            SetRawStartTime(state.StartTime);
            SetRawCompleteTime(state.CompleteTime);
            SetSettings(settings);
        }

        #region Properties

        /// <summary>
        /// Failure messages for the current attempt, with a size of 50. They are cleared on every
        /// new start and on completion.
        /// </summary>
        private readonly RollingQueue<Message> messages = new RollingQueue<Message>(50);
        private readonly IComputer computer;

        private DateTime? RawCompleteTime
        {
            get { return rawCompleteTime; }
        }

        private void SetRawCompleteTime(DateTime? value)
        {
            rawCompleteTime = value;
        }

        private DateTime? RawStartTime
        {
            get { return rawStartTime; }
        }

        private void SetRawStartTime(DateTime? value)
        {
            rawStartTime = value;
        }

        private InstallationOperationType Type
        {
            get { return type; }
        }

        private void SetType(InstallationOperationType value)
        {
            type = value;
        }

        private InstallationStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Pending changes only the status and logs. Complete resets the back-off counter and
        /// clears the computer's failed flag. Failed picks the next attempt time from the counter:
        /// 1 min, 10 min, 30 min, 1 h, 12 h, then 1 day for every later failure. For example, a
        /// third consecutive failure finds the counter at 2, schedules 30 minutes ahead and leaves
        /// the counter at 3.
        /// </summary>
        private void SetRawStatus(InstallationStatus value)
        {
            status = value;
            if (status != InstallationStatus.Failed) {
                if (status == InstallationStatus.Complete)
                {
                    startRetrying = 0;
                    computer.IsFailed = false;
                    TraceService.InstallationInfoLogger.Info("State changed to: {0},   Next Retry Time: {1}", this.status, this.RawCompleteTime);
                    return;
                }
            }
            else
            {
                switch (startRetrying)
                {
                    case 0:
                        //after 1min before the first retrying time
                        computer.NextInstallationManagementTask = DateTime.Now.AddMinutes(1);
                        break;
                    case 1:
                        computer.NextInstallationManagementTask = DateTime.Now.AddMinutes(10);
                        break;
                    case 2:
                        computer.NextInstallationManagementTask = DateTime.Now.AddMinutes(30);
                        break;
                    case 3:
                        computer.NextInstallationManagementTask = DateTime.Now.AddHours(1);
                        break;
                    case 4:
                        computer.NextInstallationManagementTask = DateTime.Now.AddHours(12);
                        break;
                    default:
                        computer.NextInstallationManagementTask = DateTime.Now.AddDays(1);
                        break;
                }
                // The counter is not reset when a new operation starts, only on Complete, so the
                // back-off keeps growing across attempts until one succeeds.
                startRetrying++;
                computer.IsFailed = true;
                TraceService.InstallationInfoLogger.Info("State changed to: {0},    Next Retry Time: {1}", this.status, computer.NextInstallationManagementTask);
                return;
                
            }
            TraceService.InstallationInfoLogger.Info("State changed to: {0},    Next Retry Time: {1}", this.status, computer.NextInstallationManagementTask);

        }



        public ComputerSettings Settings
        {
            get { return installationSettings; }
        }

        private void SetSettings(ComputerSettings value)
        {
            installationSettings = value;
        }

        #endregion


        #region IInstallableItem Members

        public void StartInstallation(ComputerSettings settings)
        {
            lock (syncLocker)
            {
                if (settings == null)
                    throw new InvalidOperationException("ServerRights of Agent Installation is null");

                // An installation that already completed is not repeated; the call only logs a
                // warning.
                if (this.Status == InstallationStatus.Complete && this.Type == InstallationOperationType.Installation)
                {
                    TraceService.InstallationInfoLogger.Warning("Current operation='{0}' status='{1}'", this.Type, this.Status);
                    return;
                }
                UpdateStartState(InstallationOperationType.Installation, settings);
            }
        }


        public void StartUpgrade(ComputerSettings settings)
        {
            lock (syncLocker)
            {
                if (settings == null)
                    throw new InvalidOperationException("ServerRights of Agent Installation is null");

                // An upgrade is allowed only over a completed installation, or as a retry of a
                // failed upgrade; any other state just logs.
                if ((Status == InstallationStatus.Complete && Type == InstallationOperationType.Installation)
                    || (Status == InstallationStatus.Failed && Type == InstallationOperationType.Upgrade))
                {
                    UpdateStartState(InstallationOperationType.Upgrade, settings);
                }
                else
                    TraceService.InstallationInfoLogger.Warning("Current operation='{0}' status='{1}'", this.Type, this.Status);
            }
        }

        public void StartUnInstallation(ComputerSettings settings)
        {
            lock (syncLocker)
            {
                if (settings == null)
                    throw new InvalidOperationException("ServerRights of Agent Installation is null");

                // An uninstallation that already completed is not started again.
                if (Status == InstallationStatus.Complete && Type == InstallationOperationType.Uninstallation)
                {
                    TraceService.InstallationInfoLogger.Warning("Previous uninstallation failed, try stop service and remove files manually");
                    return;
                }

                //agent was not installed, nothing to uninstall
                if (Status == InstallationStatus.Failed && Type == InstallationOperationType.Installation)
                    return;

                UpdateStartState(InstallationOperationType.Uninstallation, settings);
            }
        }

        /// <summary>
        /// Re-entering the lock already held by the public callers is allowed, because .NET
        /// monitors are reentrant for the same thread.
        /// </summary>
        private void UpdateStartState(InstallationOperationType operationType, ComputerSettings settings)
        {
            lock (syncLocker)
            {
                SetRawStatus(InstallationStatus.Pending);
                SetType(operationType);
                SetRawStartTime(DateTime.Now);
                SetSettings(settings);
                SetRawCompleteTime(null);
                messages.Clear();

                TraceService.InstallationInfoLogger.Info("Perform installation operation='{0}' for ['{1}']", operationType, settings.ToString());
            }
        }

        public void Complete()
        {
            lock (syncLocker)
            {
                TraceService.InstallationInfoLogger.Info("Complete operation='{0}' for ['{1}']", Type, Settings.ToString());
                // After a successful upgrade the record reads as a completed installation, which
                // is the state StartUpgrade accepts for the next upgrade.
                if (Type == InstallationOperationType.Upgrade)
                {
                    SetType(InstallationOperationType.Installation);
                }

                SetRawStatus(InstallationStatus.Complete);
                SetRawCompleteTime(DateTime.Now);
                messages.Clear();
            }
        }

        public void Fail(string message)
        {
            lock (syncLocker)
            {
                // Upgrades fail at once. Other operations stay Pending until the retrying period
                // since the start time has passed. For example, with a 2-hour period and a start
                // at 10:00, a failure at 11:00 keeps the status Pending, while one at 12:30 marks
                // it Failed and schedules a back-off retry.
                if (Type == InstallationOperationType.Upgrade)
                    SetRawStatus(InstallationStatus.Failed);
                else
                    SetRawStatus(IsRetryingIntervalExpired() ? InstallationStatus.Failed : InstallationStatus.Pending);
                TraceService.InstallationInfoLogger.Info("Fail operation='{0}' for ['{1}'] due to '{2}'", Type, Settings.ToString(), message);
                AddMessage(message);
            }
        }

        private bool IsRetryingIntervalExpired()
        {
            // With no start time recorded, the interval never counts as expired, so Fail leaves
            // the status Pending.
            var nextTryTime = (RawStartTime == null) ? default(DateTime?) : RawStartTime + retryingPeriod;
            return nextTryTime.HasValue && nextTryTime < DateTime.Now;
        }

        private void AddMessage(string message)
        {
            // A message whose text exactly matches one already queued is not added again, so
            // repeated identical failures are kept only once.
            if ((messages.Count == 0) || !IsMessageExists(message))
                messages.Enqueue(new Message(DateTime.Now, message));
        }

        private bool IsMessageExists(string message)
        {
            return messages.Any(x => x.Data == message);
        }

        public InstallationState State
        {
            // Builds a new snapshot under the lock, with the messages copied into an array, so
            // callers get a consistent view that later changes do not touch.
            get
            {
                lock (syncLocker)
                {
                    var state = new InstallationState()
                    {
                        CompleteTime = RawCompleteTime,
                        StartTime = RawStartTime,
                        Status = Status,
                        Type = Type
                    };

                    state.Messages = messages.Select(x => x.Data).ToArray();
                    return state;
                }
            }
        }

        #endregion

        #region Fiels

        private readonly object syncLocker = new object();
        /// <summary>
        /// Read once from the configuration singleton when the object is created; later
        /// configuration changes do not affect this instance.
        /// </summary>
        private readonly TimeSpan retryingPeriod = UAVR.ServerEngineConfiguration.Instance.InstallationRetryingPeriod;
        private DateTime? rawCompleteTime;
        private DateTime? rawStartTime;
        private InstallationOperationType type;
        private InstallationStatus status;
        /// <summary>
        /// Counts consecutive failures since the last completion and selects the back-off step in
        /// SetRawStatus.
        /// </summary>
        private int startRetrying = 0;
        private ComputerSettings installationSettings;

        #endregion
    }

    /// <summary>
    /// Holds one failure text with the time it was recorded. Only Data is compared for duplicates;
    /// the time appears only in ToString.
    /// </summary>
    class Message
    {
        readonly DateTime time;
        public readonly string Data;
        public Message(DateTime time, string data)
        {
            this.time = time;
            this.Data = data;
        }

        public override string ToString()
        {
            return string.Format("{0}]: ['{1}'] ", time, Data);
        }
    }

}
