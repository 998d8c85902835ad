/*
 * Builds and saves the change-reporter configuration for one domain from the settings stored on a
 * scheduled task's command line. ProcessStoringConfiguration is the main path: it parses those
 * settings, may copy the injected account into the schedule settings, and copies the SMTP values.
 * It then ensures a managed object for the domain exists and pushes the task settings into its
 * provider configurations through UpdateMO. Remove and DeleteManagedObject strip this class's
 * providers or named objects from the root folder. Every entry point reloads `conf` before use and
 * saves it at the end, and GetProviderTypeEnum depends on that loaded `conf`.
 */
using PEN2ConsoleSynchronization.Properties;
using System;
using sessioninterfaces;
using EllaVan.ChangeReporterProviderInterfaces;
using PENLib;
using EllaVanLib.TaskScheduler;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.PENProvider.PENConfiguration;
using EllaVanLib;

namespace EllaVan.NMCSynchronizationClass
{
    using ChangeReporterConfigurator = EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator;

    public class NCM_Synchronization : IConsoleConfigurationSetup
    {
        #region attr
        /// <summary>
        /// The two provider kinds this class manages; UpdateMO uses its Count of 2 as the number of
        /// references a complete object should map to.
        /// </summary>
        private readonly List<eSessionProvider> lstProviders = new List<eSessionProvider> { eSessionProvider.MetaPENProvider, eSessionProvider.MetaPENADFamiliarProvider };

        private string _accountName;
        /// <summary>
        /// Kept as given; it is encoded only when written to the schedule settings, while UpdateMO
        /// copies it unencoded onto each matching managed object.
        /// </summary>
        private string _accountPassword;

        /// <summary>
        /// Replaced by a fresh load in each public entry point; GetProviderTypeEnum reads its
        /// MetaProviders, so it must be loaded before that method is called.
        /// </summary>
        private ChangeReporterConfigurator conf;

        enum SyncMode { Add, Update }

        /// <summary>
        /// ProcessStoringConfiguration assigns Update just before its only test, so the naming
        /// branch there runs on every call.
        /// </summary>
        private SyncMode Operation = SyncMode.Update;

        #endregion

