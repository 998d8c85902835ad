/*
 * Writes a provider's Windows scheduled task on a background thread. It opens or creates the task
 * under a name the subclass derives from the client proxy, then sets its command line and run-as
 * account, adds a repeating daily trigger for real-time providers, and saves it. Subclasses supply
 * the task name, engine module path and install path, and the generic type parameter supplies the
 * command-line builder. Opening and saving are each wrapped in a named mutex built from the task
 * name, and SavingShedulerTask also holds that mutex around the whole sequence. Failures along the
 * save path are written to Trace rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using sessioninterfaces;
using EllaVan.CommonHelper;
using EllaVanLib.TaskScheduler;
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    /// <summary>
    /// The type parameter must have a parameterless constructor, so the controller can build its
    /// own command-line creator.
    /// </summary>
    public abstract class ProviderScheduleTaskController<IScheduleTaskCommandLineCreatorType>
    where IScheduleTaskCommandLineCreatorType : IScheduleTaskCommandLineCreator, new()
    {
        /// <summary>
        /// Replaced by each UpdateScheduleTask call, so it refers only to the most recently started
        /// save thread.
        /// </summary>
        internal Thread SaveShedTaskThread;
        /// <summary>
        /// Created on first use in SetProviderCommandLine and reused for every later save by this
        /// controller instance.
        /// </summary>
        private IScheduleTaskCommandLineCreator _IScheduleTaskCommandLineCreator;

        protected abstract string ProviderTaskName(IChangeReporterProviderClientProxy clientProxy);
        protected abstract string GetProviderEngineModulePath();
        protected abstract string GetProviderInstallPath();
        
        /// <summary>
        /// Provider kinds that get the repeating daily trigger; it holds only RealTime.
        /// </summary>
        private List<eSessionProvider> real_time_triggers = new List<eSessionProvider>(new eSessionProvider[]{eSessionProvider.RealTime});
        
        public ProviderScheduleTaskController()
        {
        }
        /// <summary>
        /// Returns as soon as the thread starts, so the caller is not told whether the save
        /// succeeded.
        /// </summary>
        public virtual void UpdateScheduleTask(IChangeReporterProviderClientProxy clientProxy)
        {
            SaveShedTaskThread = new Thread(new ParameterizedThreadStart(SavingShedulerTask));
            SaveShedTaskThread.Priority = ThreadPriority.Highest;
            // As a background thread it does not keep the process alive, so a save still running
            // at shutdown is abandoned.
            SaveShedTaskThread.IsBackground = true;
            SaveShedTaskThread.Start(clientProxy);
        }
        /// <summary>
        /// Starts the same background save as the overload above.
        /// </summary>
        public virtual void UpdateScheduleTask(IChangeReporterProviderClientProxy clientProxy, bool forceTrigger)
        {
            SaveShedTaskThread = new Thread(new ParameterizedThreadStart(SavingShedulerTask));
            SaveShedTaskThread.Priority = ThreadPriority.Highest;
            SaveShedTaskThread.IsBackground = true;
            SaveShedTaskThread.Start(clientProxy);
        }
        /// <summary>
        /// Takes object because it is the ParameterizedThreadStart entry point; a proxy of the
        /// wrong type throws inside the try and is only traced.
        /// </summary>
        public void SavingShedulerTask(object clientProxy_)
        {
            IChangeReporterProviderClientProxy clientProxy_a = (IChangeReporterProviderClientProxy)clientProxy_;
            try
            {
                string tName = ProviderTaskName(clientProxy_a);
                using (new MutexLocker(ProviderMutexNameController.ProviderMutexName(tName)))
                {
                    // The steps run in order on one task object: the command line builder reads
                    // the task's current Parameters before they are replaced, and the trigger step
                    // checks the existing trigger count, so both must see the opened task before
                    // SaveTask persists it.
                    Task pTask = ProviderTask(tName);
                    SetProviderCommandLine(clientProxy_a, pTask);
                    SetProviderTaskAccount(clientProxy_a, pTask);
                    SetProviderTrigger(clientProxy_a, pTask);
                    SaveTask(pTask);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Unable to save the schedule task provider. Error: {0}", ex.ToString());
            }
        }
        private static void SetProviderOtherData(IChangeReporterProviderClientProxy clientProxy, Task providerTask)
        {
            string currentAccountName = ((ManagedObject)((ProviderReference)clientProxy).ManagedObject).CurrentAccountName;
            string currentAccountPassword = ((ManagedObject)((ProviderReference)clientProxy).ManagedObject).CurrentAccountPassword;
            
            if (!String.IsNullOrEmpty(currentAccountName))
            {
                providerTask.SetAccountInformation(currentAccountName, currentAccountPassword);
            }
        }
        /// <summary>
        /// Opens or creates the task by name and returns it unchanged; nothing here saves it.
        /// </summary>
        public Task ScheduleTask(IChangeReporterProviderClientProxy clientProxy)
        {
            string strTaskName = ProviderTaskName(clientProxy);
            Task providerTask = ProviderTask(strTaskName);
            return providerTask;
        }
        private void SetProviderCommandLine(IChangeReporterProviderClientProxy clientProxy, Task providerTask)
        {
            string taskSchedulerCommandLine = string.Empty;

            if (_IScheduleTaskCommandLineCreator == null)
                _IScheduleTaskCommandLineCreator = new IScheduleTaskCommandLineCreatorType();
            taskSchedulerCommandLine = _IScheduleTaskCommandLineCreator.CreateTaskScheduleCommandLine(clientProxy, providerTask.Parameters);// Parameters = commandline which was presented in Schedule tasks parameters for current task
            // The application path and working directory are overwritten from the subclass on
            // every save.
            providerTask.ApplicationName = GetProviderEngineModulePath();
            providerTask.WorkingDirectory = GetProviderInstallPath();
            providerTask.Parameters = taskSchedulerCommandLine;
        }
        /// <summary>
        /// Sets the run-as account only when the managed object has a non-empty account name;
        /// otherwise the task keeps whatever account it had. A failed cast or read is traced, and
        /// the save continues without the account.
        /// </summary>
        private void SetProviderTaskAccount(IChangeReporterProviderClientProxy clientProxy, Task providerTask)
        {
            ChangeReporterConfigurator configurator = (ChangeReporterConfigurator)clientProxy.ChangeReporterConfigurator;
            try
            {
                string currentAccountName = ((ManagedObject)((ProviderReference)clientProxy).ManagedObject).CurrentAccountName;
                string currentAccountPassword = ((ManagedObject)((ProviderReference)clientProxy).ManagedObject).CurrentAccountPassword;
                if (!String.IsNullOrEmpty(currentAccountName))
                {
                    providerTask.SetAccountInformation(currentAccountName, currentAccountPassword);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Unable to set the schedule task account. Error: {0}", ex.ToString());
            }
        }
        /// <summary>
        /// true clears the Disabled flag and false sets it, leaving all other flags as they were;
        /// for example, Flags = Disabled | X with state true becomes X.
        /// </summary>
        protected void ChangeScheduleTaskState(IChangeReporterProviderClientProxy clientProxy, bool state)
        {
            Task providerTask = ProviderTask(ProviderTaskName(clientProxy));
            if (providerTask == null)
            {
                // If the first lookup returns null, waits 5 ms and tries once more.
                Thread.Sleep(5);
                providerTask = ProviderTask(ProviderTaskName(clientProxy));
            }
            providerTask.Flags = state ? providerTask.Flags & ~TaskFlags.Disabled : providerTask.Flags | TaskFlags.Disabled;
            SaveTask(providerTask);
        }
        protected virtual void SetProviderTrigger(IChangeReporterProviderClientProxy clientProxy, Task providerTask)
        {
            string ProviderName = ((ProviderReference)clientProxy).ProviderName;
            // The provider's ProviderOrder from the configurator's MetaProviders is mapped to an
            // eSessionProvider value to decide whether it is real-time.
            int order_order = ((ChangeReporterConfigurator)clientProxy.ChangeReporterConfigurator).MetaProviders[ProviderName].ProviderOrder;
            eSessionProvider session_pr = Shared_Methods.GetProviderEnumByOrder(order_order);
            // A trigger is added only when the task has none, so an existing schedule is kept on
            // later saves.
            if (real_time_triggers.Contains(session_pr) && providerTask.Triggers.Count == 0)
            {
                DateTime date = DateTime.Now;
                int interval_repetition = 10; // minutes
                // The task repeats every 10 minutes for 1430 minutes. A trigger created at 14:37
                // fires at 14:37, 14:47 and so on until 14:27 the next day, when the daily start
                // time comes round again.
                int duration_work = 1440 - interval_repetition; // 1 day
                DailyTrigger new_trigger = new DailyTrigger((short)date.Hour, (short)date.Minute);
                new_trigger.DurationMinutes = duration_work;
                new_trigger.IntervalMinutes = interval_repetition;
                providerTask.Triggers.Clear();
                providerTask.Triggers.Add(new_trigger);
            }
        }
        /// <summary>
        /// Returns an empty string when reading AccountName raises a COMException.
        /// </summary>
        private string ProviderTaskAccountName(Task providerTask)
        {
            string accountName = string.Empty;
            try
            {
                accountName = providerTask.AccountName;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            return accountName;
        }
        /// <summary>
        /// Runs ScheduleTaskWorkTimeController.Check on the task before each save. Errors are
        /// traced, so callers cannot tell whether the save happened.
        /// </summary>
        protected void SaveTask(Task providerTask)
        {
            try
            {
                using (new MutexLocker(ProviderMutexNameController.ProviderMutexName(providerTask.Name)))
                {
                    ScheduleTaskWorkTimeController.Check(providerTask);
                    providerTask.Save();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Unable to save the schedule task provider(method SaveTask). Error: {0}", ex.ToString());
            }
        }
        /// <summary>
        /// Opens the named task or, if none exists, creates a new one. Returns null if either call
        /// throws.
        /// </summary>
        protected Task ProviderTask(string strTaskName)
        {
            Task providerTask = null;
            try
            {
                using (new MutexLocker(ProviderMutexNameController.ProviderMutexName(strTaskName)))
                {

                    // A new ScheduledTasks object is created on every call.
                    ScheduledTasks tasks = new ScheduledTasks();
                    providerTask = tasks.OpenTask(strTaskName);
                    if (providerTask == null)
                        providerTask = tasks.CreateTask(strTaskName);
                    return providerTask;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("unable to get the task provider. Name of the task: {0}. Error: {1}", strTaskName, ex.ToString());
            }
            return providerTask;
        }
    }
}
