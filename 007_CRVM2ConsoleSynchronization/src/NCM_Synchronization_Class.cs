/*
 * Copies settings from a scheduled task into the change-reporter configuration and manages the
 * VM-provider managed object for the task's domain. ProcessStoringConfiguration finds the task and
 * parses its command line into a CTaskInfo. It then loads the configurator, may update the
 * schedule account, and copies archiving, storage-path and SMTP values. It adds a managed object
 * if none matches the domain, lets UpdateMO write the account and VM provider settings, and saves.
 * DeleteManagedObject and Remove each reload the configuration, strip VM provider references, drop
 * managed objects left with none, and save. AccountName and Accpass should be set before these
 * calls because the methods read them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterConfigurator;
using sessioninterfaces;
using EllaVan.VMI3ChangeReporterProvider;
using EllaVanLib.TaskScheduler;
using EllaVanLib;
using CRVMLib;

namespace EllaVan.NMCSynchronizationClass
{
    using ChangeReporterConfigurator = EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator;

    public class NCM_Synchronization : IConsoleConfigurationSetup
    {
        /// <summary>
        /// The mask holds only VM. repository_prefix is the directory separator plus the task-name
        /// middle part, and it is stripped from the task's save path.
        /// </summary>
        public NCM_Synchronization()
        {
            m_ProviderMask = new List<eSessionProvider> { eSessionProvider.VM };
            m_TypeGUID = EllaVan.ManagedObjectTypes.ManagedObjectGUID.VirtualServerGuid.ToString();
            repository_prefix = System.IO.Path.DirectorySeparatorChar + new CRVMLib.SheduleTaskNames().MiddlePart;
        }

        /// <summary>
        /// Reads m_Configurator, so a load must come first. A display name missing from
        /// MetaProviders gives 0, which callers treat as no provider.
        /// </summary>
        public sessioninterfaces.eSessionProvider GetProviderTypeEnum(string prov_display_name)
        {
            if (m_Configurator.MetaProviders.Keys.Contains(prov_display_name))
            {
                int value = m_Configurator.MetaProviders[prov_display_name].ProviderOrder;
                eSessionProvider enum_value = (sessioninterfaces.eSessionProvider)value;
                return enum_value;
            }
            return (sessioninterfaces.eSessionProvider)0;
        }

        public void ProcessStoringConfiguration()
        {
            CRVMLib.SheduleTaskNames sns = new CRVMLib.SheduleTaskNames();
            string task_name = string.Empty;
            List<string> folders;
            // If more than one folder matches the task, an error is traced and nothing is loaded
            // or saved.
            sessioninterfaces.Shared_Methods.GetShedTaskRealName(false, sns, string.Empty, ref task_name, out folders, true);

            if (folders.Count > 1)
            {
                Trace.TraceError( Strings.res_619_1 + sns.MiddlePart );
                return;
            }

            CScheduledTaskMaster.SetJobName(task_name);

            CRVMLib.CTaskInfo ti = new CRVMLib.CTaskInfo();
            CRVMLib.CmdLineParser.ParseParams(CScheduledTaskMaster.GetCmdLineParameters(), ti);

            m_Configurator = new ChangeReporterConfigurator();
            m_Configurator.Load();

            // The schedule account changes only when AccountName is set, the console task exists,
            // and either the task's account or the configured account is empty. Any exception
            // while opening or reading the task is swallowed and leaves the schedule as it was.
            if (!String.IsNullOrEmpty(AccountName))
            {
                ScheduledTasks scheduleTasks = new ScheduledTasks();
		   	    List<string> list_of_tasks = new List<string>( scheduleTasks.GetTaskNames());
                // The task name is the program name, the console name and "Console", joined by
                // single spaces.
                string tn = AD_Utils.PROGRAM_NAME.Trim() + " " + ConfigurationSettings.EllaVanManagamentConsoleName + " Console";
                if (list_of_tasks.Contains(tn))
                {
                    try
                    {
                        Task task = scheduleTasks.OpenTask(tn);
                        string accName = String.Empty;
                        try
                        {
                            accName = task.AccountName;
                        }
                        catch { }
                        if (String.IsNullOrEmpty(accName) || String.IsNullOrEmpty(m_Configurator.Configuration.Settings.ScheduleSettings.AccountName) )
                        {
                            m_Configurator.Configuration.Settings.ScheduleSettings.AccountName = AccountName;
                            m_Configurator.Configuration.Settings.ScheduleSettings.AccountPassword = AD_Utils.EncodeString(Accpass);
                            m_Configurator.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();
                            Trace.TraceInformation(Strings.res_619_2);
                        }
                    }
                    catch { }
                }
            }

            if (m_Configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod != ti.iMonthsToSave)
            {
                m_Configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod = ti.iMonthsToSave;
            }
            if (m_Configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled != ti.bSaveHistory)
            {
                m_Configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled = ti.bSaveHistory;
            }

            // If the stored path plus prefix differs from the task path, the prefix is removed
            // from the task path and the rest is trimmed. For example, "D:\Data\X" with prefix
            // "\X" gives "D:\Data".
            if (m_Configurator.Configuration.Settings.RepositorySettings.StoreDataPath + repository_prefix != ti.strSavePath) m_Configurator.Configuration.Settings.RepositorySettings.StoreDataPath = ti.strSavePath.Replace(repository_prefix, string.Empty).Trim();
            // Values are trimmed only for the comparison; the untrimmed task values are what gets
            // stored.
            if (m_Configurator.Configuration.Settings.SMTPSettings.FromAddress.Trim() != ti.strSmtpUser.Trim()) m_Configurator.Configuration.Settings.SMTPSettings.FromAddress = ti.strSmtpUser;
            if (m_Configurator.Configuration.Settings.SMTPSettings.Port != ti.nSmtpPort) m_Configurator.Configuration.Settings.SMTPSettings.Port = ti.nSmtpPort;
            if (m_Configurator.Configuration.Settings.SMTPSettings.ServerName.Trim() != ti.strSmtpServer.Trim()) m_Configurator.Configuration.Settings.SMTPSettings.ServerName = ti.strSmtpServer;

            // Searches the whole folder tree for an object with this type GUID and the domain's
            // display name.
            bool setup = ExistsMO(ti, m_Configurator.Configuration.ConfigurationRoot);

            if (!setup)
            {
                Trace.TraceInformation(Strings.res_619_0 + ti.strDomainName);
                ManagedObject mo1 = new ManagedObject();
                // The name is stored in encoded form, while matching elsewhere compares
                // DisplayName with AD_Utils.GetUnicName of the domain.
                mo1.Name = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName( ti.strDomainName);
                AddVMProvider(mo1);
                mo1.TypeGUID = m_TypeGUID;

                // The type descriptor comes from reference 0, which is the VM reference just added
                // to the new object.
                IManagedObjectTypeDescriptor td = ManagedObject.ManagedObjectTypeDescriptor(mo1, m_Configurator.ProviderInterfaces(mo1.ProviderReferences[0].ProviderName));
                mo1.TypeName = td.TypeName;
                m_Configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(mo1);
                Trace.TraceInformation(Strings.res_619_3);
            }

            // Runs for new and existing objects alike, so the account and VM settings are written
            // on every call.
            UpdateMO(ti, m_Configurator.Configuration.ConfigurationRoot);

            m_Configurator.Save();
            Trace.TraceInformation(Strings.res_619_4);
        }

        /// <summary>
        /// Depth-first search: checks the folder's own objects, then each subfolder, and stops at
        /// the first match.
        /// </summary>
        private bool ExistsMO( CRVMLib.CTaskInfo ti, Folder rootFolder)
        {
            bool exists = false;
            for (int idxMO = 0; idxMO < rootFolder.ManagedObjects.Count; idxMO++)
            {
                ManagedObject mo1 = rootFolder.ManagedObjects[idxMO];
                if (mo1.TypeGUID != m_TypeGUID) continue;

                if (mo1.DisplayName != AD_Utils.GetUnicName(ti.strDomainName))
                    continue;

                return true;
            }

            foreach(Folder fo in rootFolder.Folders)
            {
                exists = ExistsMO(ti, fo);
                if (exists)
                    return true;
            }
            
            return exists;
        }

        /// <summary>
        /// Visits the entire tree without stopping early, so every object matching the type and
        /// domain is updated.
        /// </summary>
        public void UpdateMO(CRVMLib.CTaskInfo ti, Folder par_Folder)
        {
            for (int idxMO = 0; idxMO < par_Folder.ManagedObjects.Count; idxMO++)
            {
                ManagedObject mo1 = par_Folder.ManagedObjects[idxMO];
                if (mo1.TypeGUID != m_TypeGUID) continue;
                if (mo1.DisplayName != AD_Utils.GetUnicName(ti.strDomainName)) continue;

                bool flag = false;
                int count = 0;
                foreach (ProviderReference pr in mo1.ProviderReferences)
                {
                    eSessionProvider provider_type = GetProviderTypeEnum(pr.ProviderName);
                    if (provider_type != (sessioninterfaces.eSessionProvider)0 && m_ProviderMask.Contains(provider_type))
                    {
                        flag = true;
                        count++;
                    }
                }

                // The VM reference is added when fewer references than mask entries are
                // recognised. AddVMProvider still skips the add if a reference with its name
                // already exists.
                if (!flag || count < m_ProviderMask.Count)
                {
                    AddVMProvider(mo1);
                    flag = true;
                    Trace.TraceInformation(Strings.res_619_41);
                }

                // The object stops using the default account and takes AccountName and Accpass
                // exactly as set.
                mo1.UseDefaultAccount = false;
                mo1.AccountName = AccountName;
                mo1.AccountPassword = Accpass;


                foreach (ProviderReference pr in mo1.ProviderReferences)
                {
                    eSessionProvider provider_type = GetProviderTypeEnum(pr.ProviderName);
                    if (provider_type != (sessioninterfaces.eSessionProvider)0 && m_ProviderMask.Contains(provider_type))
                    {
                        ArrayList admin_addresses = null;
                        if (provider_type == (sessioninterfaces.eSessionProvider)eSessionProvider.VM)
                        {
                            admin_addresses = ti.lstAdminAddrs;
                        }

                        // Walking backwards keeps RemoveAt from skipping the next item. Blank
                        // addresses are removed from ti's own list.
                        for (int i = admin_addresses.Count - 1; i > -1; i--)
                        {
                            string recipient = admin_addresses[i].ToString();
                            if (String.IsNullOrEmpty(recipient.Trim()))
                            {
                                admin_addresses.RemoveAt(i);
                            }
                        }

                        List<MailAddress> lma = new List<MailAddress>();
                        foreach (var adm in admin_addresses)
                        {
                            MailAddress ma = new MailAddress();
                            ma.Checked = true;
                            ma.Mail = (string)adm;
                            lma.Add(ma);
                        }

                        // Stays empty for any provider type other than VM, and is written to the
                        // reference in that case too.
                        string saved_config = String.Empty;
                        if (provider_type == (sessioninterfaces.eSessionProvider)eSessionProvider.VM)
                        {
                            VMICRConfigurator c = new VMICRConfigurator();
                            c.Load(pr.ProviderConfiguration);
                            VMICRConfiguration VMICR_config = c.Configuration;
                            VMICR_config.MailAddresses = lma;
                            VMICR_config.VM_UserName = ti.uname;
                            // The VM password is stored encoded, and the VM URL is the task's
                            // domain name.
                            VMICR_config.VM_UserPass = AD_Utils.EncodeString(ti.upass);
                            VMICR_config.VM_URL = ti.strDomainName;
                            saved_config = c.Save();
                        }
                        pr.ProviderConfiguration = saved_config;
                    }
                }

            }

            foreach (Folder fo in par_Folder.Folders)
            {
                UpdateMO(ti, fo);
            }
        }

        /// <summary>
        /// Compares with the static VMI_provider_name, which AddVMProvider sets just before calling
        /// Find, because the predicate takes no other argument.
        /// </summary>
        private static bool _IsVMIProvider(ProviderReference pr)
        {
            ProviderReference pr1 = pr;
            if (pr1.ProviderName == VMI_provider_name)
                return true;
            return false;
        }

        /// <summary>
        /// Builds a reference with the old VMI3 name and default configuration, and adds it only if
        /// no reference with that name is already present.
        /// </summary>
        private static void AddVMProvider(ManagedObject mo)
        {
            ProviderReference pr = new ProviderReference();
            pr.ProviderName = ReportCenter2.VMI3ChangeReporterNameOld;
            pr.ManagedObjectName = mo.Name;
            VMICRConfigurator c = new VMICRConfigurator();
            pr.ProviderConfiguration = c.DefaultConfiguration;
            VMI_provider_name = pr.ProviderName;
            if (mo.ProviderReferences.Find(_IsVMIProvider) == null) 
                mo.ProviderReferences.Add(pr);
        }

        /// <summary>
        /// Reloads the configuration from storage first. The encoded name is converted to normal
        /// form, and RemoveMO encodes it again for comparison.
        /// </summary>
        public void DeleteManagedObject(string NameManObj)
        {
            m_Configurator = new ChangeReporterConfigurator();
            m_Configurator.Load();
            RemoveMO(sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal( NameManObj), m_Configurator.Configuration.ConfigurationRoot);
            m_Configurator.Save();
            Trace.TraceInformation(Strings.res_619_38, NameManObj);
        }

        /// <summary>
        /// Acts only on the first matching object in the tree. Returns true when a match is found,
        /// even if the object is kept because other references remain.
        /// </summary>
        private bool RemoveMO(string domain_name, Folder rootFolder)
        {
            for (int idxMO = 0; idxMO < rootFolder.ManagedObjects.Count; idxMO++)
            {
                ManagedObject mo1 = rootFolder.ManagedObjects[idxMO];
                if (mo1.TypeGUID != m_TypeGUID) continue;
                if (mo1.Name != sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(domain_name)) continue;

                bool there_are_no_sources = false;
                RemoveProviderFromMo(mo1, eSessionProvider.VM, out there_are_no_sources);
                if (there_are_no_sources)
                {
                    mo1.Release();
                    rootFolder.ManagedObjects.Remove(mo1);
                }				
                return true;
            }

            foreach (Folder fo in rootFolder.Folders)
            {
                bool removed = RemoveMO(domain_name, fo);
                if (removed)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Removes only the first reference whose ProviderOrder equals the type. no_providers is
        /// also true when the object had no references to begin with.
        /// </summary>
        private static void RemoveProviderFromMo(ManagedObject mo1, eSessionProvider provider_type, out bool no_providers)
        {
            ProviderReference pr;
            pr = mo1.ProviderReferences.Find(
            delegate(ProviderReference pr1)
                                                       { return pr1.ProviderOrder == provider_type; });

            if (pr != null) 
            {
                pr.Release();
                mo1.ProviderReferences.Remove(pr);
            }

            if (mo1.ProviderReferences.Count == 0)
            {
                no_providers = true;
                return;
            }

            no_providers = false;          
        }

        public void Remove()
        {
            m_Configurator = new ChangeReporterConfigurator();
            m_Configurator.Load();

            // Only objects directly in the root folder are checked. Both loops run backwards so
            // that removals don't shift indexes still to be visited.
            for (int idxMO = m_Configurator.Configuration.ConfigurationRoot.ManagedObjects.Count - 1; idxMO > -1; idxMO--)
            {
                ManagedObject mo1 = m_Configurator.Configuration.ConfigurationRoot.ManagedObjects[idxMO];
                if (mo1.TypeGUID != m_TypeGUID)
                    continue;

                for (int idxPR = mo1.ProviderReferences.Count - 1; idxPR > -1; idxPR--)
                {
                    ProviderReference pr = mo1.ProviderReferences[idxPR];
                    eSessionProvider provider_type = GetProviderTypeEnum(pr.ProviderName);
                    // An unrecognised name maps to 0, which is removed only if the mask contains
                    // 0.
                    if (m_ProviderMask.Contains(provider_type))
                    {
                        mo1.ProviderReferences.Remove(pr);
                    }
                }
                if (mo1.ProviderReferences.Count == 0)
                {
                    m_Configurator.Configuration.ConfigurationRoot.ManagedObjects.Remove(mo1);
                }
            }
            m_Configurator.Save();

            Trace.TraceInformation(Strings.res_619_39);
        }

        /// <summary>
        /// Write-only wrappers around the public AccountName and Accpass fields.
        /// </summary>
        public string Account_Name
        {
            set { AccountName = value; }
        }

        public string Account_Password
        {
            set { Accpass = value; }
        }

        private ChangeReporterConfigurator m_Configurator;
        private List<eSessionProvider> m_ProviderMask;
        private string m_TypeGUID;
        private string repository_prefix;
        /// <summary>
        /// An empty AccountName skips the schedule-account update, but UpdateMO still writes it to
        /// managed objects.
        /// </summary>
        public string AccountName = "";
        public string Accpass = "";

        /// <summary>
        /// Static, so it is shared by every instance; AddVMProvider sets it and _IsVMIProvider
        /// reads it.
        /// </summary>
        private static string VMI_provider_name = string.Empty;
    }
}
