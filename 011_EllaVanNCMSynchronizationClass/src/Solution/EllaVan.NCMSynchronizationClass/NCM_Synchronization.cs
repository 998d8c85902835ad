 /*
  * Keeps the change reporter configuration in step with the profile of an NCM scheduled task.
  * ProcessStoringConfiguration finds the job by its scheduled task and loads that task's profile.
  * It copies the profile's repository and SMTP settings into the configuration and makes sure a
  * computer-collection managed object named after the profile exists with an ELM provider
  * reference. UpdateMO then rewrites the ELM and shared configuration of matching objects across
  * the folder tree, and the configuration is saved. DeleteManagedObject and Remove follow the same
  * load, change and save path to drop ELM references, and they remove objects left with none.
  * ProcessStoringConfiguration, DeleteManagedObject and Remove each create and load
  * m_CRConfigurator themselves, while GetProviderTypeEnum and UpdateMO need it loaded first.
  */
 using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;

using EllaVan.ELMChangeReporterProvider;

using EllaVan.ComputerCollectionCRProviderType;

using EllaVanLib.TaskScheduler;
using ELMLib;

using sessioninterfaces;
using sessioninterfaces.ComputerCollectionTypes;



namespace EllaVan.NMCSynchronizationClass
{
    using ChangeReporterConfigurator = EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator;
    using TaskInfo = ELMLib.TaskInfo;

    public class NCM_Synchronization : IConsoleConfigurationSetup
    {
        public NCM_Synchronization()
        {
            // Only ELM counts as an NCM provider here; UpdateMO and Remove test references against
            // this list, and UpdateMO compares its size with the number of matching references.
            m_NCMProvidersList = new List<eSessionProvider> { eSessionProvider.ELM };
            // Every managed object this class creates, finds, updates or deletes is compared
            // against this computer-collection type.
            m_AccountDiscoveryMOType = EllaVan.ManagedObjectTypes.ManagedObjectGUID.ComputerCollectionGuid;
        }

        /// <summary>
        /// Null until ProcessStoringConfiguration, DeleteManagedObject or Remove creates and loads
        /// it; GetProviderTypeEnum dereferences it, so UpdateMO and GetProviderTypeEnum need one of
        /// those calls to have run first.
        /// </summary>
        private ChangeReporterConfigurator m_CRConfigurator;
        private List<eSessionProvider> m_NCMProvidersList;
        private Guid m_AccountDiscoveryMOType;

        /// <summary>
        /// Credentials for the report delivery task; ProcessStoringConfiguration does nothing at
        /// all while AccountName is null or empty, so it must be set first.
        /// </summary>
        public string AccountName = "";
        public string Accpass = "";

        /// <summary>
        /// Maps a provider display name to the enum by casting the ProviderOrder of its
        /// MetaProviders entry; a name with no entry yields the enum value 0. Callers compare the
        /// result with eSessionProvider.none and with m_NCMProvidersList.
        /// </summary>
        public eSessionProvider GetProviderTypeEnum(string prov_display_name)
        {
            if (m_CRConfigurator.MetaProviders.Keys.Contains(prov_display_name))
            {
                int nProviderType = m_CRConfigurator.MetaProviders[prov_display_name].ProviderOrder;
                eSessionProvider prov_type = (eSessionProvider)nProviderType;
                return prov_type;
            }

            return (eSessionProvider)(0);
        }



