/*
 * Keeps the console's stored configuration in step with the settings of a long-term scheduled
 * task, and removes the managed objects it added. ProcessStoringConfiguration and
 * ProcessStoringConfiguration2 read the task's info through GetTaskInfo and load the configurator
 * into m_NCR_Config. They copy schedule-account, repository and SMTP values into it and create the
 * domain's managed object if ExistsADManagedObject finds none. UpdateMO then writes per-provider
 * settings before saving. DeleteManagedObject and Remove load the same configurator, strip the
 * three supported provider references and drop managed objects left with none. GetProviderTypeEnum
 * and UpdateMO read m_NCR_Config, so one of these loading methods must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaVan.ChangeReporterConfigurator;
using System.Collections;
using EllaVanLib.TaskScheduler;
using EllaVan.ADChangeReporterProvider;
using EllaVanLib;
using EllaVan.GPChangeReporterProvider;
using EllaVan.ExchangeChangeReporterProvider;
using ADCRLib.ConfigFileEngine;
using System.Runtime.InteropServices;
using ADCRLib;
using System.Diagnostics;
using ADCRLib.RealTime.RealTimeAlerts;
using System.Text.RegularExpressions;



namespace EllaVan.NMCSynchronizationClass
{
	/// <summary>
	/// Implements both console setup interfaces; the account and password come in through the
	/// write-only properties at the end of the class and are applied when the configuration is
	/// processed.
	/// </summary>
	public class NCM_Synchronization : sessioninterfaces.IConsoleConfigurationSetup, sessioninterfaces.IConsoleConfigurationSetup2
	{
		/// <summary>
		/// Configurator loaded afresh by each public processing or removal method;
		/// GetProviderTypeEnum and UpdateMO read it, so it must be loaded before they are called.
		/// </summary>
		private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator m_NCR_Config;
		/// <summary>
		/// The three provider kinds this class manages; references of any other kind on a managed
		/// object are skipped or left in place.
		/// </summary>
		private List<sessioninterfaces.eSessionProvider> m_supported_platform_providers;
		/// <summary>
		/// Type GUID that a managed object must carry to count as an AD object here; every search,
		/// update and removal compares it against the parsed TypeGUID of each object.
		/// </summary>
		private Guid m_AD_ManagedObjectConfigTypeGuid;
		/// <summary>
		/// Not read or written by any code in this class.
		/// </summary>
		private string m_AD_DefaultForest;
		/// <summary>
		/// Set through Account_Name; when non-empty it drives the schedule-account update, and
		/// together with Accpass it overrides each matched managed object's account.
		/// </summary>
		public string AccountName;
		/// <summary>
		/// Set through Account_Password; encoded before it goes into the schedule settings but
		/// assigned as given to managed objects in UpdateMO.
		/// </summary>
		public string Accpass;
		/// <summary>
		/// Name that ProviderGPSearchingPredicate compares against; each Add*ConfigProviderOption
		/// method sets it just before its Find call, because a static predicate method cannot take
		/// the name as an argument.
		/// </summary>
		private static string g_ProviderName = string.Empty;

		public NCM_Synchronization()
		{
			// Exactly these three kinds are supported, so the type branches in UpdateMO always
			// match one of them.
			m_supported_platform_providers = new List<sessioninterfaces.eSessionProvider> { sessioninterfaces.eSessionProvider.Active_Directory, sessioninterfaces.eSessionProvider.Group_Policies, sessioninterfaces.eSessionProvider.Exchange };
		}

		/// <summary>
		/// Maps a provider display name to the session enum by casting the provider's ProviderOrder
		/// from the loaded MetaProviders; an unknown name yields NoNe, which every caller treats as
		/// unsupported.
		/// </summary>
		public sessioninterfaces.eSessionProvider GetProviderTypeEnum(string prov_display_name)
		{
			if (m_NCR_Config.MetaProviders.Keys.Contains(prov_display_name))
			{
				int prov_enum_int = m_NCR_Config.MetaProviders[prov_display_name].ProviderOrder;
				sessioninterfaces.eSessionProvider prov_enum = (sessioninterfaces.eSessionProvider)prov_enum_int;
				return prov_enum;
			}
			return sessioninterfaces.eSessionProvider.NoNe;
		}
		public void ProcessStoringConfiguration()
		{
			Task AD_Task = null;
			string account_name = null;
			ADCRLib.SheduleTaskNames shedTaskNames = new ADCRLib.SheduleTaskNames();
			string taskName = string.Empty;
			List<string> existingTaskNames = new List<string>();
			// Resolves the long-term task's real name into taskName and lists all matching
			// existing tasks.
			sessioninterfaces.Shared_Methods.GetShedTaskRealName(false, shedTaskNames, string.Empty, ref taskName, out existingTaskNames, true);

			// More than one matching long-term task is treated as ambiguous: an error is traced
			// and nothing in the configuration is changed or saved.
			if (existingTaskNames.Count > 1)
			{
				System.Diagnostics.Trace.TraceError(ADCRLib.ConfigFileEngine.Constants.strError_MultipleLongTermTask + shedTaskNames.MiddlePart);
				return;
			}

			// The job name is set before GetTaskInfo, which reads the command-line parameters from
			// the same CScheduledTaskMaster.
			CScheduledTaskMaster.SetJobName(taskName);

			ADCRLib.CTaskInfo task_info = GetTaskInfo(taskName);

			// Each call reloads the configuration, so values copied below start from what is
			// currently stored rather than from an earlier call.
			m_NCR_Config = new EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator();
			m_NCR_Config.Load();

			// The schedule account is only touched when an account name was supplied through
			// Account_Name.
			if (!string.IsNullOrEmpty(AccountName))
			{
				ScheduledTasks list_tasks = new ScheduledTasks();
				List<string> task_names = new List<string>(list_tasks.GetTaskNames());
				// Fixed path of the report-delivery task under the management console's task
				// folder.
				string task_name = @"\NetWrix Corporation\" + EllaVan.ChangeReporterConfigurator.ConfigurationSettings.EllaVanManagamentConsoleName + @"\Send Freeze Reports";
				if (task_names.Contains(task_name))
				{
					try
					{
						AD_Task = list_tasks.OpenTask(task_name);
						account_name = string.Empty;
						try
						{
							// Reading the account can throw; the failure is swallowed and
							// account_name stays empty, which then counts as no account.
							account_name = AD_Task.AccountName;
						}
						catch
						{
						}
						// The supplied credentials replace the schedule account when either the
						// task has no account or the stored settings have none, and the delivery
						// task is refreshed to use them.
						if (string.IsNullOrEmpty(account_name) || string.IsNullOrEmpty(m_NCR_Config.Configuration.Settings.ScheduleSettings.AccountName))
						{
							m_NCR_Config.Configuration.Settings.ScheduleSettings.AccountName = AccountName;
							m_NCR_Config.Configuration.Settings.ScheduleSettings.AccountPassword = AD_Utils.EncodeString(Accpass);
							m_NCR_Config.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();
							System.Diagnostics.Trace.TraceInformation("Changing account for the Send Frozen Alerts task");
						}
					}
					catch
					{
					}
				}
				else
				{
					// Reached when the task name is not in the listed names; credentials are
					// applied only if a task still opens under that name and reading its
					// AccountName throws.
					try
					{
						Task long_task = null;
						try
						{
							long_task = list_tasks.OpenTask(task_name);
						}
						catch
						{
						}
						if (long_task != null)
						{
							try
							{
								if (!string.IsNullOrEmpty(long_task.AccountName))
								{

								}
							}
							catch
							{
								// A throw while reading the account is taken to mean the task has
								// no account, so the supplied credentials are stored and the
								// delivery task refreshed.
								Trace.TraceInformation("DNU task.  No accounts found");
								m_NCR_Config.Configuration.Settings.ScheduleSettings.AccountName = AccountName;
								m_NCR_Config.Configuration.Settings.ScheduleSettings.AccountPassword = AD_Utils.EncodeString(Accpass);

								m_NCR_Config.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();
								Trace.TraceInformation("Changing account for the Send Frozen Alerts task");
								Trace.TraceInformation("No previous tasks found");
							}
						}
					}
					catch
					{
					}
				}
			}
			// Repository settings are copied from the task info only where they differ, so
			// unchanged values are not reassigned.
			if (m_NCR_Config.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod != task_info.iMonthsToSave)
				m_NCR_Config.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod = task_info.iMonthsToSave;

			if (m_NCR_Config.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled != task_info.bSaveHistory)
				m_NCR_Config.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled = task_info.bSaveHistory;

			if (m_NCR_Config.Configuration.Settings.RepositorySettings.StoreDataPath != task_info.StrCurrentSavePath)
				m_NCR_Config.Configuration.Settings.RepositorySettings.StoreDataPath = task_info.StrCurrentSavePath;

			// String fields are compared after trimming, so values that differ only by surrounding
			// whitespace are left as stored.
			if (m_NCR_Config.Configuration.Settings.SMTPSettings.FromAddress.Trim() != task_info.strSmtpUser.Trim())
				m_NCR_Config.Configuration.Settings.SMTPSettings.FromAddress = task_info.strSmtpUser;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.Port != task_info.nSmtpPort)
				m_NCR_Config.Configuration.Settings.SMTPSettings.Port = task_info.nSmtpPort;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.ServerName.Trim() != task_info.strSmtpServer.Trim())
				m_NCR_Config.Configuration.Settings.SMTPSettings.ServerName = task_info.strSmtpServer;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked != task_info.bUseAuth)
				m_NCR_Config.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked = task_info.bUseAuth;

			// Password and user name are synced only while SMTP authentication is on; with it off,
			// the stored credentials are kept.
			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked && m_NCR_Config.Configuration.Settings.SMTPSettings.FIPSUnencryptedUserPassword.Trim() != task_info.strUserPassword.Trim())
				m_NCR_Config.Configuration.Settings.SMTPSettings.FIPSUnencryptedUserPassword = task_info.strUserPassword;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked && m_NCR_Config.Configuration.Settings.SMTPSettings.UserName.Trim() != task_info.strUserName.Trim())
				m_NCR_Config.Configuration.Settings.SMTPSettings.UserName = task_info.strUserName;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSSL != task_info.bUseSSL)
				m_NCR_Config.Configuration.Settings.SMTPSettings.UseSSL = task_info.bUseSSL;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSSLImpliced != task_info.bUseSSLImplicit)
				m_NCR_Config.Configuration.Settings.SMTPSettings.UseSSLImpliced = task_info.bUseSSLImplicit;




			// A managed object for the task's domain is created only when no AD-typed object with
			// that display name exists anywhere in the folder tree.
			bool forest_exists = ExistsADManagedObject(task_info, m_NCR_Config.Configuration.ConfigurationRoot);
			if (!forest_exists)
			{
				System.Diagnostics.Trace.TraceInformation("Adding managed object for domain " + task_info.strDomainName);
				EllaVan.ChangeReporterConfigurator.ManagedObject aDConfigManOb = new EllaVan.ChangeReporterConfigurator.ManagedObject();
				// The stored Name is the encoded form of the domain name, while searches compare
				// DisplayName with the plain domain name.
				aDConfigManOb.Name = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(task_info.strDomainName);
				AddADCRConfigProviderOption(aDConfigManOb);
				// Format "B" writes the GUID with braces, the same string that new Guid(TypeGUID)
				// parses back in the searches.
				aDConfigManOb.TypeGUID = m_AD_ManagedObjectConfigTypeGuid.ToString("B");
				// The AD reference was added first to the new object, so index 0 is taken as the
				// AD provider whose interfaces give the type descriptor and its TypeName.
				EllaVan.ChangeReporterProviderInterfaces.IManagedObjectTypeDescriptor int_manOb_type_desc = EllaVan.ChangeReporterConfigurator.ManagedObject.ManagedObjectTypeDescriptor(aDConfigManOb, m_NCR_Config.ProviderInterfaces(aDConfigManOb.ProviderReferences[0].ProviderName));
				aDConfigManOb.TypeName = int_manOb_type_desc.TypeName;
				// GP and Exchange references are added after the type name is resolved; each Add
				// method skips a provider already present.
				AddGroupPoliciesConfigProviderOption(aDConfigManOb);
				AddExchangeConfigProviderOption(aDConfigManOb);
				m_NCR_Config.Configuration.ConfigurationRoot.ManagedObjects.Add(aDConfigManOb);
				System.Diagnostics.Trace.TraceInformation("Added managed object for domain ");
			}
			// Runs for both new and existing objects, so a freshly created object gets its
			// per-provider settings filled before the save.
			UpdateMO(task_info, m_NCR_Config.Configuration.ConfigurationRoot);
			m_NCR_Config.Save();
			System.Diagnostics.Trace.TraceInformation("Processing storage configuration complete");
		}

		/// <summary>
		/// Same flow as ProcessStoringConfiguration but for a given task name. It does not check
		/// for duplicate tasks or copy the repository settings, which it only traces, and it
		/// installs default alert rules after saving.
		/// </summary>
		public void ProcessStoringConfiguration2(string LongTaskName)
		{
			Task AD_Task = null;
			string account_name = null;
			// Set before GetTaskInfo, matching the order used in ProcessStoringConfiguration.
			CScheduledTaskMaster.SetJobName(LongTaskName);

			ADCRLib.CTaskInfo task_info = GetTaskInfo(LongTaskName);

			m_NCR_Config = new EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator();
			m_NCR_Config.Load();

			// Only the case where the delivery task already exists is handled here; if it is
			// missing, the schedule account is left unchanged.
			if (!string.IsNullOrEmpty(AccountName))
			{
				ScheduledTasks list_tasks = new ScheduledTasks();
				List<string> task_names = new List<string>(list_tasks.GetTaskNames());
				string task_name = @"\NetWrix Corporation\" + EllaVan.ChangeReporterConfigurator.ConfigurationSettings.EllaVanManagamentConsoleName + @"\Send Freeze Reports";
				if (task_names.Contains(task_name))
				{
					try
					{
						AD_Task = list_tasks.OpenTask(task_name);
						account_name = string.Empty;
						try
						{
							account_name = AD_Task.AccountName;
						}
						catch
						{
						}
						if (string.IsNullOrEmpty(account_name) || string.IsNullOrEmpty(m_NCR_Config.Configuration.Settings.ScheduleSettings.AccountName))
						{
							m_NCR_Config.Configuration.Settings.ScheduleSettings.AccountName = AccountName;
							m_NCR_Config.Configuration.Settings.ScheduleSettings.AccountPassword = AD_Utils.EncodeString(Accpass);
							m_NCR_Config.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();
							System.Diagnostics.Trace.TraceInformation("Changing account for the Send Frozen Alerts task");
						}
					}
					catch
					{
					}
				}
			}


			// Traces the task info at each stage, labelled by the Constants strings, so the log
			// shows the values before storage, before the update, before the save and after all
			// changes.
			TaskInfoXMLManager xmlTaskManager = new TaskInfoXMLManager();
			xmlTaskManager.TraceTaskInfo(task_info, ADCRLib.ConfigFileEngine.Constants.strBeforeStorageSet);

			// Repository values are only written to the trace here, not synced from the task info.
			System.Diagnostics.Trace.TraceInformation("Long-term archiving option is set to {0}", m_NCR_Config.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled.ToString());
			System.Diagnostics.Trace.TraceInformation("Database storage path is set to {0}", m_NCR_Config.Configuration.Settings.RepositorySettings.StoreDataPath.ToString());



			// The same trimmed, change-only SMTP sync as in ProcessStoringConfiguration.
			if (m_NCR_Config.Configuration.Settings.SMTPSettings.FromAddress.Trim() != task_info.strSmtpUser.Trim())
				m_NCR_Config.Configuration.Settings.SMTPSettings.FromAddress = task_info.strSmtpUser;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.Port != task_info.nSmtpPort)
				m_NCR_Config.Configuration.Settings.SMTPSettings.Port = task_info.nSmtpPort;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.ServerName.Trim() != task_info.strSmtpServer.Trim())
				m_NCR_Config.Configuration.Settings.SMTPSettings.ServerName = task_info.strSmtpServer;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked != task_info.bUseAuth)
				m_NCR_Config.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked = task_info.bUseAuth;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked && m_NCR_Config.Configuration.Settings.SMTPSettings.FIPSUnencryptedUserPassword.Trim() != task_info.strUserPassword.Trim())
				m_NCR_Config.Configuration.Settings.SMTPSettings.FIPSUnencryptedUserPassword = task_info.strUserPassword;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked && m_NCR_Config.Configuration.Settings.SMTPSettings.UserName.Trim() != task_info.strUserName.Trim())
				m_NCR_Config.Configuration.Settings.SMTPSettings.UserName = task_info.strUserName;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSSL != task_info.bUseSSL)
				m_NCR_Config.Configuration.Settings.SMTPSettings.UseSSL = task_info.bUseSSL;

			if (m_NCR_Config.Configuration.Settings.SMTPSettings.UseSSLImpliced != task_info.bUseSSLImplicit)
				m_NCR_Config.Configuration.Settings.SMTPSettings.UseSSLImpliced = task_info.bUseSSLImplicit;


			// Creates the domain's managed object if missing, in the same order: AD reference
			// first, then type name, then GP and Exchange.
			bool forest_exists = ExistsADManagedObject(task_info, m_NCR_Config.Configuration.ConfigurationRoot);
			if (!forest_exists)
			{
				System.Diagnostics.Trace.TraceInformation("Adding managed object for domain " + task_info.strDomainName);
				EllaVan.ChangeReporterConfigurator.ManagedObject aDConfigManOb = new EllaVan.ChangeReporterConfigurator.ManagedObject();
				aDConfigManOb.Name = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(task_info.strDomainName);
				AddADCRConfigProviderOption(aDConfigManOb);
				aDConfigManOb.TypeGUID = m_AD_ManagedObjectConfigTypeGuid.ToString("B");
				EllaVan.ChangeReporterProviderInterfaces.IManagedObjectTypeDescriptor int_manOb_type_desc = EllaVan.ChangeReporterConfigurator.ManagedObject.ManagedObjectTypeDescriptor(aDConfigManOb, m_NCR_Config.ProviderInterfaces(aDConfigManOb.ProviderReferences[0].ProviderName));
				aDConfigManOb.TypeName = int_manOb_type_desc.TypeName;
				AddGroupPoliciesConfigProviderOption(aDConfigManOb);
				AddExchangeConfigProviderOption(aDConfigManOb);
				m_NCR_Config.Configuration.ConfigurationRoot.ManagedObjects.Add(aDConfigManOb);
				System.Diagnostics.Trace.TraceInformation("Added managed object for domain ");
			}

			// Traced after any creation so the log separates object creation from the provider
			// update that follows.
			xmlTaskManager.TraceTaskInfo(task_info, ADCRLib.ConfigFileEngine.Constants.strBeforeMOUpdate);

			UpdateMO(task_info, m_NCR_Config.Configuration.ConfigurationRoot);
			xmlTaskManager.TraceTaskInfo(task_info, ADCRLib.ConfigFileEngine.Constants.strBeforeStorageSave);
			m_NCR_Config.Save();

			// Runs after the save; a failure here is traced and does not undo or block the saved
			// configuration.
			try
			{
				string alertsFolder = sessioninterfaces.Shared_Methods.GetDataFolderForManagedObject(sessioninterfaces.eSessionProvider.Active_Directory, sessioninterfaces.EllaVanFolders.Alerts_Repository, task_info.strDomainName, true);

				// Default alert rules go into the domain's AD alerts folder, seeded with the AD
				// admin addresses.
				ADRulesManagerStub.CopyDefaultRules(alertsFolder, task_info.lstAdminAddrs);
			}
			catch (Exception ex)
			{
				Trace.TraceError("Error creating alert folder.  Error: {0}",
					ex.ToString());
			}


			xmlTaskManager.TraceTaskInfo(task_info, ADCRLib.ConfigFileEngine.Constants.strAfterAllChanges);

			System.Diagnostics.Trace.TraceInformation("Processing storage configuration complete");



		}
		/// <summary>
		/// Resolves the managed object name from the task name and asks the upgrade manager for the
		/// task info, passing the scheduler's command-line parameters; a name that does not parse
		/// makes GetManObName throw.
		/// </summary>
		private static ADCRLib.CTaskInfo GetTaskInfo(string strTaskName)
		{
			string task_name = GetManObName(strTaskName);

			ADCRLib.ConfigFileEngine.TaskInfoUpgradeManager int_task_info_manager = new TaskInfoUpgradeManager();
			ADCRLib.CTaskInfo task_info = int_task_info_manager.GetTaskInfo(task_name, CScheduledTaskMaster.GetCmdLineParameters());
			return task_info;
		}

		/// <summary>
		/// Takes capture group 3 of the scheduling task-name pattern as the encoded managed object
		/// name and decodes it to its plain form.
		/// </summary>
		private static string GetManObName(string strTaskName)
		{
			Match task_name_parser = Regex.Match(strTaskName, ADCRLib.ChangeReporterProviderLib.Constants.Scheduling.strTaskNameExp, RegexOptions.IgnoreCase);
			if (task_name_parser.Success)
			{
				return sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(task_name_parser.Groups[3].Value);
			}
			// A task name that does not match the pattern is an error, not an empty result, so
			// callers stop before loading or saving any configuration.
			throw new Exception(string.Format(ADCRLib.ConfigFileEngine.Constants.strError_CanNotDetermineManObNameFromTaskNameFormat, strTaskName));
		}

		/// <summary>
		/// Depth-first search: objects directly in the folder are checked before recursing into
		/// each subfolder, and the first match ends the search.
		/// </summary>
		private bool ExistsADManagedObject(ADCRLib.CTaskInfo task_info,
			ChangeReporterConfigurator.Folder folder)
		{
			bool res = false;
			//first find in subfolder
			for (int i = 0; i < folder.ManagedObjects.Count; i++)
			{
				// new Guid throws on a TypeGUID that is not a valid GUID string, so such an object
				// aborts the search.
				ChangeReporterConfigurator.ManagedObject man_obj = folder.ManagedObjects[i];
				if (new Guid(man_obj.TypeGUID) == m_AD_ManagedObjectConfigTypeGuid &&
					man_obj.DisplayName == task_info.strDomainName)
					return true;
			}
			// res is returned as soon as a subfolder reports a match; if none does, it stays
			// false.
			foreach (ChangeReporterConfigurator.Folder curr_folder in folder.Folders)
			{
				res = ExistsADManagedObject(task_info, curr_folder);
				if (res)
					return true;
			}

			return res;
		}

		/// <summary>
		/// Walks the whole folder tree and, for each AD-typed object whose DisplayName equals the
		/// task's domain, repairs missing provider references, applies the supplied account and
		/// rewrites each supported provider's configuration from the task info.
		/// </summary>
		public void UpdateMO(ADCRLib.CTaskInfo ti, EllaVan.ChangeReporterConfigurator.Folder par_Folder)
		{
			for (int i = 0; i < par_Folder.ManagedObjects.Count; i++)
			{
				EllaVan.ChangeReporterConfigurator.ManagedObject man_obj = par_Folder.ManagedObjects[i];
				if (new Guid(man_obj.TypeGUID) == m_AD_ManagedObjectConfigTypeGuid
					&& man_obj.DisplayName == ti.strDomainName)
				{
					// These flags record whether the object had any supported provider before the
					// repair; enable_GP and enable_Exchange stay false only when it had none.
					bool provider_removed = false;
					bool enable_GP = false;
					bool enable_Exchange = false;
					int repair_count = 0;
					// at the beginning of new settings look if some options are missed or deleted by user
					foreach (ProviderReference provider_for_options in man_obj.ProviderReferences)
					{
						// Unknown or unsupported providers are not counted, so repair_count counts
						// only the supported references already present.
						sessioninterfaces.eSessionProvider current_provider_type = GetProviderTypeEnum(provider_for_options.ProviderName);
						if (current_provider_type == sessioninterfaces.eSessionProvider.NoNe ||
							!m_supported_platform_providers.Contains(current_provider_type))
							continue;
						// Any one supported reference sets all three flags, whichever provider it
						// belongs to.
						provider_removed = true;
						enable_GP = true;
						enable_Exchange = true;
						repair_count++;
					}

					// Defaults are added when none or only some of the three supported references
					// exist; for example, with AD and GP present repair_count is 2, below 3, so
					// the Add methods run and only the missing Exchange reference is added.
					if (!provider_removed || repair_count < m_supported_platform_providers.Count)
					{
						AddADCRConfigProviderOption(man_obj);
						AddGroupPoliciesConfigProviderOption(man_obj);
						AddExchangeConfigProviderOption(man_obj);
						provider_removed = true;
						System.Diagnostics.Trace.TraceInformation("Added default configuration for managed object");
					}
					// Both account name and password must be supplied; otherwise the object's
					// account settings are left as they are.
					if (!string.IsNullOrEmpty(AccountName) && !string.IsNullOrEmpty(Accpass))
					{
						System.Diagnostics.Trace.TraceInformation("Changing account for the NMC");
						man_obj.UseDefaultAccount = false;
						man_obj.AccountName = AccountName;
						man_obj.AccountPassword = Accpass;
					}
					System.Diagnostics.Trace.TraceInformation(string.Format("Default Account Usage is set to {0} and account name is now {1}", man_obj.UseDefaultAccount.ToString(),
						man_obj.AccountName));


					// let's write data to each of management object
					foreach (EllaVan.ChangeReporterConfigurator.ProviderReference provider_for_options in man_obj.ProviderReferences)
					{
						// Second pass over the references, which now include any added by the
						// repair step.
						sessioninterfaces.eSessionProvider current_provider_type = GetProviderTypeEnum(provider_for_options.ProviderName);
						if (current_provider_type == sessioninterfaces.eSessionProvider.NoNe ||
							!m_supported_platform_providers.Contains(current_provider_type))
							continue;

						// Each provider takes its own admin list from the task info: AD, GP or
						// Exchange.
						ArrayList ActiveThisAdmAddrs = null;
						if (current_provider_type == sessioninterfaces.eSessionProvider.Active_Directory)
						{
							ActiveThisAdmAddrs = ti.lstAdminAddrs;
						}
						else
						{
							if (current_provider_type == sessioninterfaces.eSessionProvider.Group_Policies)
							{
								ActiveThisAdmAddrs = ti.lstPolicyAdminAddrs;
							}
							else
							{
								if (current_provider_type == sessioninterfaces.eSessionProvider.Exchange)
								{
									ActiveThisAdmAddrs = ti.lstExchangeAdminAddrs;
								}
							}
						}

						// Walks backwards so RemoveAt does not shift entries still to be checked;
						// blank or whitespace-only entries are dropped from the task info's list
						// itself.
						for (int j = ActiveThisAdmAddrs.Count - 1; j > -1; j--)// delete white spaces strings from admins controls - comma problem
						{
							string tempStr = ActiveThisAdmAddrs[j].ToString();
							if (String.IsNullOrEmpty(tempStr.Trim()))
								ActiveThisAdmAddrs.RemoveAt(j);
						}

						//set rest email addresses
						List<ChangeReporterProviderInterfaces.MailAddress> apn = new List<EllaVan.ChangeReporterProviderInterfaces.MailAddress>();
						// Each remaining address becomes a checked MailAddress; entries are cast
						// to string, so the lists are expected to hold strings.
						foreach (object item in ActiveThisAdmAddrs)
						{
							ChangeReporterProviderInterfaces.MailAddress mail = new EllaVan.ChangeReporterProviderInterfaces.MailAddress();
							mail.Checked = true;
							mail.Mail = (string)item;

							apn.Add(mail);
						}

						string new_config_data = string.Empty;
						if (current_provider_type == sessioninterfaces.eSessionProvider.Active_Directory)
						{
							// provider_removed is true on every path by this point, so the AD
							// provider's mail addresses are never replaced here; only UseAgents
							// and ReportingTime are synced.
							ADCRConfigurator adcrConfigurer = new ADCRConfigurator();
							adcrConfigurer.Load(provider_for_options.ProviderConfiguration);
							ADCRConfiguration adcrConfig = adcrConfigurer.Configuration;
							if (adcrConfig.UseAgents != ti.bUseAgents)
								adcrConfig.UseAgents = ti.bUseAgents;
							if (adcrConfig.ReportingTime != ti.dReportingTime)
							{
								adcrConfig.ReportingTime = ti.dReportingTime;
								System.Diagnostics.Trace.TraceInformation(@"Set ReportingTime to"+ti.dReportingTime);
							}	
							// don't save AD admins
							if (!provider_removed)
								adcrConfig.MailAddresses = apn;

							new_config_data = adcrConfigurer.Save();

						}
						else if (current_provider_type == sessioninterfaces.eSessionProvider.Group_Policies)
						{
							GPCRConfigurator gpcrConfigurer = new GPCRConfigurator();
							gpcrConfigurer.Load(provider_for_options.ProviderConfiguration);
							GPCRConfiguration gpcrConfig = gpcrConfigurer.Configuration;
							if (gpcrConfig.UseAgents != ti.bUseAgents)
								gpcrConfig.UseAgents = ti.bUseAgents;
							// EnableProvider is set from the task info on every pass, while
							// UseAgents is only reassigned when it differs.
							gpcrConfig.EnableProvider = ti.bCollectGP;
							// GP mail addresses are written only when the object had no supported
							// provider before the repair step.
							if (!enable_GP)
								gpcrConfig.MailAddresses = apn;
							new_config_data = gpcrConfigurer.Save();

						}
						else
						{
							EXCRConfigurator excrConfigurer = new EXCRConfigurator();
							excrConfigurer.Load(provider_for_options.ProviderConfiguration);
							EXCRConfiguration excrConfig = excrConfigurer.Configuration;
							if (excrConfig.UseAgents != ti.bUseAgents)
								excrConfig.UseAgents = ti.bUseAgents;
							// Same rule as GP: enabled from the task info, and mail addresses
							// written only for an object that had no supported provider.
							excrConfig.EnableProvider = ti.bCollectExchange;
							if (!enable_Exchange)
								excrConfig.MailAddresses = apn;
							new_config_data = excrConfigurer.Save();
						}

						// The provider's stored configuration is replaced with the string its
						// configurator saved.
						provider_for_options.ProviderConfiguration = new_config_data;
					}
				}
			}
			// Subfolders are always visited, so matching objects at every depth are updated, not
			// just the first.
			foreach (ChangeReporterConfigurator.Folder curr_folder in par_Folder.Folders)
			{
				UpdateMO(ti, curr_folder);
			}
		}

		/// <summary>
		/// Adds a GP reference holding the GP configurator's default configuration, unless one with
		/// the same provider name is already present.
		/// </summary>
		private static void AddGroupPoliciesConfigProviderOption(EllaVan.ChangeReporterConfigurator.ManagedObject aDConfigManOb)
		{
			EllaVan.ChangeReporterConfigurator.ProviderReference aDConfigProifderRef = new EllaVan.ChangeReporterConfigurator.ProviderReference();
			aDConfigProifderRef.ProviderName = ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCRGPProviderName;
			aDConfigProifderRef.ManagedObjectName = aDConfigManOb.Name;
			EllaVan.GPChangeReporterProvider.GPCRConfigurator objGPConfigurator = new EllaVan.GPChangeReporterProvider.GPCRConfigurator();
			aDConfigProifderRef.ProviderConfiguration = objGPConfigurator.DefaultConfiguration;
			aDConfigProifderRef.IsFilledByUser = true;
			g_ProviderName = aDConfigProifderRef.ProviderName;
			// Find reads g_ProviderName through the predicate, which is why it is set just above.
			if (aDConfigManOb.ProviderReferences.Find(ProviderGPSearchingPredicate) == null)
				aDConfigManOb.ProviderReferences.Add(aDConfigProifderRef);
		}

		/// <summary>
		/// Same as the GP method but for the Exchange provider name; the shared predicate works
		/// because it compares whatever name g_ProviderName now holds.
		/// </summary>
		private static void AddExchangeConfigProviderOption(EllaVan.ChangeReporterConfigurator.ManagedObject aDConfigManOb)
		{

			EllaVan.ChangeReporterConfigurator.ProviderReference aDConfigProifderRef = new EllaVan.ChangeReporterConfigurator.ProviderReference();
			aDConfigProifderRef.ProviderName = ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCRExchProviderName;
			aDConfigProifderRef.ManagedObjectName = aDConfigManOb.Name;
			EllaVan.ExchangeChangeReporterProvider.EXCRConfigurator objEXConfigurator = new EllaVan.ExchangeChangeReporterProvider.EXCRConfigurator();
			aDConfigProifderRef.ProviderConfiguration = objEXConfigurator.DefaultConfiguration;
			aDConfigProifderRef.IsFilledByUser = true;
			g_ProviderName = aDConfigProifderRef.ProviderName;
			if (aDConfigManOb.ProviderReferences.Find(ProviderGPSearchingPredicate) == null)
				aDConfigManOb.ProviderReferences.Add(aDConfigProifderRef);
		}
		/// <summary>
		/// Matches a reference whose ProviderName equals the name last stored in g_ProviderName by
		/// an Add method.
		/// </summary>
		private static bool ProviderGPSearchingPredicate(ProviderReference obj)
		{
			return obj.ProviderName == g_ProviderName;
		}
		/// <summary>
		/// Adds the AD reference with its default configuration unless one with that name exists;
		/// when a new object is created it is called first so this reference lands at index 0.
		/// </summary>
		private static void AddADCRConfigProviderOption(EllaVan.ChangeReporterConfigurator.ManagedObject aDConfigManOb)
		{
			EllaVan.ChangeReporterConfigurator.ProviderReference aDConfigProifderRef = new EllaVan.ChangeReporterConfigurator.ProviderReference();
			aDConfigProifderRef.ProviderName = ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCharReportName;
			aDConfigProifderRef.ManagedObjectName = aDConfigManOb.Name;
			EllaVan.ADChangeReporterProvider.ADCRConfigurator adcrConfigurator = new EllaVan.ADChangeReporterProvider.ADCRConfigurator();
			aDConfigProifderRef.ProviderConfiguration = adcrConfigurator.DefaultConfiguration;
			aDConfigProifderRef.IsFilledByUser = true;
			g_ProviderName = aDConfigProifderRef.ProviderName;
			if (aDConfigManOb.ProviderReferences.Find(ProviderGPSearchingPredicate) == null)
				aDConfigManOb.ProviderReferences.Add(aDConfigProifderRef);
		}

		/// <summary>
		/// Loads the configuration, removes the supported providers from the AD object with the
		/// given name, and saves; the save and trace happen even when no object matches.
		/// </summary>
		public void DeleteManagedObject(string NameManObj)
		{
			m_NCR_Config = new EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator();
			m_NCR_Config.Load();
			// The name arrives encoded and is decoded here because matching is done on
			// DisplayName.
			RemoveThisMO(sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(NameManObj), m_NCR_Config.Configuration.ConfigurationRoot);
			m_NCR_Config.Save();
			System.Diagnostics.Trace.TraceInformation("Removed Managed object {0}", NameManObj);
		}

		/// <summary>
		/// Removes providers from the first matching AD-typed object found depth-first and returns
		/// true once one is found; the object itself is dropped only when no references remain.
		/// </summary>
		private bool RemoveThisMO(string NameManObj, EllaVan.ChangeReporterConfigurator.Folder par_Folder)
		{
			for (int i = 0; i < par_Folder.ManagedObjects.Count; i++)
			{
				EllaVan.ChangeReporterConfigurator.ManagedObject man_obj = par_Folder.ManagedObjects[i];
				if (new Guid(man_obj.TypeGUID) == m_AD_ManagedObjectConfigTypeGuid
					&& man_obj.DisplayName == NameManObj)
				{
					bool remove = false;
					// Each call overwrites remove, so only the last call's result counts; that
					// call checks the count after all three removals.
					RemoveProviderFromMO(man_obj, sessioninterfaces.eSessionProvider.Active_Directory, out remove);
					RemoveProviderFromMO(man_obj, sessioninterfaces.eSessionProvider.Group_Policies, out remove);
					RemoveProviderFromMO(man_obj, sessioninterfaces.eSessionProvider.Exchange, out remove);
					// An object that still holds other providers' references is kept, with only
					// the three supported ones gone.
					if (remove)
					{
						// Release runs before the object leaves the folder's list.
						man_obj.Release();
						par_Folder.ManagedObjects.Remove(man_obj);
					}
					return true;
				}

			}
			// Recursion stops at the first subfolder that reports a match.
			foreach (ChangeReporterConfigurator.Folder curr_folder in par_Folder.Folders)
			{
				bool retVal = RemoveThisMO(NameManObj, curr_folder);
				if (retVal)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Removes at most one reference whose ProviderOrder equals the given kind, releasing it
		/// first, and reports through par_remove_MO whether the object has no references left.
		/// </summary>
		private static void RemoveProviderFromMO(EllaVan.ChangeReporterConfigurator.ManagedObject par_man_obj, sessioninterfaces.eSessionProvider par_provider, out bool par_remove_MO)
		{
			// Find returns the first match, so a second reference of the same kind would stay.
			ProviderReference provider_for_remove = par_man_obj.ProviderReferences.Find(delegate (ProviderReference obj)
																		{ return obj.ProviderOrder == par_provider; });
			if (provider_for_remove != null)
			{
				provider_for_remove.Release();
				par_man_obj.ProviderReferences.Remove(provider_for_remove);
			}
			// The flag is set on every call, whether or not a reference was removed.
			if (par_man_obj.ProviderReferences.Count == 0)
			{
				par_remove_MO = true;
			}
			else
				par_remove_MO = false;
		}

		/// <summary>
		/// Strips the supported providers from AD-typed objects directly under the configuration
		/// root and removes any object left with no references, then saves.
		/// </summary>
		public void Remove()
		{

			m_NCR_Config = new EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator();
			m_NCR_Config.Load();

			// Walks backwards so removals do not skip objects; only the root's own objects are
			// visited, not subfolders.
			for (int j = m_NCR_Config.Configuration.ConfigurationRoot.ManagedObjects.Count - 1; j > -1; j--)
			{
				EllaVan.ChangeReporterConfigurator.ManagedObject man_obj = m_NCR_Config.Configuration.ConfigurationRoot.ManagedObjects[j];
				// Objects of other types are left untouched.
				if (new Guid(man_obj.TypeGUID) != m_AD_ManagedObjectConfigTypeGuid)
					continue;
				for (int i = man_obj.ProviderReferences.Count - 1; i > -1; i--)
				{
					EllaVan.ChangeReporterConfigurator.ProviderReference provider_for_remove = man_obj.ProviderReferences[i];
					sessioninterfaces.eSessionProvider current_provider_type = GetProviderTypeEnum(provider_for_remove.ProviderName);

					// Unknown names map to NoNe, which is not in the supported list, so those
					// references are kept.
					if (m_supported_platform_providers.Contains(current_provider_type))
						man_obj.ProviderReferences.Remove(provider_for_remove);
				}

				// An object that still has other providers is kept.
				if (man_obj.ProviderReferences.Count == 0)
					m_NCR_Config.Configuration.ConfigurationRoot.ManagedObjects.Remove(man_obj);
			}

			m_NCR_Config.Save();
			System.Diagnostics.Trace.TraceInformation("Removed managed object on uninstall");
		}


		#region IConsoleConfigurationSetup Members



		/// <summary>
		/// sets account name which will be written to task in task manager during installation
		/// </summary>
		public string Account_Name
		{
			// Only stored here; it takes effect the next time ProcessStoringConfiguration,
			// ProcessStoringConfiguration2 or UpdateMO runs.
			set { AccountName = value; }
		}

		/// <summary>
		/// sets account password which will be written to task in task manager during installation
		/// </summary>
		public string Account_Password
		{
			// Kept as given; it is encoded only when copied into the schedule settings.
			set { Accpass = value; }
		}

		#endregion


	}
}
