/*
 * Adapts a ProviderTaskSettings scheduled task to IProviderStateController, supplying status and
 * description text, start and stop, polling control, and error and status-change notifications.
 * The constructor subscribes to the settings' ProviderTaskStatusChanged event, and
 * OnTaskStatusChanged turns it into ChangedStatusEvent calls. Failures from starting the task are
 * reported through ErrorEvent. Status and Description each rebuild their text through
 * GetProviderTaskInfo. That method reads the task flags and, when the task is neither running nor
 * deleted, the provider's session list. Both events are backed by delegate fields updated with a
 * compare-exchange loop.
 */
using System;
using System.Diagnostics;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ProviderInteropController;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;
using EllaVan.SnapInLib;
using System.Windows.Forms;
using ProviderTaskStatus = EllaVanLib.TaskScheduler.TaskStatus;

namespace EllaVan.ChangeReporterSnapIn
{
    public class LegacyProviderStateController : IProviderStateController
    {
        /// <summary>
        /// Backing delegates for the two events; null while nobody is subscribed.
        /// </summary>
        ChangedStatusFunc changedStatusFunc;
        ErrorFunc errorFunc;

        ProviderTaskSettings taskSettings;

        public LegacyProviderStateController(ProviderTaskSettings settings)
        {
            SetTaskSettings(settings);
            // Task status changes from the settings reach subscribers through OnTaskStatusChanged.
            settings.ProviderTaskStatusChanged += OnTaskStatusChanged;
        }
        ProviderTaskSettings TaskSettings
        {
            get
            {
                return taskSettings;
            }
        }
        void SetTaskSettings(ProviderTaskSettings settings)
        {
            taskSettings = settings;
        }

        public struct ProviderTaskInfo
        {
            public string TaskStatus;
            public string TaskDescription;
        }

        /// <summary>
        /// Each read recomputes the text, which may initialize the session provider.
        /// </summary>
        public string Status
        {
            get { return GetProviderTaskInfo(TaskSettings).TaskStatus; }
        }

        public string Description
        {
            get
            {
                return GetProviderTaskInfo(TaskSettings).TaskDescription;
            }
        }

        /// <summary>
        /// A deleted or disabled task cannot start, whatever its current status.
        /// </summary>
        public bool CanStart
        {
            get
            {
                return !TaskSettings.TaskDeleted && !TaskSettings.TaskDisabled;
            }
        }