        /// <summary>
        /// Each early return below comes before Save, so an ambiguous job or an empty profile
        /// leaves the stored configuration untouched.
        /// </summary>
        public void ProcessStoringConfiguration()
        {

            if (!string.IsNullOrEmpty(AccountName))
            {
                Trace.TraceInformation("ProcessStoringConfiguration");

                ELMLib.SheduleTaskNames safeAccName = new ELMLib.SheduleTaskNames();

                string jobGUIDName = string.Empty;
                List<string> detectedTaskNames;

                // Fills jobGUIDName and the list of scheduled task names found for this job.
                sessioninterfaces.Shared_Methods.GetShedTaskRealName (false, safeAccName, string.Empty, ref jobGUIDName, out detectedTaskNames, true);
                Trace.TraceInformation("ProcessStoringConfiguration");

                string result = "";
                foreach (string name in detectedTaskNames)
                {
                    result = name;
                    Trace.TraceInformation(result);
                }

                // Two or more matching tasks make the job ambiguous and the method stops; zero or
                // one match continues.
                if (detectedTaskNames.Count > 1)
                {
                    Trace.TraceError("Found multiple tasks with NCM job id " + safeAccName.MiddlePart);
                    return;
                }

                // The command-line parameters read next are taken after this job name is set, and
                // the profile name is parsed out of them.
                CScheduledTaskMaster.SetJobName(jobGUIDName);

                Trace.TraceInformation("jobGUIDName = " + jobGUIDName);
                Trace.TraceInformation("CmdLine = " + CScheduledTaskMaster.GetCmdLineParameters());
                Trace.TraceInformation("ProfileName is " + CmdLineParser.GetProfileName(CScheduledTaskMaster.GetCmdLineParameters()));

                ELMLib.TaskInfo taskInfo = ELMLib.TaskInfo.Load(CmdLineParser.GetProfileName(CScheduledTaskMaster.GetCmdLineParameters()));
                Trace.TraceInformation("taskInfo.Profile is " + taskInfo.Profile);

                // Without a profile name no managed object can be matched or created, so nothing
                // is saved.
                if (String.IsNullOrEmpty(taskInfo.Profile))
                {
                    Trace.TraceError("ProcessStoringConfiguration - profile name is empty");
                    return;
                }


                // A fresh configuration is loaded on each call; all changes below are applied to
                // it and written by the single Save at the end.
                m_CRConfigurator = new ChangeReporterConfigurator();
                m_CRConfigurator.Load();

                if (!string.IsNullOrEmpty(AccountName))
                {
                    Trace.TraceInformation("ProcessStoringConfiguration - Strt to Upd daily task");

                    EllaVanLib.TaskScheduler.ScheduledTasks sto = new EllaVanLib.TaskScheduler.ScheduledTasks();

                    List<string> taskNameList = new List<string>(sto.GetTaskNames()); 
                                        
                    // The delivery task name is built from the console name, and the account is
                    // only updated when a task with exactly this name exists.
                    string RenewedDeliveryTaskName = "ellavan_" + EllaVan.ChangeReporterConfigurator.ConfigurationSettings.EllaVanManagamentConsoleName + " Standard Report - standard report";
                    if (taskNameList.Contains(RenewedDeliveryTaskName))
                    {
                        // Any failure opening or updating the task is swallowed, so the settings
                        // copy below still runs.
                        try
                        {
                            EllaVanLib.TaskScheduler.Task task = sto.OpenTask(RenewedDeliveryTaskName);

                            string accountName = string.Empty;

                            // Reading the task's account may throw; that case is treated as no
                            // account.
                            try
                            {
                                accountName = task.AccountName;
                            }
                            catch { }
                             
                            // Credentials are written when either side is empty: a task with an
                            // account but empty stored schedule settings is still given
                            // AccountName and the encoded Accpass, then the delivery task is
                            // refreshed from them.
                            if((string.IsNullOrEmpty (accountName)) || (string.IsNullOrEmpty (m_CRConfigurator.Configuration.Settings.ScheduleSettings.AccountName)))
                            {
                                m_CRConfigurator.Configuration.Settings.ScheduleSettings.AccountName = AccountName;
                                m_CRConfigurator.Configuration.Settings.ScheduleSettings.AccountPassword = EllaVanLib.AD_Utils.EncodeString(Accpass);
                                m_CRConfigurator.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();
                                Trace.TraceInformation ("ProcessStoringConfiguration - finished to Upd the task");

                            }
                        }
                        catch  {}
                    }

                }

                // Each repository and SMTP setting is copied from the task profile only when it
                // differs from the stored value.
                if (m_CRConfigurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod != taskInfo.LongArchivingPeriod)
                {
                     m_CRConfigurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod = taskInfo.LongArchivingPeriod;
                }

                if (m_CRConfigurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled != taskInfo.UseLongArchiving)
                {
                    m_CRConfigurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriodEnabled = taskInfo.UseLongArchiving;
                }
                if (m_CRConfigurator.Configuration.Settings.RepositorySettings.StoreDataPath != taskInfo.CommonRepositoryPath)
                {
                    m_CRConfigurator.Configuration.Settings.RepositorySettings.StoreDataPath = taskInfo.CommonRepositoryPath;
                }

 
                // From address and server are compared after trimming, so a difference in
                // surrounding spaces alone keeps the stored value, while a real change is stored
                // untrimmed.
                if (m_CRConfigurator.Configuration.Settings.SMTPSettings.FromAddress.Trim() != taskInfo.SmtpSettings.From.Trim())
                {
                    m_CRConfigurator.Configuration.Settings.SMTPSettings.FromAddress = taskInfo.SmtpSettings.From;
                }

                if (m_CRConfigurator.Configuration.Settings.SMTPSettings.ServerName.Trim() != taskInfo.SmtpSettings.Server.Trim())
                {
                    m_CRConfigurator.Configuration.Settings.SMTPSettings.ServerName = taskInfo.SmtpSettings.Server;
                }

                if (m_CRConfigurator.Configuration.Settings.SMTPSettings.Port != taskInfo.SmtpSettings.Port)
                {
                    m_CRConfigurator.Configuration.Settings.SMTPSettings.Port = taskInfo.SmtpSettings.Port;
                }

                if (m_CRConfigurator.Configuration.Settings.SMTPSettings.UseSSL != taskInfo.SmtpSettings.UseSSL)
                {
                    m_CRConfigurator.Configuration.Settings.SMTPSettings.UseSSL = taskInfo.SmtpSettings.UseSSL;
                }

                if (m_CRConfigurator.Configuration.Settings.SMTPSettings.UseSSLImpliced != taskInfo.SmtpSettings.UseSSLImplicit)
                {
                    m_CRConfigurator.Configuration.Settings.SMTPSettings.UseSSLImpliced = taskInfo.SmtpSettings.UseSSLImplicit;
                }

                if (m_CRConfigurator.Configuration.Settings.SMTPSettings.UserName != taskInfo.SmtpSettings.Login)
                {
                    m_CRConfigurator.Configuration.Settings.SMTPSettings.UserName = taskInfo.SmtpSettings.Login;
                }

                if (m_CRConfigurator.Configuration.Settings.SMTPSettings.FIPSUnencryptedUserPassword != taskInfo.SmtpSettings.Password)
                {
                    m_CRConfigurator.Configuration.Settings.SMTPSettings.FIPSUnencryptedUserPassword = taskInfo.SmtpSettings.Password;
                }
                
                if (m_CRConfigurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked != taskInfo.SmtpSettings.UseAuthentication)
                {
                    m_CRConfigurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked = taskInfo.SmtpSettings.UseAuthentication;
                }

                // Searches the whole folder tree, so an object of the right type and name in any
                // subfolder prevents a duplicate from being created.
                bool HasProfile = HasMOWithSpecifiedProfile(taskInfo, m_CRConfigurator.Configuration.ConfigurationRoot);
                Trace.TraceInformation("Has MO with specified profile = " + HasProfile);

                if (!HasProfile)
                {

                    Trace.TraceInformation("Should be new MO created with Profile name = " + taskInfo.Profile);

                    // New objects always go into the root folder.
                    ManagedObject mo = new ManagedObject();
                    mo.Name = taskInfo.Profile;
                    // Added before the type descriptor lookup: the new object has no other
                    // reference, so ProviderReferences[0] below is this ELM entry. Its Name is set
                    // first because the reference records it.
                    AddELMProviderReferenceToManagedObject(mo);
                    
                    // Format "B" writes the GUID in braces with hyphens.
                    mo.TypeGUID = m_AccountDiscoveryMOType.ToString("B");
                    IManagedObjectTypeDescriptor moTypeDescriptor = ManagedObject.ManagedObjectTypeDescriptor(mo, m_CRConfigurator.ProviderInterfaces(mo.ProviderReferences[0].ProviderName));
                    mo.TypeName = moTypeDescriptor.TypeName;
                    m_CRConfigurator.Configuration.ConfigurationRoot.ManagedObjects.Add(mo);
                    Trace.TraceInformation("New MO shoud be created");
                }
                // Runs for new and existing objects alike, so a newly created object is filled
                // with the profile's ELM and shared settings before Save.
                UpdateMO (taskInfo, m_CRConfigurator.Configuration.ConfigurationRoot);
                m_CRConfigurator.Save();

                Trace.TraceInformation("ELMNCMSynchronization.NCM_Synchronization.ProcessStoringConfiguration() - finished");

            }
        }


