/*
 * Copies the settings of a scheduled file-system change-reporting task into the console's change
 * reporter configuration, and can remove them again. ProcessStoringConfiguration reads the task
 * parameters from the scheduled job, while GetConf takes them from the caller. Both load a
 * ChangeReporterConfigurator into m_configurator and copy repository and SMTP settings. Both then
 * make sure a managed object of the fixed type GUID, named after the profile, exists (FindMO, or a
 * new one built with CreateFSProvider), let UpdateMO fill in its provider and shared-object
 * configuration, and Save. Remove deletes the owned provider references. Account_Name and
 * Account_Password should be set before any of these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Timers;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Principal;
using System.Runtime.InteropServices;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.FSChangeReporterProvider;
using EllaVan.FSChangeReporterProvider.Properties;
using EllaVanLib;
using EllaVanLib.TaskScheduler;
using FSCRLib;
using EllaVan.ComputerCollectionCRProviderType;

namespace EllaVan.NMCSynchronizationClass
{
    using ChangeReporterConfigurator = EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator;

    public class NCM_Synchronization : sessioninterfaces.IConsoleConfigurationSetup
    {

        /// <summary>
        /// Maps a provider display name to the session provider enum by casting the provider's
        /// ProviderOrder. It returns 0 when the name is not a known meta provider, and callers
        /// treat 0 as "not ours". It reads m_configurator, so one of the entry methods must have
        /// loaded it first, or this throws a null reference.
        /// </summary>
        public sessioninterfaces.eSessionProvider GetProviderTypeEnum(string prov_display_name)
        {
            if (m_configurator.MetaProviders.Keys.Contains(prov_display_name))
            {
                int ProvId = m_configurator.MetaProviders[prov_display_name].ProviderOrder;
                return (sessioninterfaces.eSessionProvider)ProvId;
            }
            return 0;
        }

        #region IConsoleConfigurationSetup Members

        public void ProcessStoringConfiguration()
        {
            Task MakeTask = null;
            // The task name helper fills RealTaskName and lists every matching file-system task
            // name in FSallTasksName.
            ScheduleTaskNames tn = new ScheduleTaskNames();
            string RealTaskName = string.Empty;
            List<string> FSallTasksName = new List<string>();
            Shared_Methods.GetShedTaskRealName(false, tn, string.Empty, ref RealTaskName, out FSallTasksName, true);
            // More than one matching task means there is no single job to read parameters from, so
            // the run logs an error and stops before touching the configuration.
            if (FSallTasksName.Count > 1)
            {
                Trace.TraceError(strings.MsgNcmTaskDoubling + tn.MiddlePart);
                return;
            }
            // The job name is set before GetCmdLineParameters is called on the same master class
            // below, and the parsed parameters then fill ti.
            CScheduledTaskMaster.SetJobName(RealTaskName);
            FSCRLib.Globals.m_bFullVersion = true;
            CTaskInfo ti = new CTaskInfo();
            CmdLineParser.ParseParams(CScheduledTaskMaster.GetCmdLineParameters(), ref ti);
            // A fresh configurator is loaded on every call, so in-memory changes from an earlier
            // call are discarded unless they were saved.
            m_configurator = new ChangeReporterConfigurator();
            m_configurator.Load();
            // The report delivery task account is only touched when an account was supplied
            // through Account_Name and the delivery task already exists among the scheduled tasks.
            if (!String.IsNullOrEmpty(m_Account_Name))
            {
                ScheduledTasks tasks = new ScheduledTasks();
                List<string> ls = new List<string>(tasks.GetTaskNames());
                string ReportDeliveryTaskFullName = ConfigurationSettings.TopManagementScheduleTaskPrefix + ConfigurationSettings.EllaVanManagamentConsoleName + ConfigurationSettings.ReportDeliveryTaskSuffix;
                if (ls.Contains(ReportDeliveryTaskFullName))
                {
                    try
                    {
                        MakeTask = tasks.OpenTask(ReportDeliveryTaskFullName);
                        string accn = string.Empty;
                        // Reading AccountName can throw; in that case accn stays empty, which is
                        // then treated the same as a task with no account.
                        try
                        {
                            accn = MakeTask.AccountName;
                        }
                        catch { }
                        // The stored account is replaced when either the task or the configuration
                        // lacks an account. The password is kept in encoded form and the delivery
                        // task is refreshed with it. Any failure in this block is swallowed so
                        // that the settings sync below still runs.
                        if ((string.IsNullOrEmpty(accn)) || (string.IsNullOrEmpty(m_configurator.Configuration.Settings.ScheduleSettings.AccountName)))
                        {
                            m_configurator.Configuration.Settings.ScheduleSettings.AccountName = m_Account_Name;
                            m_configurator.Configuration.Settings.ScheduleSettings.AccountPassword = AD_Utils.EncodeString(m_Account_Password);
                            m_configurator.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();
                            Trace.TraceInformation(strings.MsgNcmChangedDeliveryTask);
                        }
                    }
                    catch
                    {

                    }
                }
            }

            // Each repository and SMTP setting is copied from the task info only when it differs
            // from the loaded value.
            if (m_configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod != ti.iMonthsToSave)
            {
                m_configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod = ti.iMonthsToSave;
            }
                       
            if (m_configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled != ti.bSaveHistory)
            {
                    m_configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled = ti.bSaveHistory;
            }

            if (m_configurator.Configuration.Settings.RepositorySettings.StoreDataPath != ti.strLocalSavePath)
            {
                m_configurator.Configuration.Settings.RepositorySettings.StoreDataPath = ti.strLocalSavePath;
                
            }
            if (m_configurator.Configuration.Settings.SMTPSettings.FromAddress != ti.strSmtpFromAddress)
            {
                m_configurator.Configuration.Settings.SMTPSettings.FromAddress = ti.strSmtpFromAddress;

            }
            if (m_configurator.Configuration.Settings.SMTPSettings.Port != ti.nSmtpPort)
            {
                m_configurator.Configuration.Settings.SMTPSettings.Port = ti.nSmtpPort;

            }
            if (m_configurator.Configuration.Settings.SMTPSettings.ServerName != ti.strSmtpServer)
            {
                m_configurator.Configuration.Settings.SMTPSettings.ServerName = ti.strSmtpServer;

            }
            if (m_configurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked != ti.SmtpAuth)
            {
                m_configurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked = ti.SmtpAuth;
            }
            
            if (m_configurator.Configuration.Settings.SMTPSettings.UserName != ti.strSmtpUser)
            {
                m_configurator.Configuration.Settings.SMTPSettings.UserName = ti.strSmtpUser;
            }
            if (m_configurator.Configuration.Settings.SMTPSettings.User_Password != ti.strSmtpPass)
            {
                m_configurator.Configuration.Settings.SMTPSettings.User_Password = ti.strSmtpPass;
            }
            if (m_configurator.Configuration.Settings.SMTPSettings.UseSSL != ti.SmtpUseSSL)
            {
                m_configurator.Configuration.Settings.SMTPSettings.UseSSL = ti.SmtpUseSSL;
            }


                // FindMO only answers whether a match exists anywhere in the folder tree. When
                // none does, a new object is created at the root.
                bool res = FindMO(ti, m_configurator.Configuration.ConfigurationRoot);
                if (!res)
                {
                    ManagedObject man_obj = new ManagedObject();
                    man_obj.Name = ti.profileName;
                    // CreateFSProvider runs before the descriptor lookup because that lookup reads
                    // ProviderReferences[0], which only exists once the FS provider has been
                    // added.
                    CreateFSProvider(man_obj);
                    man_obj.TypeGUID = ml_MOTypeGuid.ToString();
                    IManagedObjectTypeDescriptor ManObjDesc = ManagedObject.ManagedObjectTypeDescriptor(man_obj,
                        m_configurator.ProviderInterfaces(man_obj.ProviderReferences[0].ProviderName));
                    man_obj.TypeName = ManObjDesc.TypeName;
                    m_configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(man_obj);
                    Trace.TraceInformation(strings.MsgNcmMOCreated);
                }
                // UpdateMO runs for both new and existing objects, so a freshly created object
                // gets the same provider configuration as a found one before everything is saved.
                UpdateMO(ti, m_configurator.Configuration.ConfigurationRoot);
                m_configurator.Save();



            Trace.TraceInformation(strings.MsgNcmSynchDone);
        }

        /// <summary>
        /// Depth-first search: the folder's own managed objects are checked first, then each
        /// subfolder in turn, stopping at the first hit. A match needs the parsed TypeGUID to equal
        /// ml_MOTypeGuid and the name to equal ti.profileName exactly (ordinal, case-sensitive
        /// string equality). A malformed TypeGUID string makes the Guid constructor throw.
        /// </summary>
        bool FindMO(CTaskInfo ti, Folder par_Folder)
        {
            bool FoundMO = false;
            int MOIndex;
            ManagedObject ManagedObj;
            for (MOIndex = 0; MOIndex < par_Folder.ManagedObjects.Count; MOIndex++)
            {
                ManagedObj = par_Folder.ManagedObjects[MOIndex];
                if ((new Guid(ManagedObj.TypeGUID) == ml_MOTypeGuid) &&
                    (ManagedObj.Name == ti.profileName))
                {
                    return true;
                }
            }
            foreach (Folder one_folder_in in par_Folder.Folders)
            {
                FoundMO = FindMO(ti, one_folder_in);
                if (FoundMO)
                    return true;
            }
            return FoundMO;
        }

        /// <summary>
        /// Walks the tree like FindMO. Within one folder only the first match is updated, and the
        /// return skips that folder's subfolders. Sibling folders are still each searched, so
        /// matches in separate branches are all updated.
        /// </summary>
        public void UpdateMO(CTaskInfo ti, Folder par_Folder)
        {

            sessioninterfaces.eSessionProvider eProvider;

            int MOIndex;
            ManagedObject ManagedObj;
            for (MOIndex = 0; MOIndex < par_Folder.ManagedObjects.Count; MOIndex++)
            {
                ManagedObj = par_Folder.ManagedObjects[MOIndex];
                if ((new Guid(ManagedObj.TypeGUID) == ml_MOTypeGuid) &&
                    (ManagedObj.Name == ti.profileName))
                {
                    //exists mo

                    bool prov_found = false;
                    // counter counts provider references whose enum is in
                    // m_Collection_Of_Providers. With the single FS entry, an object that already
                    // has an FS reference gives counter 1 and nothing is added; an object with
                    // none gives 0 < 1, and an FS provider is created.
                    int counter=0;
                    //check existing providers
                    foreach (ProviderReference prov_exist in ManagedObj.ProviderReferences)
                    {
                        eProvider = GetProviderTypeEnum(prov_exist.ProviderName);
                        
                        if ((eProvider != 0) && (m_Collection_Of_Providers.Contains(eProvider)))
                        {
                            prov_found = true;
                            counter++;
                        }
                    }
                    if ((!prov_found) || (counter<m_Collection_Of_Providers.Count))//create fs provider
                    {
                        CreateFSProvider(ManagedObj);
                        prov_found = true;
                        Trace.TraceInformation(strings.MsgNcmProviderCreated);
                    }

                    // The object is switched off the default account and given the supplied
                    // account, which may be null if Account_Name was never set.
                    ManagedObj.UseDefaultAccount = false;
                    ManagedObj.AccountName = m_Account_Name;
                    ManagedObj.AccountPassword = m_Account_Password;
                    ///updating provider configuration
                    foreach (ProviderReference prov_ref in ManagedObj.ProviderReferences)
                    {
                        eProvider = GetProviderTypeEnum(prov_ref.ProviderName);
                        if ((eProvider != 0) && (m_Collection_Of_Providers.Contains(eProvider)))
                        {
                            // Both address lists are turned into checked MailAddress entries. Each
                            // element is cast to string, so a non-string element throws
                            // InvalidCastException.
                            ArrayList lstAdmins = ti.lstAdminAddrs;
                            ArrayList lstAdminsAccess = ti.lstAdminAddrsAccess;
                            List<MailAddress> m = new List<MailAddress>();
                            foreach (object o in lstAdmins)
                            {
                                MailAddress mail = new MailAddress();
                                mail.Checked = true;
                                mail.Mail = (string)o;
                                m.Add(mail);

                            }
                            List<MailAddress> mcc = new List<MailAddress>();
                            foreach (object o in lstAdminsAccess)
                            {
                                MailAddress mail = new MailAddress();
                                mail.Checked = true;
                                mail.Mail = (string)o;
                                mcc.Add(mail);

                            }

                            FSConfigurator m_FSConfigrator = new FSConfigurator();

                            // The provider's stored configuration string is loaded, edited in
                            // place and serialized back into prov_ref further down.
                            m_FSConfigrator.Load(prov_ref.ProviderConfiguration);
                            FSConfiguration FSConfig = m_FSConfigrator.Configuration;


                            FSConfig.EnableProvider = ti.bTaskScheduled;
                            FSConfig.UseAgent = ti.m_bUseAgent;
                            FSConfig.ReportDisposition = ti.ReportDisposition;
                            FSConfig.MailAddresses = m;
                            FSConfig.MailReadsAddresses = mcc;
                            FSConfig.UseShadowCopy = ti.bUseShadowCopy;
                            // Transition modes collapse to their target: Snapshots or TransitionES
                            // become Snapshots, and EventLogOnly or TransitionSE become
                            // EventLogOnly. Any other mode leaves the loaded ProcMode unchanged.
                            if ((ti.ProcMode == CTaskInfo.ProcessingMode.Snapshots) || (ti.ProcMode == CTaskInfo.ProcessingMode.TransitionES))
                            {
                                FSConfig.ProcMode = CTaskInfo.ProcessingMode.Snapshots;

                            }
                            else if ((ti.ProcMode == CTaskInfo.ProcessingMode.EventLogOnly) || (ti.ProcMode == CTaskInfo.ProcessingMode.TransitionSE))
                            {
                                FSConfig.ProcMode = CTaskInfo.ProcessingMode.EventLogOnly;
                            }

                            ComputerCollectionConfigurator m_CCConfigurator = new ComputerCollectionConfigurator();
                            // An empty shared configuration falls back to the configurator's
                            // default, so a new object still gets a valid collection.
                            m_CCConfigurator.Load(string.IsNullOrEmpty(ManagedObj.SharedProviderConfiguration) ? m_CCConfigurator.DefaultConfiguration : ManagedObj.SharedProviderConfiguration);

                            // Shares and cluster virtual servers are dropped and everything else
                            // is kept; the shares are then rebuilt from ti.ServerList. For
                            // example, [share A, cluster B, other C] with a server list of [X, Y]
                            // becomes [C, share X, share Y].
                            List<SharedObject> lstLocalSharedObjects = new List<SharedObject>();
                            foreach (SharedObject sh_obj in m_CCConfigurator.Configuration.SharedObjects)
                            {
                                if ((sh_obj.Type != ComputerCollectionConfiguration.strTypeShare) && (sh_obj.Type != ComputerCollectionConfiguration.strTypeClusterVirtualServer))
                                {
                                    lstLocalSharedObjects.Add(sh_obj);
                                }
                            }
                            m_CCConfigurator.Configuration.SharedObjects = lstLocalSharedObjects;

                            List<CTaskInfo.ServerShare> lstAllSharedObjects = ti.ServerList;
                            foreach (CTaskInfo.ServerShare sh_all in lstAllSharedObjects)
                            {
                                SharedObject NewSharedObject = new SharedObject();
                                NewSharedObject.Name = sh_all.enterName;
                                NewSharedObject.Type = ComputerCollectionConfiguration.strTypeShare;
                                m_CCConfigurator.Configuration.SharedObjects.Add(NewSharedObject);
                            }


                            // Runs after FSConfig is filled and uses the same server list that
                            // built the share entries above.
                            ScheduleTaskCommandLineCreator.SyncGrayOptions(FSConfig, lstAllSharedObjects);


                            // Both configurations are serialized back onto the managed object. A
                            // later matching provider reference reloads the shared configuration
                            // from what was just saved.
                            prov_ref.ProviderConfiguration = m_FSConfigrator.Save();
                            ManagedObj.SharedProviderConfiguration = m_CCConfigurator.Save();

                        }
                    }

                    return;
                }
            }
            foreach (Folder one_folder_in in par_Folder.Folders)
            {
                UpdateMO(ti, one_folder_in);
            }
        }


        /// <summary>
        /// Static field holding the provider name to search for, because CheckNCMProvider is passed
        /// to List.Find as a predicate and cannot take extra arguments. It must be assigned before
        /// that Find call.
        /// </summary>
        static private string NCM_NameProvider = string.Empty;
        /// <summary>
        /// Builds a user-filled FS provider reference with the default FS configuration. It adds
        /// the reference only if the object has no reference with the same provider name, so
        /// calling it twice never duplicates the provider.
        /// </summary>
        static void CreateFSProvider(ManagedObject par_mo)
        {
            ProviderReference ncm_provider = new ProviderReference();
            ncm_provider.ProviderName = CBridgeFClass.GetProviderName();
            ncm_provider.ManagedObjectName = par_mo.Name;
            ncm_provider.IsFilledByUser = true;
            FSConfigurator m_FSConfigurator = new FSConfigurator();
            ncm_provider.ProviderConfiguration = m_FSConfigurator.DefaultConfiguration;
            NCM_NameProvider = ncm_provider.ProviderName;
            if (par_mo.ProviderReferences.Find(CheckNCMProvider) == null)
            {
                par_mo.ProviderReferences.Add(ncm_provider);
            }
        }

        /// <summary>
        /// Find predicate: true when the reference's name equals the name last stored in
        /// NCM_NameProvider.
        /// </summary>
        static bool CheckNCMProvider(ProviderReference par_prov_ref)
        {
            ProviderReference p = par_prov_ref;
            if (p.ProviderName == NCM_NameProvider) 
            { 
                return true; 
            } 
            return false;

        }

        /// <summary>
        /// Follows the same steps as ProcessStoringConfiguration, but uses the task info supplied
        /// by the caller and skips the scheduled-job lookup and its duplicate check.
        /// </summary>
        public void GetConf(FSCRLib.CTaskInfo ti)
        {
            string AccountName;
            Task MakeTask = null;

            m_configurator = new ChangeReporterConfigurator();
            m_configurator.Load();

            // Same delivery task account rule as in ProcessStoringConfiguration: the supplied
            // account is written only when the task or the configuration lacks one, and errors are
            // swallowed.
            if (!String.IsNullOrEmpty(m_Account_Name))
            {
                ScheduledTasks tasks = new ScheduledTasks();
                List<string> ls = new List<string>(tasks.GetTaskNames());
                string ReportDeliveryTaskFullName = ConfigurationSettings.TopManagementScheduleTaskPrefix + ConfigurationSettings.EllaVanManagamentConsoleName + ConfigurationSettings.ReportDeliveryTaskSuffix;
                if (ls.Contains(ReportDeliveryTaskFullName))
                {
                    try
                    {
                        MakeTask = tasks.OpenTask(ReportDeliveryTaskFullName);

                        AccountName = string.Empty;

                        try
                        {
                            AccountName = MakeTask.AccountName;
                        }
                        catch { }

                        if ((string.IsNullOrEmpty(AccountName)) || (string.IsNullOrEmpty(m_configurator.Configuration.Settings.ScheduleSettings.AccountName)))
                        {
                            m_configurator.Configuration.Settings.ScheduleSettings.AccountName = m_Account_Name;
                            m_configurator.Configuration.Settings.ScheduleSettings.AccountPassword = AD_Utils.EncodeString(m_Account_Password);
                            m_configurator.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();
                            Trace.TraceInformation(strings.MsgNcmChangedDeliveryTask);
                        }
                    }
                    catch
                    {

                    }
                }
            }

            if (m_configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod != ti.iMonthsToSave)
            {
                m_configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod = ti.iMonthsToSave;
            }
            if (m_configurator.Configuration.Settings.RepositorySettings.StoreDataPath != ti.strLocalSavePath)
            {
                m_configurator.Configuration.Settings.RepositorySettings.StoreDataPath = ti.strLocalSavePath;

            }
            if (m_configurator.Configuration.Settings.SMTPSettings.FromAddress != ti.strSmtpFromAddress)
            {
                m_configurator.Configuration.Settings.SMTPSettings.FromAddress = ti.strSmtpFromAddress;

            }
            if (m_configurator.Configuration.Settings.SMTPSettings.ServerName != ti.strSmtpServer)
            {
                m_configurator.Configuration.Settings.SMTPSettings.ServerName = ti.strSmtpServer;

            }
            if (m_configurator.Configuration.Settings.SMTPSettings.Port != ti.nSmtpPort)
            {
                m_configurator.Configuration.Settings.SMTPSettings.Port = ti.nSmtpPort;

            }
            if (m_configurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked != ti.SmtpAuth)
            {
                m_configurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked = ti.SmtpAuth;
            }
            if (m_configurator.Configuration.Settings.SMTPSettings.UserName != ti.strSmtpUser)
            {
                m_configurator.Configuration.Settings.SMTPSettings.UserName = ti.strSmtpUser;
            }
            if (m_configurator.Configuration.Settings.SMTPSettings.User_Password != ti.strSmtpPass)
            {
                m_configurator.Configuration.Settings.SMTPSettings.User_Password = ti.strSmtpPass;
            }
            if (m_configurator.Configuration.Settings.SMTPSettings.UseSSL != ti.SmtpUseSSL)
            {
                m_configurator.Configuration.Settings.SMTPSettings.UseSSL = ti.SmtpUseSSL;
            }





            if (m_configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled != ti.bSaveHistory)
            {
                m_configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled = ti.bSaveHistory;
            }
            
            // The lookup runs after all settings are copied, so a newly created object and the
            // updated settings are written by the single Save below.
            bool res = FindMO(ti, m_configurator.Configuration.ConfigurationRoot);
            
            if (!res)
            {
                ManagedObject man_obj = new ManagedObject();
                man_obj.Name = ti.profileName;
                CreateFSProvider(man_obj);
                man_obj.TypeGUID = ml_MOTypeGuid.ToString();
                IManagedObjectTypeDescriptor ManObjDesc = ManagedObject.ManagedObjectTypeDescriptor(man_obj,
                    m_configurator.ProviderInterfaces(man_obj.ProviderReferences[0].ProviderName));
                man_obj.TypeName = ManObjDesc.TypeName;
                m_configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(man_obj);
                Trace.TraceInformation(strings.MsgNcmMOCreated);
            }
            UpdateMO(ti, m_configurator.Configuration.ConfigurationRoot);
            m_configurator.Save();


        }

        public void DeleteManagedObject(string NameManObj)
        {
        }

        /// <summary>
        /// Only managed objects directly under the configuration root are examined; objects in
        /// subfolders stay as they are. Both loops run backwards so that removing an entry does not
        /// shift the indexes still to be visited.
        /// </summary>
        public void Remove()
        {
            m_configurator = new ChangeReporterConfigurator();
            m_configurator.Load();

            for (int MOIndex = m_configurator.Configuration.ConfigurationRoot.ManagedObjects.Count - 1; MOIndex > -1; MOIndex--)
            {
                ManagedObject ManagedObj = m_configurator.Configuration.ConfigurationRoot.ManagedObjects[MOIndex];
                if (new Guid(ManagedObj.TypeGUID) != ml_MOTypeGuid)
                    continue;

                // Each reference whose provider maps into m_Collection_Of_Providers is removed,
                // and references of other providers are kept.
                for (int ProvIndex = ManagedObj.ProviderReferences.Count - 1; ProvIndex > -1; ProvIndex--)
                {
                    ProviderReference ProvRef = ManagedObj.ProviderReferences[ProvIndex];
                    sessioninterfaces.eSessionProvider eProvider = GetProviderTypeEnum(ProvRef.ProviderName);
                    if (m_Collection_Of_Providers.Contains(eProvider))
                    {
                        ManagedObj.ProviderReferences.Remove(ProvRef);
                    }
                }
                // An object left with no provider references is deleted. One that still has
                // another provider's reference stays, with only our provider removed.
                if (ManagedObj.ProviderReferences.Count == 0)
                {
                    m_configurator.Configuration.ConfigurationRoot.ManagedObjects.Remove(ManagedObj);
                }
            }

            m_configurator.Save();
            Trace.TraceInformation(strings.MsgNcmRunningConsoleRemoved);
        }

        /// <summary>
        /// Set by each entry method before use; GetProviderTypeEnum and UpdateMO rely on it being
        /// loaded.
        /// </summary>
        private ChangeReporterConfigurator m_configurator;
        private string m_Account_Name;
        /// <summary>
        /// Write-only. It should be set before ProcessStoringConfiguration or GetConf, since both
        /// read it for the delivery task and the managed object account.
        /// </summary>
        public string Account_Name
        {
            set
            {
                m_Account_Name = value;
            }
        }

        private string m_Account_Password;
        /// <summary>
        /// Write-only partner of Account_Name. It is encoded before going into the schedule
        /// settings and is assigned to managed objects in UpdateMO.
        /// </summary>
        public string Account_Password
        {
            set
            {
                m_Account_Password = value;
            }
        }
        /// <summary>
        /// The session providers this class owns. Its Count is the number of matching references
        /// UpdateMO expects, and Remove deletes only references of these providers.
        /// </summary>
        private List<sessioninterfaces.eSessionProvider> m_Collection_Of_Providers = new List<sessioninterfaces.eSessionProvider> { sessioninterfaces.eSessionProvider.FS };
        /// <summary>
        /// The fixed type GUID that marks the managed objects this class creates, finds, updates
        /// and removes.
        /// </summary>
        private Guid ml_MOTypeGuid = new Guid("{5C70E64C-50D4-4255-A51C-32D9A9170125}");

        #endregion
    }
}
