/*
 * Tracks one computer's install, upgrade or uninstall operation as a small state machine of
 * operation type and status, plus start and completion times and a capped list of recent error
 * messages. The Start methods decide whether a requested operation may begin, and reset the state
 * through InstallationStartedInternal when it may. Complete and Fail record the outcome; Fail
 * keeps non-upgrade operations in progress until a retry period from the start time has passed.
 * Every state change and the State snapshot run under one lock, so callers on different threads
 * see consistent combinations of fields.
 */
using System;
using System.Collections.Generic;
using UAVR.AgentStatuses;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVR.ServerLib.AgentStatuses;
using UAVR.Common;
using System.Linq;

namespace UAVR.ManagedObjectManagement.ComputerManagement.Installation
{
    public class InstallationInfo : IInstallableItem
    {
        #region Properties

        /// <summary>
        /// Holds at most 50 messages, dropping older ones as new ones arrive. The queue is emptied
        /// whenever an operation starts or completes.
        /// </summary>
        private readonly RollingQueue<Message> _messagesQueue = new RollingQueue<Message>(50);
        private DateTime? _completeTime;
        private DateTime? _startTime;
        private InstallationOperationType _operationType;
        private InstallationStatus _status;
        private readonly object _objectLock = new object();

        public InstallationInfo()
        { }
        /// <summary>
        /// Restores the type, status and times from a saved InstallationState. Saved messages are
        /// not reloaded, so the queue starts empty.
        /// </summary>
        public InstallationInfo(InstallationState state, ComputerSettings settings)
        {
            this.CompleteTime = state.CompleteTime;
            this.StartTime = state.StartTime;
            this.Status = state.Status;
            this.Type = state.Type;
            this.Settings = settings;
        }

        private DateTime? CompleteTime
        {
            get { return _completeTime; }
            set { _completeTime = value; }
        }
        private DateTime? StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        private InstallationOperationType Type
        {
            get { return _operationType; }
            set { _operationType = value; }
        }
        private InstallationStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public ComputerSettings Settings { get; private set; }


        /// <summary>
        /// The time after StartTime during which a failed install or uninstall is still reported as
        /// InProgress; it is read once from configuration when the object is created.
        /// </summary>
        private readonly TimeSpan _valideTime = ServerEngineConfiguration.Instance.InstallationRetryingPeriod;

        #endregion

        #region Methods

        public void StartInstallation(ComputerSettings settings)
        {
            lock (_objectLock)
            {
                if (settings == null)
                    throw new InvalidOperationException("EXCEPTION VALUE MUST BE ASSIGNED");
                // An installation that already succeeded is not restarted. Any other state,
                // including a running or failed one, begins a new install.
                if (Status == InstallationStatus.Success && Type == InstallationOperationType.Install)
                {
                    TraceService.InstallationInfoLogger.Warning("IGNORE INSTALLATION START. CURRENT STATE: {0}/{1}", Type, Status);
                    return;
                }
                InstallationStartedInternal(InstallationOperationType.Install, settings);
            }
        }
        public void StartUpgrade(ComputerSettings settings)
        {
            lock (_objectLock)
            {
                if (settings == null) throw new InvalidOperationException("EXCEPTION VALUE MUST BE ASSIGNED");

                // An upgrade may start only on a successfully installed computer, or to retry a
                // failed upgrade. After Complete an upgrade reads as Install/Success, so repeated
                // upgrades are allowed.
                if ((Status == InstallationStatus.Success && Type == InstallationOperationType.Install) ||
                    (Status == InstallationStatus.Failed && Type == InstallationOperationType.Upgrade))
                {
                    InstallationStartedInternal(InstallationOperationType.Upgrade, settings);
                }
                else
                    TraceService.InstallationInfoLogger.Warning("IGNORE UPGRADE START. CURRENT STATE: {0}/{1}", Type, Status);
            }
        }
        public void StartUnInstallation(ComputerSettings settings)
        {
            lock (_objectLock)
            {
                if (settings == null)
                    throw new InvalidOperationException("EXCEPTION VALUE MUST BE ASSIGNED");

                if (Status == InstallationStatus.Success && Type == InstallationOperationType.UnInstall)
                {
                    TraceService.InstallationInfoLogger.Warning("IGNORE UNINSTALL START. CURRENT STATE: {0}/{1}");
                    return;
                }
                InstallationStartedInternal(InstallationOperationType.UnInstall, settings);
            }
        }