        /// <summary>
        /// Depth-first search: the folder's own objects are checked before its subfolders, and the
        /// first object matching both the type GUID and the profile Name ends the search.
        /// </summary>
        private bool HasMOWithSpecifiedProfile(TaskInfo taskInfo, Folder folder)
        {
            bool retval = false;

            for (int i = 0; i < folder.ManagedObjects.Count; i++)
            {
                ManagedObject mo = folder.ManagedObjects[i];
                
                if ((mo.ManagedObjectTypeGUID == m_AccountDiscoveryMOType) && (mo.Name == taskInfo.Profile))
                {
                    return true;
                }
            }

            foreach (Folder child in folder.Folders)
            {
                retval = HasMOWithSpecifiedProfile(taskInfo, child);
                if (retval) return true;

            }

            return retval;

        }






        /// <summary>
        /// Updates every object in par_Folder and its subfolders whose type matches and whose Name
        /// equals ti.Profile, not just the first; each one's ELM configuration and shared discovery
        /// objects are rewritten from ti.
        /// </summary>
        public void UpdateMO(TaskInfo ti, Folder par_Folder)
        {
            ProviderReference isRefByRef = null;
            eSessionProvider prov_type = eSessionProvider.none;

            for (int i = 0; i < par_Folder.ManagedObjects.Count; i++)
            {
                ManagedObject mo = par_Folder.ManagedObjects[i];

                if ((mo.ManagedObjectTypeGUID == this.m_AccountDiscoveryMOType) && (mo.Name == ti.Profile))
                {
                    bool ispresent = false;
                    // Counts references, not distinct provider types, so two ELM references give
                    // 2.
                    int ellavan_providers_counter = 0;

                    foreach (ProviderReference provider_ref in mo.ProviderReferences)
                    {
                        isRefByRef = provider_ref;

                        prov_type = this.GetProviderTypeEnum(isRefByRef.ProviderName);

                        if (prov_type == eSessionProvider.none) continue;

                        if (this.m_NCMProvidersList.Contains(prov_type))
                        {
                            ellavan_providers_counter++;
                            ispresent = true;
                        }
                    }

                    // With the list holding only ELM, one ELM reference gives a counter of 1, not
                    // less than 1, so nothing is added; with none, an ELM reference is added. The
                    // add is still skipped if a reference named "ELM" exists.
                    if ((ispresent == false) || (ellavan_providers_counter < this.m_NCMProvidersList.Count))
                    {
                        AddELMProviderReferenceToManagedObject(mo);
                        ispresent = true;
                        Trace.TraceInformation("Was added providers references");
                    }


                    // Second pass, so a reference added just above is configured as well.
                    foreach (ProviderReference provider_ref in mo.ProviderReferences)
                    {
                        prov_type = GetProviderTypeEnum(provider_ref.ProviderName);

                        if ((prov_type != eSessionProvider.none) && (this.m_NCMProvidersList.Contains(prov_type)))
                        {
                            ArrayList taskNotificationsToUselist = null;

                            // Copied so blank entries can be dropped without changing ti's own
                            // list.
                            taskNotificationsToUselist = new ArrayList(ti.SmtpSettings.Emails);

                            // Walks backwards so RemoveAt does not shift entries not yet visited;
                            // for example ["a", " ", ""] ends as ["a"].
                            for (int ii = taskNotificationsToUselist.Count - 1; ii > -1; ii--)
                            {
                                string notific = taskNotificationsToUselist[ii].ToString();
                                if (string.IsNullOrEmpty(notific.Trim()))
                                {
                                    taskNotificationsToUselist.RemoveAt(ii);
                                }
                            }

                            List<MailAddress> mails = new List<MailAddress>();

                            foreach (object mailaddr in taskNotificationsToUselist)
                            {
                                EllaVan.ChangeReporterProviderInterfaces.MailAddress mailobj = new EllaVan.ChangeReporterProviderInterfaces.MailAddress();
                                // Every address taken from the profile is marked checked.
                                mailobj.Checked = true;
                                mailobj.Mail = (string)mailaddr;

                                mails.Add(mailobj);
                            }

                            // Stays empty unless the ELM branch below runs, and is written to the
                            // reference in either case.
                            string providersconfforwrite = string.Empty;


                            if (prov_type == eSessionProvider.ELM)
                            {
                                ELMConfigurator is1 = new ELMConfigurator();
                                is1.Load(provider_ref.ProviderConfiguration);

                                ELMConfiguration elmconfiguration = is1.Configuration;

                                if (elmconfiguration.UseAgents != ti.UseAgents)
                                {
                                    elmconfiguration.UseAgents = ti.UseAgents;
                                }

                                // DailyReportTime is a time of day kept as an offset from
                                // DateTime.MinValue; for example 18:30 gives 0001-01-01 18:30.
                                elmconfiguration.MergingTime = DateTime.MinValue.Add(ti.DailyReportTime);

                                // Replaces the provider's address list rather than merging with
                                // it.
                                elmconfiguration.MailAddresses = mails;

                                providersconfforwrite = is1.Save();
                            }


                            provider_ref.ProviderConfiguration = providersconfforwrite;

                        }
                    }


                    {
                        // Shared configuration is rewritten once for each matching object, after
                        // its provider references.
                        ComputerCollectionConfigurator is2 = new ComputerCollectionConfigurator();
                        is2.Load(mo.SharedProviderConfiguration);

                        List<Platform> nativeTargetArray = FindAdaptiveTaskTargets();

                        SharedObjectFilter t = new SharedObjectFilter(nativeTargetArray.ToArray());
                        // The objects the filter returns for the syslog and File System platforms
                        // are removed from the configuration, and then the profile's shared object
                        // list is appended.
                        List<DiscoverySharedObject> unsupportedSharedObjects = t.FilterSupportedSharedObjects(is2.Configuration.DiscoverySharedObjects);
                        foreach (DiscoverySharedObject some in unsupportedSharedObjects)
                        {
                            is2.Configuration.DiscoverySharedObjects.Remove(some);
                        }

                        is2.Configuration.DiscoverySharedObjects.AddRange(ti.SharedObjectList);

                        mo.SharedProviderConfiguration = is2.Save();
                    }

                }

            }

            // Recurses after this folder's own objects, so matches nested at any depth are updated
            // too.
            foreach (Folder folder in par_Folder.Folders)
            {
                UpdateMO(ti, folder);
            }
        }