        public void ProcessStoringConfiguration()
        {
            PENLib.SheduleTaskNames task_names = new PENLib.SheduleTaskNames();
            string able_sched_task_name = string.Empty;

            List<string> tasklist;
            sessioninterfaces.Shared_Methods.GetShedTaskRealName(false, task_names, string.Empty,
                                                                                 ref able_sched_task_name, out tasklist, true);

            // With more than one matching task the method stops here, before anything is loaded or
            // saved; zero or one task continues.
            if (tasklist.Count > 1)
            {
                Trace.TraceError(ResourceAccessor.too_many + task_names.MiddlePart);
                return;
            }

            CScheduledTaskMaster.SetJobName(able_sched_task_name);
            CTaskInfo ti = CTaskInfo.GetDefault();

            // Fills `ti` from the command line of the job named by SetJobName just above,
            // overriding the defaults from GetDefault.
            CmdLineParser.ParseParams(CScheduledTaskMaster.GetCmdLineParameters(), ref ti);

            conf = new ChangeReporterConfigurator();
            conf.Load();

            // Runs only when Account_Name was set. The task's account is read in its own try, so a
            // failure there leaves `accname` empty and still lets the update below run.
            if (!string.IsNullOrEmpty(_accountName))
            {
                var sched = new ScheduledTasks();

                var onlyreportsched = new List<string>(sched.GetTaskNames());

                var name = ResourceAccessor.EllaVanSecurityInfo + ConfigurationSettings.EllaVanManagamentConsoleName +
                              ResourceAccessor.AccountScriptsStorage;

                if (onlyreportsched.Contains(name))
                {
                    try
                    {
                        var tsk = sched.OpenTask(name);
                        string accname = string.Empty;
                        try
                        {
                            accname = tsk.AccountName;
                        }
                        catch (Exception exc)
                        {
                        }


                        // Credentials are written when either the task or the stored schedule
                        // settings has no account, so an existing pair on both sides is left
                        // alone.
                        if (string.IsNullOrEmpty(accname) || string.IsNullOrEmpty(conf.Configuration.Settings.ScheduleSettings.AccountName))
                        {
                            conf.Configuration.Settings.ScheduleSettings.AccountName = _accountName;
                            conf.Configuration.Settings.ScheduleSettings.AccountPassword = EllaVanLib.AD_Utils.EncodeString(_accountPassword);
                            // Applies the new account and encoded password to the report delivery
                            // task after the settings have been changed.
                            conf.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();

                            Trace.TraceInformation(ResourceAccessor.SetCreds);
                        }
                    }
                    catch (Exception exc)
                    {
                    }


                }
            }

            // The SMTP settings are overwritten from the task settings on every run, whether or
            // not credentials were applied above.
            conf.Configuration.Settings.SMTPSettings.FromAddress = ti.SmtpUserFrom;
            conf.Configuration.Settings.SMTPSettings.Port = ti.SmtpPort;
            conf.Configuration.Settings.SMTPSettings.ServerName = ti.SmtpServer;
            conf.Configuration.Settings.SMTPSettings.UseSSL = ti.SmtpUseSSL;
            conf.Configuration.Settings.SMTPSettings.UseSSLImpliced = ti.UseSSLImplicit;
            conf.Configuration.Settings.SMTPSettings.UserName = ti.SmtpUserName;
            conf.Configuration.Settings.SMTPSettings.UnencryptedUserPassword = ti.SmtpPass;
            conf.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked = ti.SmtpAuth;

            Trace.TraceInformation(ResourceAccessor.Setup_mails_correct);

            // The search walks the whole folder tree and matches on type GUID plus DisplayName
            // equal to the domain name.
            bool bPENProviderConfigured = Existing_MO_Found(ti, conf.Configuration.ConfigurationRoot);

            if (!bPENProviderConfigured)
            {
                var mo_pen = new ManagedObject();

                Operation = SyncMode.Update;
                if (Operation == SyncMode.Update)
                {
                    // The object's Name is the encoded form of the domain name. It is set before
                    // Create_Provider_Config_For_PEN_MO, which copies the Name into the new
                    // reference.
                    mo_pen.Name = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(ti.StrDomainName);
                    mo_pen.TypeGUID = "{0254941E-2DE9-4a09-8C2A-108D0323629A}";
                }

                Create_Provider_Config_For_PEN_MO(mo_pen);
                // The type descriptor is resolved through the provider named by the object's first
                // reference, and its TypeName is copied onto the object.
                IManagedObjectTypeDescriptor typeDesc = ManagedObject.ManagedObjectTypeDescriptor(mo_pen, conf.ProviderInterfaces(mo_pen.ProviderReferences[0].ProviderName));
                mo_pen.TypeName = typeDesc.TypeName;

                conf.Configuration.ConfigurationRoot.ManagedObjects.Add(mo_pen);
                Trace.TraceInformation(ResourceAccessor.CreateNewRoot);
            }

            // Runs for both new and existing objects and walks the tree, so every matching object
            // receives the current settings before the save.
            UpdateMO(ti, conf.Configuration.ConfigurationRoot);

            conf.Save();
            Trace.TraceInformation(ResourceAccessor.Configuration_FIle_SAVED);
        }

        /// <summary>
        /// Write-only; an unset value is null, which skips the scheduled-task branch and is stored
        /// as the account by UpdateMO.
        /// </summary>
        public string Account_Name
        {
            set { _accountName = value; }
        }
        public string Account_Password
        {
            set { _accountPassword = value; }
        }

        #region IConsoleConfigurationSetup Members


        public void Remove()
        {
            conf = new ChangeReporterConfigurator();
            conf.Load();

            // Walks the root folder backwards so removing an object does not shift the indexes
            // still to be visited; subfolders are not searched.
            for (int i = conf.Configuration.ConfigurationRoot.ManagedObjects.Count - 1; i > -1; i--)
            {
                ManagedObject mo = conf.Configuration.ConfigurationRoot.ManagedObjects[i];
                if (mo.TypeGUID == "{0254941E-2DE9-4a09-8C2A-108D0323629A}" ||
                    mo.TypeGUID == "{C30ECA13-9E2E-4a57-9CCC-6DB7749F8AAA}")
                {

                    // Removes only references that map to this class's provider kinds; references
                    // to other providers stay.
                    for (int j = mo.ProviderReferences.Count - 1; j > -1; j--)
                    {
                        ProviderReference pr = mo.ProviderReferences[j];

                        var providerEnum = GetProviderTypeEnum(pr.ProviderName);
                        if (lstProviders.Contains(providerEnum))
                            mo.ProviderReferences.Remove(pr);
                    }

                    // An object of either type with no references left is dropped, including one
                    // that had none to begin with.
                    if (mo.ProviderReferences.Count == 0)
                        conf.Configuration.ConfigurationRoot.ManagedObjects.Remove(mo);
                }


            }

            conf.Save();

            Trace.TraceInformation(ResourceAccessor.RemoveMo);
        }


        #endregion


