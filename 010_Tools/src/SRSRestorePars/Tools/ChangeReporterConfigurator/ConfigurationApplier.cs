/*
 * Restores report structure on a reporting server from the settings that a
 * ChangeReporterConfigurator holds. The constructor loads the configurator. Apply then reads the
 * parsed command-line arguments to choose a scope: every managed object in the configuration's
 * folder tree, one managed object found by display name, or one provider reference of that object.
 * Every scope ends in RestoreStructure(ProviderReference), which hands the reference to a
 * ReportStructureValidator and disposes of it afterwards. Progress is written through Trace.
 */
using System;
using System.Text;
using System.Diagnostics;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.SQLReportViewer;

/// <summary>
/// Summary description for ConfigurationApplier
/// </summary>
internal sealed class ConfigurationApplier
{
    private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator;
    private ConfigureArguments arguments;

    public ConfigurationApplier(ConfigureArguments args)
    {
        configurator = new ChangeReporterConfigurator();
        // The configuration is loaded once, here; the Configuration property and Apply both rely
        // on this load.
        configurator.Load();

        arguments = args;
    }

    public void Apply()
    {
        Trace.TraceInformation(StringTable.GetString(-2060407427));

        Folder root = Configuration.ConfigurationRoot;

        // The indexer is read without a ContainsKey check because ConfigureArguments rejects any
        // command line that lacks this same key.
        string objectName = arguments.Arguments[StringTable.GetString(-2060407471)];
        // If the value equals this fixed looked-up string, the whole tree below the root is
        // restored instead of one named object.
        if (objectName == StringTable.GetString(-2060407477))
        {
            Trace.TraceInformation(StringTable.GetString(-2060407483));

            RestoreStructureRecursively(root);
        }
        else
        {
            // Any other value is taken as a display name. The depth-first search returns the first
            // match, so a duplicate name deeper in the tree is never reached.
            ManagedObject managedObject = FindManagedObjectRecursively(root, objectName);
            // An unknown name stops Apply before anything is restored.
            if (managedObject == null)
            {
                string message = string.Format(StringTable.GetString(-2060407531), objectName);
                throw new ArgumentNullException(message);
            }

            // The provider key is optional. When it is absent, providerName stays null and every
            // provider reference of the object is restored.
            string providerName = (arguments.Arguments.ContainsKey(StringTable.GetString(-2060407328))) ? arguments.Arguments[StringTable.GetString(-2060407328)] : null;

            if (providerName == null || providerName == StringTable.GetString(-2060407477))
            {
                RestoreStructure(managedObject);
            }
            else
            {
                // Only the first provider reference whose ProviderName equals the given value is
                // restored.
                ProviderReference reference = managedObject.ProviderReferences.Find(delegate(ProviderReference query) { return query.ProviderName == providerName; });

                if (reference != null)
                {
                    RestoreStructure(reference);
                }
                else
                {
                    string message = string.Format(StringTable.GetString(-2060407344), providerName.ToString());
                    throw new ArgumentNullException(message);
                }
            }
        }

        Trace.TraceInformation(StringTable.GetString(-2060407389));
    }

    /// <summary>
    /// Runs a validator over one reference and returns its verdict; the using block disposes of the
    /// validator either way.
    /// </summary>
    private bool ValidateStructure(ProviderReference reference)
    {
        using (ReportStructureValidator validator = new ReportStructureValidator(reference))
        {
            return validator.ValidateStructure();
        }
    }

    /// <summary>
    /// Depth-first: the managed objects of a folder are restored before any of its subfolders are
    /// entered.
    /// </summary>
    private void RestoreStructureRecursively(Folder folder)
    {
        foreach (ManagedObject obj in folder.ManagedObjects)
        {
            RestoreStructure(obj);
        }

        foreach (Folder subfolder in folder.Folders)
        {
            RestoreStructureRecursively(subfolder);
        }
    }

    private void RestoreStructure(ManagedObject managedObject)
    {
        foreach (ProviderReference reference in managedObject.ProviderReferences)
        {
            RestoreStructure(reference);
        }

        // This line is traced only after every reference of the object has finished. An exception
        // from any reference skips it and propagates up to Apply.
        Trace.TraceInformation(StringTable.GetString(-2060407689) + managedObject.DisplayName + StringTable.GetString(-2060407715));
    }

    private void RestoreStructure(ProviderReference reference)
    {
        using (ReportStructureValidator validator = new ReportStructureValidator(reference))
        {
            // The OverwriteDataSource value comes from the reference's own SQL reporting settings,
            // so each reference can differ.
            validator.RestoreStructure(reference.SQLReportingSettings.OverwriteDataSource);
        }

        Trace.TraceInformation(StringTable.GetString(-2060407753) + reference.ProviderDisplayName + StringTable.GetString(-2060407715));
    }

    private ChangeReporterConfiguration Configuration
    {
        get { return configurator.Configuration; }
    }

    /// <summary>
    /// Despite the parameter name, the value is compared with managed object display names, not
    /// folder names. Returns null when nothing in the subtree matches.
    /// </summary>
    private ManagedObject FindManagedObjectRecursively(Folder folder, string folderName)
    {
        ManagedObject result = null;
        foreach (ManagedObject mo in folder.ManagedObjects)
        {
            if (mo.DisplayName == folderName)
            {
                return mo;
            }
        }

        foreach (Folder f in folder.Folders)
        {
            ManagedObject temp = FindManagedObjectRecursively(f, folderName);
            if (temp != null)
            {
                result = temp;

                // The search stops at the first subfolder subtree that yields a match.
                break;
            }
        }

        return result;
    }
}