        /// <summary>
        /// Builds the platform set for the shared object filter: every syslog platform plus any
        /// platform named "File System".
        /// </summary>
        private List<Platform> FindAdaptiveTaskTargets()
        {
            PlatformCollection platforms = PlatformCollection.Load();
            List<Platform> var = new List<Platform>();

            foreach (Platform ptform in platforms)
            {
                if ((ptform.IsSyslog) || (ptform.Name == "File System"))
                    var.Add(ptform);
            }

            return var;
        }

  

        /// <summary>
        /// Holds the name IsELMReference compares against, since a Predicate receives only the
        /// item; AddELMProviderReferenceToManagedObject assigns it before each Find. Being static,
        /// it is shared by all instances.
        /// </summary>
        private static string sELM = string.Empty;
        
        
        /// <summary>
        /// Matches a reference whose ProviderName equals sELM.
        /// </summary>
        private static bool IsELMReference(ProviderReference fm)
        {
            ProviderReference reference = fm;

            if (reference.ProviderName == sELM)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds an ELM reference with the default ELM configuration, named after mo, unless mo
        /// already holds a reference whose ProviderName is "ELM"; calling it twice therefore adds
        /// at most one.
        /// </summary>
        static void AddELMProviderReferenceToManagedObject(ManagedObject mo)
        {
            ProviderReference rEF = new ProviderReference();
            rEF.IsFilledByUser = true;
            rEF.ProviderName = "ELM";
            rEF.ManagedObjectName = mo.Name;
            ELMConfigurator rlmaconf;
            rlmaconf = new ELMConfigurator();

            rEF.ProviderConfiguration = rlmaconf.DefaultConfiguration;
            // Must be assigned before the Find below, which reads it through IsELMReference.
            sELM = rEF.ProviderName;
            if (mo.ProviderReferences.Find(new Predicate<ProviderReference>(IsELMReference)) == null)
            {
                mo.ProviderReferences.Add(rEF);
            }
        }


        /// <summary>
        /// NameManObj arrives encoded and is converted before matching. The result of the search is
        /// not checked, so the configuration is saved and the success trace written even when no
        /// object matched.
        /// </summary>
        public void DeleteManagedObject(string NameManObj)
        {
            m_CRConfigurator = new ChangeReporterConfigurator();
            m_CRConfigurator.Load();

            DeleteMOFrom_nameSuppliedFolder(sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(NameManObj), m_CRConfigurator.Configuration.ConfigurationRoot);

            m_CRConfigurator.Save();

            Trace.TraceInformation("Managed Object {0} deleted successfully", NameManObj);

        }



        /// <summary>
        /// Matches on the parsed TypeGUID and on DisplayName, not the Name used when storing. Only
        /// the first match in a depth-first search is handled: its ELM reference is removed, and
        /// the object is released and removed only if no references remain. Returns true once a
        /// match is found, even if the object stays, which stops the search.
        /// </summary>
        private bool DeleteMOFrom_nameSuppliedFolder(string NameManObj, Folder par_Folder)
        {

            for (int i = 0; i < par_Folder.ManagedObjects.Count; i++)
            {
                ManagedObject managedObject = par_Folder.ManagedObjects[i];

                if ((new Guid(managedObject.TypeGUID) == m_AccountDiscoveryMOType) && (managedObject.DisplayName == NameManObj))
                {
                    bool result = false;

                    RemoveProviderReferenceByProviderOrder(managedObject, eSessionProvider.ELM, out result);

                    if (result)
                    {
                        managedObject.Release();
                        par_Folder.ManagedObjects.Remove(managedObject);
                    }

                    return true;
                }


            }

            foreach (Folder folder in par_Folder.Folders)
            {
                bool ret = DeleteMOFrom_nameSuppliedFolder(NameManObj, folder);
                if (ret) return true;
            }

            return false;
        }

        /// <summary>
        /// Releases and removes the first reference whose ProviderOrder equals iTyp, if any. result
        /// is true when the object is left with no references, which also holds if it had none to
        /// begin with.
        /// </summary>
        private static void RemoveProviderReferenceByProviderOrder(ManagedObject managedObject, eSessionProvider iTyp, out bool result)
        {
            ProviderReference ioRef;
            ioRef = managedObject.ProviderReferences.Find(delegate(ProviderReference preReff) { return preReff.ProviderOrder == iTyp; });
            if (ioRef != null)
            {
                ioRef.Release();
                managedObject.ProviderReferences.Remove(ioRef);
            }

            if (managedObject.ProviderReferences.Count == 0)
            {
                result = true;
                return;
            }
            result = false;
            return;
        }


        /// <summary>
        /// Strips NCM provider references from the computer-collection objects in the root folder
        /// only; subfolders are not visited. Objects left with no references are removed, then the
        /// configuration is saved.
        /// </summary>
        public void Remove()
        {
            m_CRConfigurator = new ChangeReporterConfigurator();
            m_CRConfigurator.Load();

            // Iterates backwards so removing an object does not skip the next one; the inner loop
            // over references does the same.
            for (int i = m_CRConfigurator.Configuration.ConfigurationRoot.ManagedObjects.Count - 1; i > -1; i--)
            {
                ManagedObject mo = m_CRConfigurator.Configuration.ConfigurationRoot.ManagedObjects[i];

                if (mo.ManagedObjectTypeGUID == m_AccountDiscoveryMOType)
                {
                    for (int j = mo.ProviderReferences.Count - 1; j > -1; j--)
                    { 
                        ProviderReference provider_ref = mo.ProviderReferences[j];
                        eSessionProvider prov_type = GetProviderTypeEnum(provider_ref.ProviderName);

                        // A reference whose name has no MetaProviders entry maps to enum value 0
                        // and is removed only if that value is in the list.
                        if (this.m_NCMProvidersList.Contains(prov_type))
                        {
                            mo.ProviderReferences.Remove (provider_ref);
                        }

                    }

                    if (mo.ProviderReferences.Count == 0)
                    {
                        m_CRConfigurator.Configuration.ConfigurationRoot.ManagedObjects.Remove(mo);
                    }



                }

            }

            m_CRConfigurator.Save();

            System.Diagnostics.Trace.TraceInformation("ProcessRemoveConfiguration() - finished");


        }


        

        /// <summary>
        /// Write-only setter for the AccountName field read by ProcessStoringConfiguration.
        /// </summary>
        public string Account_Name
        {
            set 
            {
                AccountName = value;
            }
        }

        /// <summary>
        /// Write-only setter for Accpass, which is kept as given and encoded only when copied into
        /// the schedule settings.
        /// </summary>
        public string Account_Password
        {
            set 
            {
                Accpass = value;
            }


            }

        }
    }