        /// <summary>
        /// A task reported as Running still counts as not running if it is deleted or disabled.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return TaskSettings.TaskStatus == ProviderTaskStatus.Running && !TaskSettings.TaskDeleted
                    && !TaskSettings.TaskDisabled;
            }
        }

        public string ProviderName
        {
            get
            {
                return TaskSettings.Provider.ProviderName;
            }
        }

        public string ProviderDisplayName
        {
            get
            {
                return TaskSettings.Provider.ProviderDisplayName;
            }
        }

        public void Start()
        {
            // Does nothing when already running. A timeout is rewrapped with a UI message and
            // keeps the original as inner exception. Other errors are both raised and traced,
            // while timeouts are only raised.
            if (IsRunning == false)
            {
                try
                {
                    TaskSettings.RunTask();
                }
                catch (ScheduleTaskTimeoutException ex)
                {
                    OnError(GenerateFormatedTimeoutException(ex, UiResources.GetText133()));
                }
                catch (Exception ex)
                {
                    OnError(ex);
                    Trace.TraceError("Error occurred while running scheduled task: {0}", ex);
                }
            }
        }

        public void Stop()
        {
            // Terminates only a task that IsRunning reports as running.
            if (IsRunning == true)
            {
                TaskSettings.TerminateTask();
            }
        }

        public void StartPolling()
        {
            TaskSettings.StartPolling();
        }

        public void StopPolling()
        {
            TaskSettings.StopPolling();
        }

        // called to do any cleanup necessary before the provider gets removed
        public void Shutdown()
        {
            // Stopping polling is the only cleanup done here.
            TaskSettings.StopPolling();
        }

        public void OnErrorHandler(IWin32Window owner, Exception error)
        {
            ErrorMessage(owner, error);
        }

        /// <summary>
        /// Builds status and description in precedence order: Running, then deleted, then a summary
        /// of the provider's sessions. Both strings start empty, so if the session provider is null
        /// both stay empty.
        /// </summary>
        ProviderTaskInfo GetProviderTaskInfo(ProviderTaskSettings settings)
        {
            string status = String.Empty, description = String.Empty;
            if (settings.TaskStatus == ProviderTaskStatus.Running)
            {
                status = UiResources.GetText116();
                description = UiResources.GetText117();
            }
            else if (settings.TaskDeleted)
            {
                status = UiResources.GetText111();
                description = UiResources.GetText112();
            }
            else
            {
                IChangeReporterSessionProvider SessProv = settings.Provider.ProviderInterfaces.Provider.InitializeSessionProvider(settings.Provider);
                if (SessProv != null)
                {
                    int collCount = SessProv.Sessions.Count;
                    // Stays true only if every session is in Error; the loop stops at the first
                    // non-error session.
                    bool IsAllErrors = true;
                    foreach (var session in SessProv.Sessions)
                    {
                        if (session.Status!=SessionStatus.Error)
                        {
                            IsAllErrors = false;
                            break;
                        }
                    }
                    // Extra description text is shown only when the provider supplies at least two
                    // description entries, which also keeps index 1 below in range, and its name
                    // differs from the excluded literal.
                    bool IsShowDescrInTask = (settings.Provider.ProviderInterfaces.Provider.ProviderTaskDescription.Length > 1) && (settings.Provider.ProviderName != "Group Policy Reporter");
                    switch (collCount)
                    {
                        // With no sessions, the status comes with description entry 0.
                        case 0:
                            status = UiResources.GetText109();
                            description = settings.Provider.ProviderInterfaces.Provider.ProviderTaskDescription[0];
                            break;

                        case 1:
                            if (IsShowDescrInTask)
                            {
                                status = UiResources.GetText113();
                                description = settings.Provider.ProviderInterfaces.Provider.ProviderTaskDescription[1];
                            }
                            else
                            {
                                status = UiResources.GetText107();
                            }
                            break;
                        default:
                            status = UiResources.GetText107();
                            break;
                    }

                    // The last session in the list decides any override of the switch result.
                    if (collCount > 0)
                    {
                        IChangeReporterSession tmpSession = SessProv.Sessions[collCount - 1];
                        // When all sessions failed, or the last one failed or is still in process
                        // or open, the status gets the same text and the description is that
                        // session's error text with HTML tags removed.
                        if (IsAllErrors)
                        {
                            status = UiResources.GetText105();
                            description = Shared_Methods.RemoveHTMLTags(tmpSession.ErrorText);
                        }
                        else
                        {
                            if (tmpSession.Status == SessionStatus.Error)
                            {
                                status = UiResources.GetText105();
                                description = Shared_Methods.RemoveHTMLTags(tmpSession.ErrorText);
                            }
                            else if (tmpSession.Status == SessionStatus.In_Process || tmpSession.Status == SessionStatus.Open)
                            {
                                status = UiResources.GetText105();
                                description = Shared_Methods.RemoveHTMLTags(tmpSession.ErrorText);
                            }
                            else
                            {
                                // For a completed last session, the generation time is shown
                                // except in the single-session case that already shows the extra
                                // description. For example, two sessions with the last one
                                // completed give the GetText107 status and the last session's
                                // local generation time.
                                if (collCount > 1 || !IsShowDescrInTask)
                                {
                                    description = String.Format(UiResources.GetText108(), tmpSession.DateTimeGenerated.ToLocalTime());
                                }
                            }
                        }
                    }
                }
            }
            // Multi-line text is flattened, e.g. "a", newline, "b" becomes "a; b".
            description = description.Replace(Environment.NewLine, "; ");
            return new ProviderTaskInfo { TaskStatus = status, TaskDescription = description };
        }

        void OnTaskStatusChanged(object sender, ProviderTaskStatusChangedEventArgs e)
        {
            if (changedStatusFunc != null)
            {
                // True only for a transition out of Running, e.g. from Running to any other
                // status; every other change passes false.
                bool status = e.LastStatus == ProviderTaskStatus.Running && e.CurrentStatus != ProviderTaskStatus.Running;
                changedStatusFunc(this, status);
            }
        }

        void OnError(Exception error)
        {
            // Errors with no subscriber are dropped.
            if (errorFunc != null)
            {
                errorFunc(this, error);
            }
        }

        ScheduleTaskTimeoutException GenerateFormatedTimeoutException(ScheduleTaskTimeoutException ex, String additionalMessage)
        {
            // The message is replaced by the given text, and the original becomes the inner
            // exception.
            return new ScheduleTaskTimeoutException(additionalMessage, ex);
        }

        public event ChangedStatusFunc ChangedStatusEvent
        {
            add
            {
                ChangedStatusFunc original;
                ChangedStatusFunc assumed;
                // Lock-free add: reads the current delegate, combines it with the handler, and
                // retries if another thread replaced the field between the read and the
                // CompareExchange, so concurrent subscriptions are not lost.
                do
                {
                    original = this.changedStatusFunc;
                    assumed = (ChangedStatusFunc)Delegate.Combine(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.changedStatusFunc, assumed, original));
            }
            remove
            {
                ChangedStatusFunc original;
                ChangedStatusFunc assumed;
                // Same retry loop for removal; removing a handler that is not present leaves the
                // list unchanged.
                do
                {
                    original = this.changedStatusFunc;
                    assumed = (ChangedStatusFunc)Delegate.Remove(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.changedStatusFunc, assumed, original));
            }
        }

        public event ErrorFunc ErrorEvent
        {
            add
            {
                ErrorFunc original;
                ErrorFunc assumed;
                // Same compare-exchange pattern as ChangedStatusEvent.
                do
                {
                    original = this.errorFunc;
                    assumed = (ErrorFunc)Delegate.Combine(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.errorFunc, assumed, original));
            }
            remove
            {
                ErrorFunc original;
                ErrorFunc assumed;
                // Same compare-exchange removal as ChangedStatusEvent.
                do
                {
                    original = this.errorFunc;
                    assumed = (ErrorFunc)Delegate.Remove(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.errorFunc, assumed, original));
            }
        }

        void ErrorMessage(IWin32Window owner, Exception error)
        {
            ShowErrorMessage(owner, error);
        }

        void ShowErrorMessage(IWin32Window owner, Exception error)
        {
            // Only an exact ScheduleTaskTimeoutException, not a subclass, triggers the account
            // check with the provider's current account name and password; other errors show
            // nothing here.
            if (error.GetType() == typeof(ScheduleTaskTimeoutException))
            {
                ManagedObject prov = TaskSettings.Provider.ManagedObject as ManagedObject;
                string actAccN = prov.CurrentAccountName;
                string pass = prov.CurrentAccountPassword;
                // An account warning is rethrown as a plain Exception carrying the warning's
                // original error.
                try { AccountUtils.IsWrongParameters(actAccN, pass, owner); }
                catch (AccountWarningsException ex) { throw new Exception(ex.OriginalError); }
            }
        }
    }
}
