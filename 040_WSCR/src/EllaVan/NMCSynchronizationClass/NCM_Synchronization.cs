using System;
using System.Collections.Generic;
using System.Diagnostics;
using EllaVan.ChangeReporterConfigurator;
using SCMLib.TaskInfo.Version2;

namespace EllaVan.NMCSynchronizationClass
{
    /// <summary>
    /// The SCCR console synchronization: stores a profile of the server configuration change reporter in the console's
    /// configuration, as the managed object of that name with the SCCR provider and the account its tasks run under.
    /// </summary>
    public class NCM_Synchronization
    {
        /// <summary>The account of a managed object's scheduled tasks.</summary>
        public class AccountInfo
        {
            public string account = string.Empty;
            public string password = string.Empty;
            public bool useDefaultAccount;
        }

        public void ProcessStoringConfiguration(CTaskInfo taskInfo, AccountInfo account, ChangeReporterConfigurator.ChangeReporterConfigurator config)
        {
            string displayName = CTaskInfo.UnenscapeProfileName(taskInfo.profileName);
            ManagedObject managedObject = Find(config.Configuration.ConfigurationRoot, displayName);
            if (managedObject == null)
            {
                managedObject = new ManagedObject();
                managedObject.Name = ManagedObjectNameConvertor.InternalName(displayName);
                config.Configuration.ConfigurationRoot.ManagedObjects.Add(managedObject);
                Trace.TraceInformation("Managed object {0} added to the configuration", displayName);
            }
            if (!managedObject.ProviderReferences.Exists(p => string.Equals(p.ProviderName, SCMLib.ResourcesEx.WSCR_PROVIDER_INST_PATH, StringComparison.OrdinalIgnoreCase)))
            {
                ProviderReference reference = new ProviderReference();
                reference.ProviderName = SCMLib.ResourcesEx.WSCR_PROVIDER_INST_PATH;
                reference.ManagedObjectName = taskInfo.profileName;
                managedObject.ProviderReferences.Add(reference);
            }
            if (account != null)
            {
                managedObject.AccountName = account.account;
                managedObject.AccountPassword = account.password;
                managedObject.UseDefaultAccount = account.useDefaultAccount;
            }
        }

        private static ManagedObject Find(Folder folder, string displayName)
        {
            if (folder == null)
                return null;
            ManagedObject found = folder.ManagedObjects.Find(mo => string.Equals(mo.DisplayName, displayName, StringComparison.OrdinalIgnoreCase));
            foreach (Folder child in folder.Folders)
                found = found ?? Find(child, displayName);
            return found;
        }
    }
}
