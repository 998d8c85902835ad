/*
 * Migrates the reporter's scheduled tasks during setup. ProcessTasks lists the scheduler tasks
 * whose names contain either reporter name, then prunes that list in place: it drops tasks that
 * cannot be opened, tasks that carry a backup marker, and tasks with no managed-object name. The
 * pruned list then goes down one of two paths. The federated path loads the change reporter
 * configuration, renames and reconfigures each task per provider, creates companion maintenance
 * tasks and saves the configuration once at the end. The XML path re-saves each task under a
 * single name, moves repository data if needed and writes the task-info XML. SetFlags must be
 * called before ProcessTasks, because every step reads the silence, editor and report-table flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using sessioninterfaces;
using EllaVanLib;
using EllaVanLib.TaskScheduler;
using SCMLib;
using SCMLib.TaskInfo;
using SCMLib.TaskInfo.Version2;

using EllaVan.ChangeReporterConfigurator;
using ResourcesEx = SCMLib.ResourcesEx;
using EllaVan.ChangeReporterProviderInterfaces;

public sealed class ReporterTaskSetup
{
    /// <summary>
    /// A task counts as scheduled whenever its status, cast to int, differs from this value. Each
    /// path uses this test before and after saving a task.
    /// </summary>
    private const int SCHED_S_TASK_DISABLED = 0x41302;

    /// <summary>
    /// When true, no dialogs are shown: a duplicate task is not chosen by the user, repository
    /// moves are answered Yes automatically, and credentials are not prompted for.
    /// </summary>
    private bool _isSilence = false;
    /// <summary>
    /// When true, StoreSynchronizationConfiguration returns before writing anything.
    /// </summary>
    private bool _isNotConfigEditor = false;
    /// <summary>
    /// Together with a task name containing SCCR_NAME, this gates creation of the empty
    /// ReportSummaryInfo table in ProcessConfigurationChanges.
    /// </summary>
    private bool _isEmtCtrlOk = false;
    /// <summary>
    /// Owner window for message boxes. It is also handed to the credential, database and
    /// repository-move helpers.
    /// </summary>
    private Settings _mainForm;
    /// <summary>
    /// Chooses between the configuration path (Federated) and the XML path. It also tells
    /// GetTaskNameAndManObjName whether to resolve names the federated way.
    /// </summary>
    private EditionType _eTaskType;
    /// <summary>
    /// Edition that decides whether repository data is moved: only Default on the XML path, and
    /// only Federated on the configuration path.
    /// </summary>
    private EditionType _eEdition;
    /// <summary>
    /// Shared scheduler handle used for listing, pruning and the XML path. FillProviderReference
    /// and several helpers open their own ScheduledTasks instead.
    /// </summary>
    private ScheduledTasks _scheduledTasks;
    /// <summary>
    /// Created on first use. Holds the databases where the ReportSummaryInfo table was created
    /// successfully in this run, so later providers that share a database skip creating it. A
    /// failed attempt is not recorded, so the next provider on that database tries again.
    /// </summary>
    private List<string> _listReportDB;
    /// <summary>
    /// Never reassigned here. Fixes the provider used for install paths, path resets and the
    /// move-data prompt.
    /// </summary>
    private eSessionProvider _eSessionProvider = eSessionProvider.ScExchProvider;
    /// <summary>
    /// Single task name the XML path saves under. It also serves as the caption and as the old-name
    /// argument for the credential and move dialogs.
    /// </summary>
    private string m_strOldTaskName = SCMLib.ResourcesEx.WSCR_SHORT_TASK_NAME;
    /// <summary>
    /// Format string whose {0} takes an encoded provider name. The configuration path uses it to
    /// build per-provider task names and companion maintenance task names.
    /// </summary>
    private string m_strNewTaskName_base = SCMLib.ResourcesEx.WSCR_FULL_TASK_NAME;

    /// <summary>
    /// Only stores its arguments and creates the shared scheduler handle. Flags keep their false
    /// defaults until SetFlags is called.
    /// </summary>
    public ReporterTaskSetup(Settings mainForm, EditionType eEdition, EditionType eTaskType)
    {
        _mainForm = mainForm;
        _eTaskType = eTaskType;
        _eEdition = eEdition;

        _scheduledTasks = new ScheduledTasks();
    }

    /// <summary>
    /// Executable file name. It is joined to the working directory to form ApplicationName whenever
    /// a task's paths are reset.
    /// </summary>
    private static string m_strExecutablePath = "CRReposMaintain.exe";

    public void SetFlags(bool bIsSilence, bool bIsNotConfigEditor, bool bIsEmtCtrlOk)
    {
        this._isSilence = bIsSilence;
        this._isNotConfigEditor = bIsNotConfigEditor;
        this._isEmtCtrlOk = bIsEmtCtrlOk;
    }

    /// <summary>
    /// Order matters here. Both pruning calls remove entries from task_names, so the chosen path
    /// only sees tasks that still exist, carry no backup marker and have a managed-object name.
    /// </summary>
    public void ProcessTasks()
    {
        List<string> task_names = GetTaskNames(_eTaskType);
        DeleteOldTasks(task_names, _eTaskType);
        DeleteTasksWithoutManagedObject(task_names);
        // The federated branch returns early, so exactly one of the two processing paths runs.
        if (_eTaskType == EditionType.Federated)
        {
            Trace.TraceInformation("catch: CSetupActionsSCCR class -> InitSetupActions() : The cfg file will be updated.");
            ProcessConfigurationChanges(task_names);
            return;
        }

        Trace.TraceInformation("catch: CSetupActionsSCCR class -> InitSetupActions() : The xml file will be updated.");
        ProcessXmlFile(task_names);
    }

    private void ProcessXmlFile(List<string> task_names)
    {
        // Receives the stop state from UpdateTaskCredentials. Nothing below reads it.
        bool stopedTask = false;
        string strOldTaskSessionPath = string.Empty;
        string strOldTaskSessionName = string.Empty;
        string manObjName = string.Empty;
        // With several tasks left, a non-silent run asks which managed object to keep.
        // RecreateCachedTasks then disables or deletes the others and removes their suffixed names
        // from task_names, which shortens the loop below. A silent run only logs and processes
        // every task.
        if (task_names.Count > 1)
        {
            if (this._isSilence)
            {
                Trace.TraceInformation("Silence work;");
            }
            else
            {
                manObjName = SelectOldManinfObjName(m_strOldTaskName, m_strNewTaskName_base, task_names);
                RecreateCachedTasks(task_names, manObjName);
            }
        }
        foreach (string taskName in task_names)
        {
            Trace.TraceInformation(" -> Opening the Task {0}", taskName);
            // Listed names may carry a resolved suffix. It is stripped so the task is opened under
            // its base name, the same way as everywhere else a listed name is opened.
            Task task = this._scheduledTasks.OpenTask(taskName.Replace(StringResolver.ResolveString(-1863222470), string.Empty));
            if (task == null)
            {
                Trace.TraceInformation(" Failed to open the Task {0}", taskName);
                continue;
            }

            // Initial scheduled state. It is reset below when the task is rewritten, so the stored
            // task info reflects the outcome of the rewrite.
            bool bTaskScheduled = ((int)task.Status != SCHED_S_TASK_DISABLED);
            Trace.TraceInformation("Task is running - {0} ", new object[] { bTaskScheduled });

            // The working directory is captured before CheckAndFixMissedAppConfigParameter may
            // reset it. The old task-info XML is therefore still looked for under the previous
            // installation folder.
            string strOldTaskInstallationPath = task.WorkingDirectory;

            sessioninterfaces.Shared_Methods.GetProviderIntallPath(eSessionProvider.ScExchProvider);
            // Fills both names from the task's parameters. The first value becomes the XML file
            // name and the second becomes the data directory name after encoding.
            this.GetTaskNameAndManObjName(ref strOldTaskSessionPath, ref strOldTaskSessionName, task, this._eTaskType == EditionType.Federated);
            Tracer.TraceFormatInfo("PROCESS XML FILE: For the task old session select path = [{0}] and old session name = [{1}], task.Parameters = [{2}]", new object[]
            {
                strOldTaskSessionPath,
                strOldTaskSessionName,
                task.Parameters
            });

            string strFileName = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(strOldTaskSessionPath);
            string strFileDir = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(strOldTaskSessionName);
            bool isNeedToChangeAccountInfo = false;
            // Forces the expected parameter string, a single daily trigger and correct paths. A
            // true result means the task was changed and has to be saved again even if its name is
            // already right.
            isNeedToChangeAccountInfo = this.CheckAndFixMissedAppConfigParameter(task);

            // The task is rewritten when it has a different name or was changed. bTaskScheduled
            // drops to false first, so a declined credential dialog or a failed save is recorded
            // as unscheduled.
            if (task.Name.Equals(m_strOldTaskName, StringComparison.OrdinalIgnoreCase) == false || isNeedToChangeAccountInfo)
            {
                bTaskScheduled = false;
                // The entry under the task's current name is passed to the delete helper before
                // the object is saved again under m_strOldTaskName.
                SetupActionMethods.DeleteExistedNewTask(taskName.Replace(StringResolver.ResolveString(-1863222470), string.Empty), this._scheduledTasks);
                Trace.TraceInformation(" --> Rename the Cached Task : " + taskName);
                if (TaskCredentials.UpdateTaskCredentials(task, this._mainForm, this._isSilence, out stopedTask, strOldTaskSessionPath, m_strOldTaskName) == DialogResult.OK)
                {
                    // Any entry already holding the target name is passed to the delete helper, so
                    // the Save below does not collide with it.
                    SetupActionMethods.DeleteExistedNewTask(m_strOldTaskName, this._scheduledTasks);
                    Trace.TraceInformation(" --> Create the Configured Task : {0}", m_strOldTaskName);
                    try
                    {
                        // Work-time checking happens before Save so its adjustments are written.
                        // Its failures are only logged.
                        this.CheckScheduleTaskWorkTime(task);
                        task.Save(m_strOldTaskName);
                        bTaskScheduled = ((int)task.Status != SCHED_S_TASK_DISABLED);
                        Trace.TraceInformation(" ---> The Configured Task saved as : " + m_strOldTaskName);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(" Error : Save task " + task.Name + ", CAUSE: " + e.ToString());
                    }
                }
            }

            // Old task info is searched for in the old working directory, then its config
            // subfolder, then the two extra folders added by FillPossibleOldDirs. The first
            // loadable XML wins.
            string[] possible_dirs = new[] { strOldTaskInstallationPath, Funcs.Combine(strOldTaskInstallationPath, ResourcesEx.STR_CONFIG_DIR) };
            var old_task_info = GetOldTaskInfo(FillPossibleOldDirs(possible_dirs), strFileName);
            if (old_task_info == null)
            {
                // When no old file is found, an empty CTaskInfo is used so that the move, store
                // and upgrade steps below always have an object.
                old_task_info = new CTaskInfo();
            }

            // The default repository path is the intended location unless the data move below is
            // declined.
            string task_configuration_repository_path = CTaskInfo.GetDefaultRepositoryPath(EditionType.Default);
            string task_man_obj_data_dir = SCSnapFunctions.GetManagedObjectDataDir(task_configuration_repository_path, strFileDir, EditionType.Default);

            if (this._eEdition == EditionType.Default)
            {
                try
                {
                    // MoveRepositoryData returns true for equal paths or a confirmed move, which
                    // keeps the default path. On a declined move it returns false, and the old
                    // save path stays the recorded repository. If the move throws, the failure is
                    // logged and the default path is kept.
                    if (!MoveRepositoryData(old_task_info.strLocalSavePath, task_man_obj_data_dir))
                    {
                        task_configuration_repository_path = old_task_info.strLocalSavePath;
                    }
                }
                catch (Exception e)
                {
                    Tracer.TraceFormatInfo("Failed to MoveRepositoryData from [{0}] to [{1}]: {2}", new object[] { old_task_info.strLocalSavePath, task_man_obj_data_dir, e });
                }
            }

            // Writes the task info with the final scheduled state, the encoded data-directory name
            // as profile name and the chosen repository path.
            StoreTaskInfo(old_task_info, bTaskScheduled, strFileDir, task_configuration_repository_path);

            SCMLib.ServerSessions.ServerSessionHelper.Upgrade30Repositary(old_task_info, SCMLib.Globals.Edition);
            ReleaseTask(task);
        }
    }

    /// <summary>
    /// The configuration is loaded once and shared by every task. Changes made in
    /// FillProviderReference and AddChangeReporterProviderSCRC reach disk only through the single
    /// Save at the end.
    /// </summary>
    private void ProcessConfigurationChanges(List<string> task_names)
    {
        sessioninterfaces.Shared_Methods.GetProviderIntallPath(eSessionProvider.ScExchProvider);
        ChangeReporterConfigurator config_src = LoadConfigurationFromFile();
        // The schedule-account check and the daily task creation run only when at least one task
        // survived pruning.
        if (task_names.Count > 0)
        {
            AddChangeReporterProviderSCRC(config_src);
        }

        foreach (string task_name in task_names)
        {
            Trace.TraceInformation(" -> Opening the Task {0}", task_name);

            // Returns the provider name that was finally chosen. It is empty when the task could
            // not be opened, and the lookup below then finds no matching managed object by that
            // name.
            string provider_name = FillProviderReference(task_name, config_src);
            // The report table is prepared only when report control is enabled and the task name
            // contains SCCR_NAME, compared case-insensitively.
            bool fill_task_man_obj_with_ReportInformation = _isEmtCtrlOk && task_name.IndexOf(ResourcesEx.SCCR_NAME, StringComparison.OrdinalIgnoreCase) >= 0;
            if (fill_task_man_obj_with_ReportInformation)
            {
                ProviderReference provider_reference = FindSccrProviderInManagedObjects(provider_name, config_src);
                if (provider_reference == null)
                {
                    Tracer.TraceFormatInfo("SCCR provider reference is not found for ProviderName = [{0}] in config!", provider_name);
                }
                else if (string.IsNullOrEmpty(provider_reference.SQLReportingSettings.DataBase))
                {
                    Tracer.TraceFormatInfo("SQL reporting settings don't contain a database for ProviderName = [{0}] in config!", provider_name);
                }
                else
                {
                    // Reached only when the managed object has the WSCR provider reference and
                    // that reference names a database.
                    CreateEmptyReportSummaryInfoDataTable(provider_reference);
                }
            }
        }

        Trace.TraceInformation(" --> Saving the Configuration ");
        // One save after all tasks keeps the credential write-back and the per-task updates
        // together in a single write.
        config_src.Save();
    }

    private ChangeReporterConfigurator LoadConfigurationFromFile()
    {
        ChangeReporterConfigurator config_src = new ChangeReporterConfigurator();
        Trace.TraceInformation(" --> Loading the Configuration ");
        config_src.Load();
        return config_src;
    }


    /// <summary>
    /// Creates the table at most once per database per run, using _listReportDB. A failure is
    /// logged rather than thrown, so the remaining tasks are still processed.
    /// </summary>
    private void CreateEmptyReportSummaryInfoDataTable(ProviderReference provider_reference)
    {
        if (_listReportDB == null)
        {
            _listReportDB = new List<string>();
        }
        Tracer.TraceFormatInfo("Create empty ReportSummaryInfo table for ManagedObject name= [{0}]", new object[] { provider_reference.ManagedObjectName });
        if (!_listReportDB.Contains(provider_reference.SQLReportingSettings.DataBase))
        {
            DatabaseLoader sqlDB = new DatabaseLoader(_mainForm);
            try
            {
                sqlDB.AddNewReportSummaryInfoTable(provider_reference);
                _listReportDB.Add(provider_reference.SQLReportingSettings.DataBase);
                Tracer.TraceFormatInfo("Empty ReportSummaryInfo table is created in DB = [{0}]", new object[] { provider_reference.SQLReportingSettings.DataBase });
            }
            catch (Exception e)
            {
                Tracer.TraceFormatInfo("Failed to create table ReportSummaryInfo in DB= [{0}]: {1}", new object[]
                {
                    provider_reference.SQLReportingSettings.DataBase,
                    e
                });
            }
        }
    }


    /// <summary>
    /// Flattens the configuration's folder tree, takes the first managed object whose display name
    /// equals provider_name case-insensitively, and returns that object's reference whose
    /// ProviderName equals WSCR_PROVIDER_INST_PATH. It returns null when config is null, no object
    /// matches, or the match has no such reference.
    /// </summary>
    private ProviderReference FindSccrProviderInManagedObjects(string provider_name, ChangeReporterConfigurator config)
    {
        ProviderReference provider_reference = null;
        if (config != null)
        {
            List<ManagedObject> mon = new List<ManagedObject>();
            CollectAllMonFromFolder(config.Configuration.ConfigurationRoot, mon);
            if (mon.Count > 0 && mon.Exists((ManagedObject mo) => string.Equals(provider_name, mo.DisplayName, StringComparison.OrdinalIgnoreCase)))
            {
                ManagedObject mon_obj = mon.Find((ManagedObject mo) => string.Equals(provider_name, mo.DisplayName, StringComparison.OrdinalIgnoreCase));
                provider_reference = mon_obj.ProviderReferences.Find((ProviderReference pr) => string.Equals(pr.ProviderName, ResourcesEx.WSCR_PROVIDER_INST_PATH, StringComparison.OrdinalIgnoreCase));
            }
        }
        return provider_reference;
    }

    /// <summary>
    /// Handles one task on the configuration path. It settles the provider name, renames the task
    /// to the per-provider name under a checked account, creates the maintenance companion, loads
    /// and moves old data, copies settings into the task info, stores it, synchronizes it and
    /// updates SQL settings. It returns the chosen provider name, or an empty string when the task
    /// cannot be opened.
    /// </summary>
    private string FillProviderReference(string task_name, ChangeReporterConfigurator config)
    {
        string man_obj_display_name = string.Empty;
        string provider_name = string.Empty;
        string man_obj_name = task_name.Replace(StringResolver.ResolveString(-1863222470), string.Empty);
        ScheduledTasks scheduled_tasks = new ScheduledTasks();
        Task task = scheduled_tasks.OpenTask(man_obj_name);
        if (task == null)
        {
            Trace.TraceInformation(" Failed to open the Task {0}", man_obj_name);
            return string.Empty;
        }

        bool bTaskScheduled = ((int)task.Status != SCHED_S_TASK_DISABLED);
        Trace.TraceInformation("Task is running - {0} ", new object[] { bTaskScheduled });

        // The old working directory is captured before UpdateTaskParameters may reset it, because
        // old task info is still searched for there.
        string strOldTaskInstallationPath = task.WorkingDirectory;

        this.GetTaskNameAndManObjName(ref man_obj_display_name, ref provider_name, task, this._eTaskType == EditionType.Federated);
        Trace.TraceInformation(string.Format("PROCESS XML FILE: For the task old session select path = [{0}] and old session name = [{1}], task.Parameters = [{2}]", man_obj_display_name, provider_name, task.Parameters));
        string encoded_display_name = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(man_obj_display_name);

        List<ManagedObject> mon_objs = new List<ManagedObject>();
        CollectAllMonFromFolder(config.Configuration.ConfigurationRoot, mon_objs);
        int count = 0;
        // Settles a provider name unique to this provider. Starting from "X", the loop stops at
        // the first name that no managed object uses, or that an object already tied to the WSCR
        // provider uses; otherwise it tries "X0", "X1" and so on. Example: if "X" belongs to an
        // object without that reference and "X0" is unused, the result is "X0".
        string candidate_name = provider_name;
        while (mon_objs.Count > 0 && mon_objs.Exists(mo => string.Equals(candidate_name, mo.DisplayName, StringComparison.OrdinalIgnoreCase)))
        {
            ManagedObject mon_obj = mon_objs.Find(mo => string.Equals(candidate_name, mo.DisplayName, StringComparison.OrdinalIgnoreCase));
            if (mon_obj.ProviderReferences.Exists(pr => string.Equals(pr.ProviderName, ResourcesEx.WSCR_PROVIDER_INST_PATH, StringComparison.OrdinalIgnoreCase)))
            {
                Trace.TraceInformation(StringResolver.ResolveString(-1863223082), candidate_name);
                break;
            }
            Trace.TraceInformation(StringResolver.ResolveString(-1863223286), candidate_name);
            candidate_name = provider_name + count.ToString();
            count++;
        }
        provider_name = candidate_name;

        string encoded_provider_name = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(provider_name);
        // Sets the parameter string and a real-time trigger and resets the paths if needed. A true
        // result forces the save below even when the name already matches.
        bool isNeedToChangeAccountInfo = UpdateTaskParameters(task, provider_name);
        string full_task_name = string.Format(m_strNewTaskName_base, encoded_provider_name);
        EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo account_info = null;
        // The task is rewritten under the per-provider name when its name differs or its settings
        // changed. bTaskScheduled becomes false first, so the stored state is true only after a
        // successful save.
        if (!string.Equals(full_task_name, man_obj_name, StringComparison.OrdinalIgnoreCase) || isNeedToChangeAccountInfo)
        {
            bTaskScheduled = false;
            SetupActionMethods.DeleteExistedNewTask(man_obj_name, scheduled_tasks);
            Trace.TraceInformation(StringResolver.ResolveString(-1863223213) + task_name);
            // Looks up the account from the matching managed object or from the schedule settings.
            // The user may be prompted for it. If the result is null, no save under full_task_name
            // happens here.
            account_info = SelectSchedulerTaskAccount(config, provider_name, task);
            if (account_info != null)
            {
                SetupActionMethods.DeleteExistedNewTask(full_task_name, scheduled_tasks);
                try
                {
                    task.SetAccountInformation(account_info.account, account_info.password);
                    this.CheckScheduleTaskWorkTime(task);
                    task.Save(full_task_name);
                    bTaskScheduled = ((int)task.Status != SCHED_S_TASK_DISABLED);
                    Trace.TraceInformation(" ---> The Configured Task saved as : " + full_task_name);
                }
                catch (Exception e)
                {
                    Trace.TraceError(StringResolver.ResolveString(-1863223179), task.Name, e.ToString());
                }
            }
        }

        try
        {
            // Builds or refreshes the companion maintenance task. A failure is logged so that the
            // data and task-info steps still run.
            UpdateConfInTasks(full_task_name, _eTaskType, account_info, config);
        }
        catch (Exception e)
        {
            Trace.TraceError(StringResolver.ResolveString(-1863221316), full_task_name, e.ToString());
        }

        string[] possible_dirs = new[] { strOldTaskInstallationPath, Funcs.Combine(strOldTaskInstallationPath, ResourcesEx.STR_CONFIG_DIR) };
        // Old task info is looked up by the encoded original display name, not by the possibly
        // renamed provider name.
        CTaskInfo old_task_info = GetOldTaskInfo(FillPossibleOldDirs(possible_dirs), encoded_display_name);
        if (old_task_info == null)
        {
            old_task_info = new CTaskInfo();
        }

        // Derives the old data location from the task's base name and the loaded info. It is empty
        // when the name matches neither known pattern.
        string old_session_path = GetSessionNameFromFilePathAndTaskInfo(old_task_info, man_obj_name);
        string task_configuration_repository_path = sessioninterfaces.Shared_Methods.GetConfigurationRepository(true);
        string task_man_obj_data_dir = SCMLib.SCSnapFunctions.GetManagedObjectDataDir(task_configuration_repository_path, encoded_provider_name, _eTaskType);
        Trace.TraceInformation("---> Configuration repository path " + task_configuration_repository_path);

        // Data is moved only in the federated edition, from the old session location to the
        // provider's data directory. The return value is ignored here, so the new repository path
        // is recorded either way.
        if (this._eEdition == EditionType.Federated)
        {
            this.MoveRepositoryData(old_session_path, task_man_obj_data_dir);
        }

        IDictionary<string, IChangeReporterProviderInterfaces> change_reporter_providers = config.Configuration.Configurator.ChangeReporterProviders;
        // Unless exactly one change reporter provider is configured, the archiving and SMTP
        // settings are copied from the configuration into the task info. A failed copy is logged
        // and processing continues.
        if (change_reporter_providers.Count != 1)
        {
            Trace.TraceInformation("-------- Converting empty old_task_info");
            try
            {
                ConvertCrcReposMaintenanceToProvider(config, old_task_info);
                Tracer.TraceFormatInfo("Configuration is converted from XML successfully", new object[0]);
            }
            catch (Exception)
            {
                Tracer.TraceFormatInfo(StringResolver.ResolveString(-1863221396), new object[0]);
            }
        }

        StoreTaskInfo(old_task_info, bTaskScheduled, encoded_provider_name, task_configuration_repository_path);
        // Runs only when the configuration editor flag is false, using the account chosen above,
        // which may be null.
        StoreSynchronizationConfiguration(_isNotConfigEditor, old_task_info, account_info, config);

        SCMLib.ServerSessions.ServerSessionHelper.Upgrade30Repositary(old_task_info, _eTaskType);

        ReleaseTask(task);

        // Runs after the task is released. It passes both the plain and the encoded provider name
        // to the SQL settings update.
        SetupActionMethods.UpdateSQLSettings(_eSessionProvider, provider_name, encoded_provider_name);
        return provider_name;
    }

    /// <summary>
    /// Closing is skipped for null, and any close failure is logged rather than thrown, so cleanup
    /// never interrupts the surrounding loop.
    /// </summary>
    private void ReleaseTask(Task task)
    {
        if (task != null)
        {
            try
            {
                task.Close();
            }
            catch (Exception e)
            {
                Tracer.TraceFormatInfo(StringResolver.ResolveString(-1863221574), new object[] { e });
            }
        }
    }

    /// <summary>
    /// Wraps ScheduleTaskWorkTimeController.Check so that a failure there is logged and never stops
    /// the save that follows it.
    /// </summary>
    private void CheckScheduleTaskWorkTime(Task task)
    {
        try
        {
            ScheduleTaskWorkTimeController.Check(task);
        }
        catch (Exception e)
        {
            Trace.TraceError("Error during checking start time: {0}", e.ToString());
        }
    }

    /// <summary>
    /// Pre-order walk: each folder's managed objects are added before those of its subfolders. A
    /// null folder or a null list adds nothing.
    /// </summary>
    private void CollectAllMonFromFolder(Folder folder, List<ManagedObject> monitoredObjects)
    {
        if (monitoredObjects != null && folder != null)
        {
            monitoredObjects.AddRange(folder.ManagedObjects);

            foreach (Folder fold in folder.Folders)
            {
                this.CollectAllMonFromFolder(fold, monitoredObjects);
            }
        }
    }

    #region CheckAndFixMissedAppConfigParameter
    /// <summary>
    /// Brings a task on the XML path to a fixed shape: the exact executable parameter string,
    /// exactly one DailyTrigger with DaysInterval 1, and working directory and application paths
    /// under the provider install path. It returns true if any part changed. An exception is
    /// logged, and the flag as set before the failure is returned.
    /// </summary>
    private bool CheckAndFixMissedAppConfigParameter(Task task)
    {
        bool isChanged = false;
        string strMON_OBJ_PARAM = "ExchCRCmplMngmt.exe";
        try
        {
            if (task.Parameters.Equals(strMON_OBJ_PARAM, StringComparison.OrdinalIgnoreCase) == false)
            {
                task.Parameters = strMON_OBJ_PARAM;
                isChanged = true;
                Trace.TraceInformation("CheckAndFixMissedAppConfigParameter: taskname = [{0}], task.Parameters set = [{1}]", task.Name, strMON_OBJ_PARAM);
            }

            if (task.Triggers == null)
            {
                task.Triggers.Add(new DailyTrigger(3, 0, 1));
                isChanged = true;
                Trace.TraceInformation(StringResolver.ResolveString(-1863221933), task.Name);
            }
            else if (task.Triggers.Count != 1 ||
                (task.Triggers[0] is DailyTrigger) == false ||
                ((DailyTrigger)task.Triggers[0]).DaysInterval != 1)
            {
                task.Triggers.Clear();
                task.Triggers.Add(new DailyTrigger(3, 0, 1));
                isChanged = true;
                Trace.TraceInformation(" --> NO TRIGGERS for this task were found: [{0}], created by default.", task.Name);
            }

            // Paths are reset when the working directory is empty or the helper reports that the
            // install path must change. The ApplicationName is then rebuilt from the new working
            // directory.
            if (task.WorkingDirectory == string.Empty || SetupActionMethods.IsNecessaryInstallPathReset(task, this._eSessionProvider))
            {
                task.WorkingDirectory = SetupActionMethods.NormalizePath(sessioninterfaces.Shared_Methods.GetProviderIntallPath(this._eSessionProvider));

                task.ApplicationName = SetupActionMethods.NormalizePath(System.IO.Path.Combine(task.WorkingDirectory, m_strExecutablePath));

                isChanged = true;
                Trace.TraceInformation("Task paths set to: {0}, {1}", task.ApplicationName, task.WorkingDirectory);
            }
        }
        catch (Exception e)
        {
            Trace.TraceError("CheckAndFixMissedAppConfigParameter: taskname = [{0}], error = [{1}]", task.Name, e.ToString());
        }
        return isChanged;
    }
    #endregion

    /// <summary>
    /// Reads the managed-object name from each listed task, sorts the names and shows a selection
    /// dialog titled with the first argument. It returns the selected name. When the dialog is
    /// cancelled, it shows a message and returns null. Tasks that fail to open are logged and left
    /// out.
    /// </summary>
    private string SelectOldManinfObjName(string sAccountSid, string sAccountName, List<string> elements)
    {
        Trace.TraceInformation("=====> Checking old tasks <=====");
        ScheduledTasks st = new ScheduledTasks();
        List<string> task_names_ar = new List<string>();
        foreach (string element in elements)
        {
            try
            {
                Task task1 = st.OpenTask(element.Replace(StringResolver.ResolveString(-1863222470), string.Empty));
                // A task that opens as null yields an empty name here and still appears in the
                // dialog.
                task_names_ar.Add(GetManagedObjectName(task1));
                ReleaseTask(task1);
            }
            catch (Exception e)
            {
                Trace.TraceError("{0} : -------------> Fail. Cause: {1}", element, e.ToString());
            }

        }

        string selected_display_name = null;

        using (ManagedObjectSelection dlg = new ManagedObjectSelection())
        {
            dlg.Text = sAccountSid;
            task_names_ar.Sort();
            dlg.ManagedObjects = new List<object>(task_names_ar.ToArray());
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                selected_display_name = dlg.SelectedManagedObject.ToString();
                Trace.TraceInformation("Selected manobj - {0}", selected_display_name);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(
                    string.Format(ResourcesEx.STR_SEVERAL_MONAMES, sAccountSid),
                    ResourcesEx.STR_CONSOLE_MANAGER,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
        return selected_display_name;
    }

    /// <summary>
    /// Finds the task that holds the chosen managed object. Every other listed task then gets
    /// credentials and is saved disabled, or is deleted if credentials are refused. It loops over a
    /// copy because it removes suffixed names from elements, and the caller's loop then skips those
    /// tasks. Errors are shown in a message box.
    /// </summary>
    private void RecreateCachedTasks(List<string> elements, string manObjName)
    {
        Task oldTask = null;
        if (manObjName != null)
        {
            // Null when nothing was chosen. In that case no element is skipped and every listed
            // task goes through the credential step.
            oldTask = GetExistedTaskByManObjName(manObjName.Trim());
        }
        string[] cloned_elements = elements.ToArray();
        foreach (string element in cloned_elements)
        {
            // it possible that we have 'WebStorageCRTask' and 'WebStorageCRTask -0'
            // and in this case we have to save 'WebStorageCRTask' not 'WebStorageCRTask -0', so skip '-0' in this case
            if (oldTask != null && oldTask.Name + StringResolver.ResolveString(-1863222470) == element)
            {
                continue;
            }
            try
            {
                ScheduledTasks st = new ScheduledTasks();
                Task task = st.OpenTask(element);
                if (task != null)
                {
                    bool stopedTask = false;
                    if (TaskCredentials.UpdateTaskCredentials(task, this._mainForm, this._isSilence, out stopedTask, GetManagedObjectName(task), m_strOldTaskName) == DialogResult.OK)
                    {
                        // Saved disabled so that only the selected task stays active. Its settings
                        // are kept instead of deleted.
                        task.Flags |= TaskFlags.TASK_FLAG_DISABLED;
                        this.CheckScheduleTaskWorkTime(task);
                        task.Save();
                        ReleaseTask(task);
                        Trace.TraceInformation("The old task is overwritten - {0}", task.Name);
                    }
                    else
                    {
                        st.DeleteTask(task.Name);
                        Trace.TraceInformation("The old task is deleted - {0}", task.Name);
                    }

                    // The suffixed twin of a handled task is taken out of the caller's list so the
                    // XML loop does not process it again.
                    if (elements.Contains(task.Name + StringResolver.ResolveString(-1863222470)))
                    {
                        elements.Remove(task.Name + StringResolver.ResolveString(-1863222470));
                    }
                }
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message, ResourcesEx.WSCR_SHORT_TASK_NAME, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
    }

    /// <summary>
    /// Hands the task info, account and configuration to the synchronization class. It does nothing
    /// when the editor flag is set or the task info is null.
    /// </summary>
    private void StoreSynchronizationConfiguration(bool bIsNotConfigEditor, CTaskInfo task_info, EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo account_info, ChangeReporterConfigurator config)
    {
        if (bIsNotConfigEditor || task_info == null)
        {
            return;
        }
        Trace.TraceInformation(StringResolver.ResolveString(-1863224388), task_info.profileName);
        EllaVan.NMCSynchronizationClass.NCM_Synchronization synchronization = new EllaVan.NMCSynchronizationClass.NCM_Synchronization();
        synchronization.ProcessStoringConfiguration(task_info, account_info, config);
    }

    /// <summary>
    /// Makes sure a companion maintenance task exists next to the main task. Its name is the
    /// per-provider name plus a resolved suffix, and its parameters are a resolved prefix plus the
    /// encoded managed-object name. The opened main task is modified and saved under the companion
    /// name. When the companion already has those parameters and the same application, nothing is
    /// saved.
    /// </summary>
    private void UpdateConfInTasks(string task_full_name, SCMLib.EditionType eEdition, EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo account_info, ChangeReporterConfigurator config)
    {
        ScheduledTasks scheduled_tasks = new ScheduledTasks();
        var task = scheduled_tasks.OpenTask(task_full_name);
        if (task == null) return;

        string task_name = string.Empty;
        string man_obj_name = string.Empty;
        GetTaskNameAndManObjName(ref task_name, ref man_obj_name, task, eEdition == EditionType.Federated);
        string man_obj_name_encoded = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(man_obj_name);
        string full_task_name = String.Format(m_strNewTaskName_base, man_obj_name_encoded) + StringResolver.ResolveString(-1863224376);
        string parameters_key = StringResolver.ResolveString(-1863224331) + man_obj_name_encoded;

        Task report_maintains_task = scheduled_tasks.OpenTask(full_task_name, false);
        if (report_maintains_task != null &&
            string.Equals(report_maintains_task.Parameters, parameters_key, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(task.ApplicationName, report_maintains_task.ApplicationName, StringComparison.OrdinalIgnoreCase))
        {
            ReleaseTask(task);
            ReleaseTask(report_maintains_task);
            return;
        }

        // Parameters are set before SetRealTimeTrigger, which reads them to decide whether the
        // real-time trigger applies.
        task.Parameters = parameters_key;
        // Without an account from the caller, the account is resolved here, which may prompt. If
        // it is still null, the companion task is not saved, although the creation message is
        // still logged.
        if (account_info == null)
        {
            account_info = SelectSchedulerTaskAccount(config, man_obj_name, task);
        }
        if (account_info != null)
        {
            SetRealTimeTrigger(task);
            SetupActionMethods.DeleteExistedNewTask(full_task_name, scheduled_tasks);
            task.SetAccountInformation(account_info.account, account_info.password);
            this.CheckScheduleTaskWorkTime(task);
            task.Save(full_task_name);
        }
        ReleaseTask(task);
        Trace.TraceInformation(string.Format(" --- The new report maintenance task is created = [{0}]", full_task_name));
    }

    /// <summary>
    /// Sets the parameter string to a resolved prefix plus the encoded managed-object name, applies
    /// the real-time trigger rule and resets paths when needed. It returns true if any of these
    /// changed. Failures are logged and the flag gathered so far is returned.
    /// </summary>
    private bool UpdateTaskParameters(Task task, string man_obj_name)
    {
        bool isChanged = false;
        try
        {
            string man_obj_name_encoded = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(man_obj_name);
            string parameters = StringResolver.ResolveString(-1863224533) + man_obj_name_encoded;
            if (string.IsNullOrEmpty(task.Parameters) || !task.Parameters.Equals(parameters, StringComparison.OrdinalIgnoreCase))
            {
                task.Parameters = parameters;
                isChanged = true;
                Trace.TraceInformation(StringResolver.ResolveString(-1863224481), task.Name, parameters);
            }

            // Runs after the parameters are set, so the trigger decision sees the new parameter
            // string.
            isChanged |= SetRealTimeTrigger(task);

            if (task.WorkingDirectory == string.Empty || SetupActionMethods.IsNecessaryInstallPathReset(task, this._eSessionProvider))
            {
                task.WorkingDirectory = SetupActionMethods.NormalizePath(sessioninterfaces.Shared_Methods.GetProviderIntallPath(this._eSessionProvider));

                task.ApplicationName = SetupActionMethods.NormalizePath(System.IO.Path.Combine(task.WorkingDirectory, m_strExecutablePath));

                isChanged = true;
                Trace.TraceInformation("Task paths set to: {0}, {1}", task.ApplicationName, task.WorkingDirectory);
            }
        }
        catch (Exception e)
        {
            Trace.TraceError("CheckAndFixMissedAppConfigParameter: taskname = [{0}], error = [{1}]", task.Name, e.ToString());
        }
        return isChanged;
    }

    /// <summary>
    /// Only tasks whose parameters contain the resolved marker get the trigger from
    /// GetRealTimeTrigger(60). They are left untouched when they already have exactly one trigger
    /// with the same duration and interval. Returns true only when the triggers were replaced. For
    /// other tasks it merely logs when they have no triggers, and always returns false.
    /// </summary>
    private bool SetRealTimeTrigger(Task task)
    {
        DailyTrigger real_time_trigger = AD_Utils.GetRealTimeTrigger(60);
        bool isChanged = false;
        if (task.Parameters.Contains(StringResolver.ResolveString(-1863224461)))
        {
            if (task.Triggers != null &&
                task.Triggers.Count == 1 &&
                task.Triggers[0].DurationMinutes == real_time_trigger.DurationMinutes &&
                task.Triggers[0].IntervalMinutes == real_time_trigger.IntervalMinutes)
            {
                Trace.TraceInformation(StringResolver.ResolveString(-1863224952), task.Name);
                return isChanged;
            }
            try
            {
                task.Triggers.Clear();
                task.Triggers.Add(real_time_trigger);
                isChanged = true;
                Trace.TraceInformation(StringResolver.ResolveString(-1863224875), task.Name);
            }
            catch (Exception e)
            {
                Trace.TraceError(StringResolver.ResolveString(-1863224857), task.Name, e.ToString());
            }
            return isChanged;
        }
        if (task.Triggers != null && task.Triggers.Count == 0)
        {
            Trace.TraceInformation(StringResolver.ResolveString(-1863225043), task.Name);
        }
        return isChanged;
    }

    /// <summary>
    /// Fills the task info with the repository path and profile name (each only when non-empty) and
    /// with the scheduled flag, then saves it under the managed-object name. Any failure is logged
    /// and not thrown.
    /// </summary>
    private void StoreTaskInfo(CTaskInfo old_task_info, bool bTaskScheduled, string task_man_obj_name, string task_configuration_repository_path)
    {
        try
        {
            if (old_task_info == null)
            {
                old_task_info = new CTaskInfo();
            }
            if (!string.IsNullOrEmpty(task_configuration_repository_path))
            {
                old_task_info.strLocalSavePath = task_configuration_repository_path;
                Tracer.TraceFormatInfo("Configuration path in TaskInfo object is set to path = [{0}]", new object[] { task_configuration_repository_path });
            }
            if (!string.IsNullOrEmpty(task_man_obj_name))
            {
                old_task_info.profileName = task_man_obj_name;
            }
            Tracer.TraceFormatInfo("XML Config before check missed parameters: bUseAgents = [{0}]", new object[] { old_task_info.bUseAgents });
            old_task_info.bTaskScheduled = bTaskScheduled;
            Tracer.TraceFormatInfo("bTaskScheduled set to {0}", new object[] { old_task_info.bTaskScheduled });
            Tracer.TraceFormatInfo("Config for first scheduled task is written to {0}", new object[] { task_man_obj_name });
            // The profile name passed here may be empty. In that case the profileName set earlier
            // on the object is left as it was.
            TaskInfoLoader.SaveFromManagedObject(old_task_info, task_man_obj_name);
        }
        catch (Exception e)
        {
            Tracer.TraceFormatInfo("Configuration processing failed during saving please refer next error message : [{0}]", new object[] { e });
        }
    }

    /// <summary>
    /// Copies the long-term archiving period and its enabled flag into the task info. SMTP fields
    /// are copied only when the configured server name and sender address are both non-empty.
    /// Sender and server are compared after trimming; the other fields are compared as they are.
    /// Each changed field is logged, and the user name and password changes are logged without
    /// their values.
    /// </summary>
    private void ConvertCrcReposMaintenanceToProvider(ChangeReporterConfigurator config, CTaskInfo task_info)
    {
        RepositorySettings repository_settings = config.Configuration.Settings.RepositorySettings;
        if (task_info.iMonthsToSave != repository_settings.LongTermArchivingPeriod)
        {
            task_info.iMonthsToSave = repository_settings.LongTermArchivingPeriod;
            Trace.TraceInformation(StringResolver.ResolveString(-1863224171), task_info.iMonthsToSave);
        }
        if (task_info.bSaveHistory != repository_settings.LongTermArchivingPeriodEnabled)
        {
            task_info.bSaveHistory = repository_settings.LongTermArchivingPeriodEnabled;
            Trace.TraceInformation(StringResolver.ResolveString(-1863224120), task_info.bSaveHistory);
        }

        SMTPSettings smtp_settings = config.Configuration.Settings.SMTPSettings;
        if (string.IsNullOrEmpty(smtp_settings.ServerName) || string.IsNullOrEmpty(smtp_settings.FromAddress))
        {
            return;
        }
        if (task_info.SmtpUserFrom.Trim() != smtp_settings.FromAddress.Trim())
        {
            task_info.SmtpUserFrom = smtp_settings.FromAddress;
            Trace.TraceInformation(StringResolver.ResolveString(-1863224318), task_info.SmtpUserFrom);
        }
        if (task_info.SmtpServer.Trim() != smtp_settings.ServerName.Trim())
        {
            task_info.SmtpServer = smtp_settings.ServerName;
            Trace.TraceInformation(StringResolver.ResolveString(-1863224237), task_info.SmtpServer);
        }
        if (task_info.SmtpPort != smtp_settings.Port)
        {
            task_info.SmtpPort = smtp_settings.Port;
            Trace.TraceInformation(StringResolver.ResolveString(-1863224221), task_info.SmtpPort);
        }
        if (task_info.SmtpUseSSL != smtp_settings.UseSSL)
        {
            task_info.SmtpUseSSL = smtp_settings.UseSSL;
            Trace.TraceInformation(StringResolver.ResolveString(-1863226447), task_info.SmtpUseSSL);
        }
        if (task_info.UseSSLImplicit != smtp_settings.UseSSLImpliced)
        {
            task_info.UseSSLImplicit = smtp_settings.UseSSLImpliced;
            Trace.TraceInformation(StringResolver.ResolveString(-1863226431), task_info.UseSSLImplicit);
        }
        if (task_info.SmtpUserName != smtp_settings.UserName)
        {
            task_info.SmtpUserName = smtp_settings.UserName;
            Trace.TraceInformation(StringResolver.ResolveString(-1863226603));
        }
        if (task_info.SmtpPass != smtp_settings.Internal_FIPS_User_Password)
        {
            task_info.SmtpPass = smtp_settings.Internal_FIPS_User_Password;
            Trace.TraceInformation(StringResolver.ResolveString(-1863226591));
        }
        if (task_info.SmtpAuth != smtp_settings.UseSmtpAuthChecked)
        {
            task_info.SmtpAuth = smtp_settings.UseSmtpAuthChecked;
            Trace.TraceInformation(StringResolver.ResolveString(-1863226503), task_info.SmtpAuth);
        }
    }

    /// <summary>
    /// Appends ".xml" to the managed-object name and tries each directory in order. The first
    /// existing file that loads to a non-null task info is returned. A file that loads as null
    /// falls through to the next directory, and null is returned if none works.
    /// </summary>
    private SCMLib.TaskInfo.Version2.CTaskInfo GetOldTaskInfo(IEnumerable<string> possible_dirs, string man_obj_name)
    {
        string file;
        man_obj_name += ".xml";
        foreach (string directory in possible_dirs)
        {
            file = Path.Combine(directory, man_obj_name);
            if (File.Exists(file))
            {
                Tracer.TraceFormatInfo("Trying to load old SCSk session file {0}.", new object[] { directory });
                CTaskInfo task_info = TaskInfoLoader.LoadFromFile(file);
                if (task_info != null)
                {
                    return task_info;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps the caller's directories first, then adds a folder under the common application data
    /// path and the federated XML path. GetOldTaskInfo therefore prefers the task's own folders.
    /// </summary>
    private List<string> FillPossibleOldDirs(string[] possible_dirs)
    {
        List<string> dirs = new List<string>();
        dirs.AddRange(possible_dirs);
        dirs.Add(SCMLib.Funcs.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                StringResolver.ResolveString(-1863223921)));
        dirs.Add(SCMLib.Funcs.GetXmlPath(EditionType.Federated));
        return dirs;
    }

    /// <summary>
    /// Iterates over a copy because matching entries are removed from task_names. Tasks that open
    /// as null are dropped. Tasks whose parameters or names carry the resolved backup markers are
    /// also dropped and, in Default type or when the name lacks the per-provider base, deleted from
    /// the scheduler. An exception is logged and leaves that name in the list.
    /// </summary>
    private void DeleteOldTasks(List<string> task_names, SCMLib.EditionType eType)
    {
        var to_delete = task_names.ToArray();
        foreach (var task_name in to_delete)
        {
            try
            {
                Task task = _scheduledTasks.OpenTask(task_name);
                if (task == null)
                {
                    if (task_names.Contains(task_name))
                    {
                        task_names.Remove(task_name);
                    }
                    continue;
                }

                if (task.Parameters.Contains(StringResolver.ResolveString(-1863224461)) ||
                    task_name.Contains(StringResolver.ResolveString(-1863224477)))
                {
                    if (task_names.Contains(task_name))
                    {
                        task_names.Remove(task_name);
                    }
                    // The per-provider base is compared with its resolved placeholder fragment
                    // removed. Federated tasks already following the per-provider naming stay in
                    // the scheduler but are still removed from the list.
                    if (eType == SCMLib.EditionType.Default || !task_name.Contains(m_strNewTaskName_base.Replace(StringResolver.ResolveString(-1863224691), string.Empty)))
                    {
                        task.Delete();
                        Trace.TraceInformation("Task {0} deleted, because back up with same parameters exists", task_name);
                    }
                }
                ReleaseTask(task);
            }
            catch (Exception ex)
            {
                Trace.TraceError("ProcessSusededToBackUpEntries: task={0}: {1}", task_name, ex.ToString());
            }
        }
    }

    /// <summary>
    /// Drops tasks that cannot be opened. It then deletes and drops tasks whose parameters yield no
    /// managed-object name. Marker-carrying tasks are skipped here, in case DeleteOldTasks failed
    /// to handle them.
    /// </summary>
    private void DeleteTasksWithoutManagedObject(List<string> task_names)
    {
        var to_check = task_names.ToArray();
        foreach (var task_name in to_check)
        {
            try
            {
                Task task = _scheduledTasks.OpenTask(task_name);
                if (task == null)
                {
                    if (task_names.Contains(task_name))
                    {
                        task_names.Remove(task_name);
                    }
                    continue;
                }

                if (task.Parameters.Contains(StringResolver.ResolveString(-1863224461)) ||
                    task_name.Contains(StringResolver.ResolveString(-1863224477)))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(GetManagedObjectName(task)))
                {
                    if (task_names.Contains(task_name))
                    {
                        task_names.Remove(task_name);
                    }
                    task.Delete();
                    Trace.TraceInformation(StringResolver.ResolveString(-1863224806), task_name);
                }
                ReleaseTask(task);
            }
            catch (Exception ex)
            {
                Trace.TraceError(StringResolver.ResolveString(-1863224763), task_name, ex.ToString());
            }
        }
    }

    /// <summary>
    /// Lists the tasks again and returns the first one, still open, whose managed-object name
    /// matches case-insensitively. A task that fails to open or read is logged and skipped. Returns
    /// null when none matches.
    /// </summary>
    private Task GetExistedTaskByManObjName(string sManagedObjectName)
    {
        ScheduledTasks my_tasks = new ScheduledTasks();
        List<string> task_names = GetTaskNames(_eTaskType);
        foreach (string element in task_names)
        {
            try
            {
                Task exTask = my_tasks.OpenTask(element);
                string exManObjName = GetManagedObjectName(exTask);

                if (exManObjName.Equals(sManagedObjectName, StringComparison.OrdinalIgnoreCase))
                {
                    return exTask;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(StringResolver.ResolveString(-1863225020), element, e.ToString());
            }
        }

        return null;
    }

    /// <summary>
    /// Takes the account stored on the matching managed object. If that object uses the default
    /// account, the account is replaced with the schedule settings. If the result fails the
    /// credential check, a non-silent run prompts, seeded from the schedule settings account, while
    /// a silent run returns that account unchecked. Any exception yields null.
    /// </summary>
    private EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo SelectSchedulerTaskAccount(ChangeReporterConfigurator config, string displayName, Task task)
    {
        try
        {
            Trace.TraceInformation("SelectSchedulerTaskAccount(): displayName={0}", displayName);
            EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo ret_val = FindScheduleTaskAccountInConfiguration(displayName, config);
            if (ret_val != null && ret_val.useDefaultAccount)
            {
                CoerceCredentials(ret_val, config);
            }

            EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo config_account = LoadScheduleTaskAccFromConfiguration(config);

            if (!CheckAccountCredentials(ret_val))
            {
                Trace.TraceInformation(StringResolver.ResolveString(-1863221520), displayName);
                if (this._isSilence == false)
                {
                    return ChangeScheduleTaskCredentials(config_account, task, displayName);
                }
                return config_account;
            }
            return ret_val;
        }
        catch (Exception ex)
        {
            Trace.TraceInformation("GetSchTaskAccount() exception: {0}", ex.ToString());
        }
        return null;
    }

    /// <summary>
    /// Returns null only when config is null. Otherwise it returns the schedule account name with
    /// its password decoded.
    /// </summary>
    private EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo LoadScheduleTaskAccFromConfiguration(ChangeReporterConfigurator config)
    {
        EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo account = null;

        if (config != null)
        {
            account = new EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo();
            account.account = config.Configuration.Settings.ScheduleSettings.AccountName;
            account.password = EllaVanLib.AD_Utils.DecodeString(config.Configuration.Settings.ScheduleSettings.AccountPassword);
        }

        return account;
    }

    /// <summary>
    /// Returns the account name, password and default-account flag of the first managed object
    /// whose display name matches case-insensitively, or null when none matches. The password is
    /// used as it is stored on the managed object.
    /// </summary>
    private EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo FindScheduleTaskAccountInConfiguration(string displayName, ChangeReporterConfigurator config)
    {
        Trace.TraceInformation("FindScheduleTaskAccountInConfiguration", displayName);
        EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo account = null;

        List<ManagedObject> mon = new List<ManagedObject>();
        CollectAllMonFromFolder(config.Configuration.ConfigurationRoot, mon);
        if (mon.Exists(mo => string.Equals(displayName, mo.DisplayName, StringComparison.OrdinalIgnoreCase)))
        {
            Trace.TraceInformation("Report managed object found in configuration...", displayName);
            ManagedObject mon_obj = mon.Find(mo => string.Equals(displayName, mo.DisplayName, StringComparison.OrdinalIgnoreCase));

            account = new EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo();
            account.account = mon_obj.AccountName;
            account.password = mon_obj.AccountPassword;
            account.useDefaultAccount = mon_obj.UseDefaultAccount;
            Trace.TraceInformation("User Default NCM Account: [{0}]",
                account.useDefaultAccount);
        }

        return account;
    }

    /// <summary>
    /// Overwrites the account and password with the schedule settings only when either one differs.
    /// A null info is ignored.
    /// </summary>
    private void CoerceCredentials(EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo info, ChangeReporterConfigurator config)
    {
        if (info != null)
        {
            var user = config.Configuration.Settings.ScheduleSettings.AccountName;
            var pass = EllaVanLib.AD_Utils.DecodeString(config.Configuration.Settings.ScheduleSettings.AccountPassword);

            if (info.account != user || info.password != pass)
            {
                Trace.TraceInformation("Config to credentials coerce succeeded!");
                info.account = user;
                info.password = pass;
            }
        }
    }

    /// <summary>
    /// Wraps a name and password into an AccountInfo so the main check below can be reused.
    /// </summary>
    private bool CheckAccountCredentials(string user, string pass)
    {
        EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo info =
            new EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo();
        info.account = user;
        info.password = pass;

        return CheckAccountCredentials(info);
    }

    private bool CheckAccountCredentials(EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo info)
    {
        if (info == null)
        {
            return false;
        }

        bool ok = false;
        string err = string.Empty;

        char[] charSeparators = new char[] { '\\' };
        string[] fields = info.account.Split(charSeparators);
        if (fields.Length > 2)
        {
            Trace.TraceInformation("user can't contain more than one backslash");
            return false;
        }

        if (fields.Length == 2)
        {
            ok = Win32SDK.CheckSchedTaskAccount(fields[0], fields[1], info.password, ref err);
        }
        else
        {
            ok = Win32SDK.CheckSchedTaskAccount(string.Empty, fields[0], info.password, ref err);
        }

        if (ok == false)
        {
            Trace.TraceInformation("user credentials check failed, err: [{0}]", err);
        }

        return ok;
    }

    /// <summary>
    /// Seeds the shared known account from the configuration if none is known yet, allows it to be
    /// offered, and prompts. On OK it returns the entered account together with whether cached
    /// credentials are used. On any other result it returns null.
    /// </summary>
    private EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo ChangeScheduleTaskCredentials(
        EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo confInfo,
        Task task, string displayName)
    {
        EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo info = null;

        if (string.IsNullOrEmpty(TaskCredentials.SharedAccountState.KnownAccount) && !string.IsNullOrEmpty(confInfo.account))
        {
            TaskCredentials.SharedAccountState.KnownAccount = confInfo.account;
            TaskCredentials.SharedAccountState.KnownPassword = confInfo.password;
        }

        string account_name = string.Empty;
        string account_password = string.Empty;
        bool UseDefaultNCMAccount = false;
        TaskCredentials.SharedAccountState.OfferKnownAccount = true;
        if (TaskCredentials.PromptCredentials(out account_name, out account_password, _mainForm, task,
            _isSilence, out UseDefaultNCMAccount, displayName,
            m_strOldTaskName) == DialogResult.OK)
        {
            info = new EllaVan.NMCSynchronizationClass.NCM_Synchronization.AccountInfo();

            info.account = account_name;
            info.password = account_password;
            info.useDefaultAccount = TaskCredentials.UsesCachedCredentials();

            Trace.TraceInformation("Creation of report maintenance task: OK, for displayName=[{0}]",
                displayName);
        }
        return info;
    }

    /// <summary>
    /// Checks the schedule account stored in the configuration. When the account works and no
    /// console manager task exists, the daily task is created with it. When the account fails, the
    /// user is asked for credentials, and on OK they are written back encoded into the
    /// configuration, which the caller saves later. A working account with an existing task leaves
    /// everything unchanged.
    /// </summary>
    private void AddChangeReporterProviderSCRC(ChangeReporterConfigurator config)
    {
        string user = string.Empty;
        string pass = string.Empty;

        if (config != null)
        {
            user = config.Configuration.Settings.ScheduleSettings.AccountName;
            pass = EllaVanLib.AD_Utils.DecodeString(config.Configuration.Settings.ScheduleSettings.AccountPassword);
        }

        bool accessible = CheckAccountCredentials(user, pass);

        Task console_manager_task = null;
        try
        {
            // Failing to open the console manager task is treated the same as the task not
            // existing.
            console_manager_task = _scheduledTasks.OpenTask(ResourcesEx.STR_CONSOLE_MANAGER);
        }
        catch
        {
            //Console Manager DOESN'T exist 
        }

        if (accessible == true && console_manager_task == null)
        {
            // use them
            TaskCredentials.CreateDailyTask(user, pass);
            return;
        }

        if (accessible == false)
        {
            SCMLib.Tracer.TraceFormatInfo(" {0} IS NOT accessible ", ResourcesEx.STR_CONSOLE_MANAGER);

            try
            {
                DialogResult dlgres = TaskCredentials.EnsureTaskCredentials(_mainForm, _isSilence, m_strOldTaskName);
                if (dlgres == DialogResult.OK)
                {
                    if (config != null)
                    {
                        // save gui to config
                        config.Configuration.Settings.ScheduleSettings.AccountName = TaskCredentials.SharedAccountState.LastAccount;
                        config.Configuration.Settings.ScheduleSettings.AccountPassword = EllaVanLib.AD_Utils.EncodeString(TaskCredentials.SharedAccountState.LastPassword);
                        SCMLib.Tracer.TraceFormatInfo(" Gui has been upgreaded and will be saved in configuration!", new object[0]);
                    }
                }
                else
                {
                    SCMLib.Tracer.TraceFormatInfo(" SetScheduledTaskCredentials didn'tprovided its info ", new object[0]); // don't save gui
                }
            }
            catch (System.Exception exception)
            {
                SCMLib.Tracer.TraceFormatInfo(" AddChangeReporterProviderSCRC: {0}", exception);
            }
        }
    }

    /// <summary>
    /// Keeps every scheduler task whose name contains WSCR_PROVIDER_INST_PATH or SCCR_NAME,
    /// ignoring case. A name containing both appears only once.
    /// </summary>
    private List<string> GetTaskNames(EditionType eType)
    {
        List<string> tasks = new List<string>();
        foreach (string task in _scheduledTasks.GetTaskNames())
        {

            if (task.IndexOf(ResourcesEx.WSCR_PROVIDER_INST_PATH, StringComparison.OrdinalIgnoreCase) >= 0 ||
                task.IndexOf(ResourcesEx.SCCR_NAME, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                tasks.Add(task);
            }
        }

        Trace.TraceInformation(" Found {0} task(s)", tasks.Count);
        return tasks;
    }

    /// <summary>
    /// Returns true without asking when the paths are equal. Otherwise it asks (a silent run counts
    /// as Yes), moves the data and returns true. It returns false when the user declines, and
    /// callers then keep the old location.
    /// </summary>
    private bool MoveRepositoryData(string old_dir, string new_dir)
    {
        if (SetupActionMethods.ArePathesEqual(old_dir, new_dir) == true) return true;

        SCMLib.Tracer.TraceFormatInfo(" About to ask if want to move data from OLD REPOSITORY PATH", new object[0]);

        DialogResult ret_val;

        if (_isSilence)
        {
            ret_val = DialogResult.Yes;
        }
        else
        {
            string m_strMoveCachedData = SetupActionMethods.GetNewReposMovingFilesPhrase(_eSessionProvider);
            ret_val = MessageBox.Show(_mainForm, m_strMoveCachedData,
                        m_strOldTaskName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        if (ret_val == DialogResult.Yes)
        {
            SetupActionMethods.MoveRepository(new_dir, old_dir, _mainForm, this._eSessionProvider);
            return true;
        }


        return false;
    }

    /// <summary>
    /// Chooses the old data location from the task name: the saved path for names containing
    /// SCCR_SHORT_TASK_NAME, or the federated managed-object data directory for the console manager
    /// name patterns. The checks run in that order. An empty name or a name matching no pattern
    /// gives an empty string.
    /// </summary>
    private string GetSessionNameFromFilePathAndTaskInfo(CTaskInfo taskInfo, string filePath)
    {
        string sessionName = filePath;
        if (string.IsNullOrEmpty(sessionName)) { return string.Empty; }

        if (filePath.Contains(ResourcesEx.SCCR_SHORT_TASK_NAME))
        {
            return taskInfo.strLocalSavePath;
        }
        else if (filePath.Contains(ResourcesEx.STR_CONSOLE_MANAGER + StringResolver.ResolveString(-1863223576) + ResourcesEx.SCCR_NAME) || filePath.Contains(ResourcesEx.STR_CONSOLE_MANAGER + StringResolver.ResolveString(-1863223576) + ResourcesEx.WSCR_PROVIDER_INST_PATH))
        {
            return SCMLib.SCSnapFunctions.GetManagedObjectDataDir(taskInfo.strLocalSavePath, taskInfo.profileName, EditionType.Federated);
        }

        return string.Empty;
    }

    /// <summary>
    /// taskName always becomes the managed-object name from the parameters, or a resolved edition
    /// default when that is empty. manObjName falls back to taskName unless a default applies. A
    /// name equal to the shared default maps, in federated mode, to the federated default, but only
    /// when the task name lacks the per-provider base. Any other non-empty name maps to the shared
    /// default in non-federated mode.
    /// </summary>
    private void GetTaskNameAndManObjName(ref string taskName, ref string manObjName, Task task, bool isFederated)
    {
        taskName = GetManagedObjectName(task);
        manObjName = string.Empty;

        if (string.IsNullOrEmpty(taskName))
        {
            if (isFederated)
            {
                taskName = sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(StringResolver.ResolveString(-1863223582));
            }
            else
            {
                taskName = sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(StringResolver.ResolveString(-1863223808));
            }
        }
        else if (string.Equals(taskName, StringResolver.ResolveString(-1863223808), StringComparison.OrdinalIgnoreCase))
        {
            if (isFederated)
            {
                if (!task.Name.Contains(m_strNewTaskName_base.Replace(StringResolver.ResolveString(-1863224691), string.Empty)))
                {
                    manObjName = sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(StringResolver.ResolveString(-1863223582));
                }
            }
            else
            {
                manObjName = taskName;
            }
        }
        else if (!isFederated)
        {
            manObjName = sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(StringResolver.ResolveString(-1863223808));
        }

        if (string.IsNullOrEmpty(manObjName))
        {
            manObjName = taskName;
        }
    }

    /// <summary>
    /// Runs a resolved pattern on the parameters, takes group 1 and decodes it. When the match
    /// fails, the group's value is empty, so such a task gets an empty name.
    /// DeleteTasksWithoutManagedObject deletes tasks for that reason. A null task also gives an
    /// empty string.
    /// </summary>
    private string GetManagedObjectName(Task task)
    {
        if (task == null) return string.Empty;

        var man_obj = Regex.Match(task.Parameters, StringResolver.ResolveString(-1863223746));
        int len_man_obj = man_obj.Groups.Count;

        return sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal((len_man_obj > 0) ? man_obj.Groups[1].Value : string.Empty);
    }
}