        /// <summary>
        /// Maps a provider display name to the enum by casting its ProviderOrder. For example, an
        /// order of 3 gives the member whose value is 3, or an unnamed enum value if none has it.
        /// Names not in MetaProviders give MetaDefaultProvider.
        /// </summary>
        public eSessionProvider GetProviderTypeEnum(string provDisplayName)
        {
            if (conf.MetaProviders.Keys.Contains(provDisplayName))
            {
                int order = conf.MetaProviders[provDisplayName].ProviderOrder;
                var ret = (eSessionProvider)order;
                return ret;
            }

            return eSessionProvider.MetaDefaultProvider;
        }


        /// <summary>
        /// Depth-first search that checks a folder's own objects before its subfolders and returns
        /// at the first match.
        /// </summary>
        private static bool Existing_MO_Found(CTaskInfo ti, Folder parFolder)
        {
            for (int i = 0; i < parFolder.ManagedObjects.Count; i++)
            {
                var mo = parFolder.ManagedObjects[i];
                if (mo.TypeGUID == "{0254941E-2DE9-4a09-8C2A-108D0323629A}" &&
                    mo.DisplayName == ti.StrDomainName)
                    return true;
            }

            foreach (Folder subfold in parFolder.Folders)
            {
                bool found = Existing_MO_Found(ti, subfold);
                if (found)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Updates every object in `parFolder` and its subfolders that has the type GUID and a
        /// DisplayName equal to the domain name.
        /// </summary>
        public void UpdateMO(CTaskInfo ti, Folder parFolder)
        {

            for (int i = 0; i < parFolder.ManagedObjects.Count; i++)
            {
                ManagedObject mo = parFolder.ManagedObjects[i];

                if (mo.TypeGUID == "{0254941E-2DE9-4a09-8C2A-108D0323629A}" && mo.DisplayName == ti.StrDomainName)
                {
                    bool foundPenProvider = false;
                    int enumcount = 0;
                    foreach (ProviderReference pr in mo.ProviderReferences)
                    {
                        var providerEnum = GetProviderTypeEnum(pr.ProviderName);
                        if ((providerEnum != eSessionProvider.MetaDefaultProvider) && lstProviders.Contains(providerEnum))
                        {
                            foundPenProvider = true;
                            enumcount++;
                        }
                    }

                    // Adds a default reference when fewer than both managed kinds are present and
                    // no reference already carries the default provider name. For example, an
                    // object with one MetaPENProvider reference gives enumcount 1 < 2, so it gets
                    // one unless a reference already has that name.
                    if ((!foundPenProvider || (enumcount < lstProviders.Count)) &&
                        !mo.ProviderReferences.Any(p => p.ProviderName == PenCommon.Consts.DefaultProviderDisplayName))
                    {
                        Create_Provider_Config_For_PEN_MO(mo);
                        Trace.TraceInformation(ResourceAccessor.RegCorrent);
                    }

                    // Overrides the default account on every matching object with the injected
                    // credentials, even when they are null.
                    mo.UseDefaultAccount = false;
                    mo.AccountName = _accountName;
                    mo.AccountPassword = _accountPassword;


                    foreach (ProviderReference pr in mo.ProviderReferences)
                    {
                        var providerEnum = GetProviderTypeEnum(pr.ProviderName);
                        if ((providerEnum != eSessionProvider.MetaDefaultProvider) && lstProviders.Contains(providerEnum))
                        {
                            var addrs = ti.LstAdminAddrs;
                            // Removes blank entries from the task's own admin list, going
                            // backwards so RemoveAt does not skip the next item. Later references
                            // and objects therefore see the cleaned list.
                            for (int rem = addrs.Count - 1; rem > -1; rem--)
                            {
                                string s = addrs[rem].ToString();
                                if (string.IsNullOrEmpty(s.Trim()))
                                {
                                    addrs.RemoveAt(rem);
                                }
                            }

                            // A new list is built for each reference, so no two configurations
                            // share the same MailAddress instances.
                            var lstMails = new List<MailAddress>();
                            foreach (var addr in addrs)
                            {
                                var mm = new MailAddress();
                                mm.Checked = true;
                                mm.Mail = (string) addr;
                                lstMails.Add(mm);
                            }

                            string serialized = pr.ProviderConfiguration;
                            // Only MetaPENProvider references are parsed and rebuilt from the task
                            // settings; other managed kinds get their existing text written back
                            // unchanged.
                            if (providerEnum == eSessionProvider.MetaPENProvider)
                            {
                                var configurator = new PENConfigurator();
                                configurator.Load(pr.ProviderConfiguration);

                                PENConfiguration configuration = configurator.Configuration;
                                configuration.MailAddresses = lstMails;

                                configuration._nDayExpPeriodNotify = ti.NDayExpPeriodNotify;
                                configuration.bCommercialControlsEnabled = ti.BCommercialControlsEnabled;
                                configuration.bFilterByAccountName = ti.BFilterByAccountName;
                                configuration.bFilterByOU = ti.BFilterByOU;
                                configuration.bFilterByGroup = ti.BFilterByGroup;
                                configuration.bIgnoreExpiredUsers = ti.BIgnoreExpiredUsers;
                                configuration.bIgnoreNextLogonChangePwdUsers = ti.BIgnoreNextLogonChangePwdUsers;
                                configuration.bIgnorePwdNeverExpUsers = ti.BIgnorePwdNeveExpUsers;
                                configuration.bIgnoreUsersWithoutEmails = ti.BIgnoreUsersWithoutEmails;
                                configuration.bNotifyAdmins = ti.BNotifyAdmins;
                                configuration.bNotifyUser = ti.BNotifyUser;
                                configuration.bSingleUsrExp = ti.BSingleUsrExp;

                                configuration.DayExpPeriodAdmNotify = ti.NDayExpPeriodAdmNotify;

                                configuration.SendSms = ti.SendSms;
                                configuration.strPropertyForEmailAdress = ti.StrPropertyForEmailAdress;
                                configuration.strProvider = ti.StrProvider;
                                configuration.nSMSDayExpPeriodNotify = ti.NSmsDayExpPeriodNotify;
                                configuration.bSMSSingleUsrExp = ti.BSmsSingleUsrExp;
                                configuration.lstOUs = ti.LstOUs;
                                configuration.lstGroups = ti.LstGroups;
                                configuration.lstUsersWildcards = ti.LstUsersWildcards;
                                configuration.nManMAXPwdAge = ti.NManMaxPwdAge;

                                configuration.isWorkOnlyWithFineGrandedPolicies = ti.IsWorkOnlyWithFineGrandedPolicies;
                                configuration.credsCredentials = ti.Credentials;

                                configuration.StrAlterFrom = ti.StrAlterFrom;
                                configuration.BUseAlterFromAddress = ti.BUseAlterFromAddress;
                                configuration.bNotifyManagers = ti.BNotifyManagers;
                                configuration.TrackExpiringUsers = ti.TrackExpiringUsers;
                                configuration.BSingleAccountExp = ti.BSingleAccountExp;
                                configuration.nDayAccountExpPeriod = ti.nDayAccountExpPeriod;
                                // Serializes the updated configuration so it replaces the
                                // reference's stored text below.
                                serialized = configurator.Save();
                            }

                            pr.ProviderConfiguration = serialized;
                        }
                    }
                }
            }

            // Recursion lets objects in nested folders receive the same update as those in the
            // root.
            foreach (Folder subfold in parFolder.Folders)
            {
                UpdateMO(ti, subfold);
            }
        }



        /// <summary>
        /// Builds a reference under the default provider display name with the PEN configurator's
        /// default configuration, marked as filled by the user. The object's Name must already be
        /// set because the reference copies it.
        /// </summary>
        private static void Create_Provider_Config_For_PEN_MO(ManagedObject mo_pen)
        {
            var pr = new ProviderReference();
            pr.ProviderName = PenCommon.Consts.DefaultProviderDisplayName;
            pr.IsFilledByUser = true;
            pr.ManagedObjectName = mo_pen.Name;

            var configurator = new PENConfigurator();
            pr.ProviderConfiguration = configurator.DefaultConfiguration;

            mo_pen.ProviderReferences.Add(pr);
        }

        /// <summary>
        /// Removes every root-level object of either type whose Name equals `nameManObj` exactly.
        /// The file is saved even if nothing matched.
        /// </summary>
        public void DeleteManagedObject(string nameManObj)
        {
            conf = new ChangeReporterConfigurator();
            conf.Load();

            for (int i = conf.Configuration.ConfigurationRoot.ManagedObjects.Count-1; i > -1; i--)
            {
                var mo = conf.Configuration.ConfigurationRoot.ManagedObjects[i];
                // The backward loop lets several objects with the same name be removed in one pass
                // without skipping any.
                if (mo.TypeGUID == "{0254941E-2DE9-4a09-8C2A-108D0323629A}" ||
                    mo.TypeGUID == "{C30ECA13-9E2E-4a57-9CCC-6DB7749F8AAA}")
                {
                    if (mo.Name == nameManObj)
                        conf.Configuration.ConfigurationRoot.ManagedObjects.Remove(mo);
                }    
            
            }

            conf.Save();

            // The name is passed as a format argument to the resource message.
            Trace.TraceInformation(ResourceAccessor.RemovedManObj, nameManObj);
        }
    }
}