        private void InstallationStartedInternal(InstallationOperationType operationType, ComputerSettings settings)
        {
            // Monitor locks are re-entrant, so taking the lock again while the calling Start
            // method holds it does not block.
            lock (_objectLock)
            {
                Status = InstallationStatus.InProgress;
                Type = operationType;
                StartTime = DateTime.Now;
                Settings = settings;
                // Restarting StartTime and clearing CompleteTime and the messages also restarts
                // the retry window that IsExpired measures.
                CompleteTime = null;
                _messagesQueue.Clear();
                TraceService.InstallationInfoLogger.Debug("INSTALLATION STARTED. TYPE:{0} TARGET:{1}", operationType, settings.ToString());
            }
        }

        public void Complete()
        {
            lock (_objectLock)
            {
                TraceService.InstallationInfoLogger.Debug("{0} OF {1} IS OVER RESETTING STATUS TO AWAITING", Type, Settings.ToString());
                // A finished upgrade is recorded as Install so the computer reads as installed:
                // StartInstallation will then ignore requests and StartUpgrade will accept them.
                if (Type == InstallationOperationType.Upgrade)
                    Type = InstallationOperationType.Install;

                Status = InstallationStatus.Success;
                CompleteTime = DateTime.Now;
                _messagesQueue.Clear();
            }
        }
        public void Fail(string message)
        {
            lock (_objectLock)
            {
                // Install and uninstall failures stay InProgress until the retry period has passed
                // since StartTime, then become Failed; upgrade failures are final at once.
                // Example: with a one-hour period and a start at 10:00, a failure at 10:30 keeps
                // InProgress and one at 11:05 sets Failed.
                if (Type != InstallationOperationType.Upgrade)
                    Status = IsExpired ? InstallationStatus.Failed : InstallationStatus.InProgress;
                else
                    Status = InstallationStatus.Failed;

                TraceService.InstallationInfoLogger.Debug("INSTALLATION FAILED WITH ERROR {0} / {1} / {2}", Type, Settings.ToString(), message);
                AddMessage(message);
            }
        }

        private bool IsExpired
        {
            get
            {
                // Adding a TimeSpan to a null StartTime yields null, so an operation that never
                // started is never expired.
                var expiredPoint = StartTime + _valideTime;
                var now = DateTime.Now;
                return expiredPoint.HasValue && (expiredPoint.GetValueOrDefault() < now);
            }
        }

        private void AddMessage(string messageContent)
        {
            // Peek returns the head of the queue, which is the oldest message still held. The new
            // message is skipped only when it equals that one, and it is always added when the
            // queue is empty.
            if (_messagesQueue.Count == 0 || _messagesQueue.Peek().Data != messageContent)

            _messagesQueue.Enqueue(new Message(DateTime.Now, messageContent));
        }

        public InstallationState State
        {
            get
            {
                lock (_objectLock)
                {
                    InstallationState state = new InstallationState()
                                                  {
                                                      CompleteTime = CompleteTime, 
                                                      StartTime = StartTime, 
                                                      Status = Status, 
                                                      Type = Type
                                                  };
                    // Messages are formatted as "date: text" through Message.ToString, oldest
                    // first.
                    state.Messages = _messagesQueue.Select(x => Convert.ToString(x)).ToArray();
                    return state;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// One timestamped error text; ToString formats the date with the current culture's default
    /// pattern.
    /// </summary>
    internal class Message
    {
        public readonly DateTime Date;
        public readonly string Data;

        public Message(DateTime date, string data)
        {
            Date = date;
            Data = data;
        }
        public override string ToString()
        {
            return string.Format("{0}: {1}", Date, Data);
        }
    }
    }
