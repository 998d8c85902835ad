/*
 * Adds a managed object to a folder, either from a new-object wizard or as an existing object,
 * then wires up its providers, persists the configuration and runs provider post-creation actions.
 * Both public entry points lead to ManagedObjectAccepted, which does its steps in a fixed order
 * under a wait cursor: add to the folder, update each provider reference and set its account, save
 * the configurator, look up the scheduled task, run post-creation actions, and finally invoke the
 * caller's added callback. Failures are reported through the caller's error callback instead of
 * being thrown.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ManagedObjectTypes;
using EllaVan.ProviderInteropController;
using EllaVanLib.TaskScheduler;
using EllaVanLib.Controls;

using sessioninterfaces;


static class ManagedObjectCreation
{
    /// <summary>
    /// Invoked once the object has been added and saved, so the caller can update its tree nodes.
    /// </summary>
    public delegate void ManagedObjectCreatedHandler(Folder addedInFolder, ManagedObject addedManagedObject);
    /// <summary>
    /// Receives a user-facing message together with the exception that caused it.
    /// </summary>
    public delegate void ErrorReportHandler(string exceptionMessage, Exception exception);

    public static void CreateManagedObject( IMessageDisplay senderView, 
        ChangeReporterConfigurator configurator, 
        Folder addedInFolder, 
        ManagedObjectCreatedHandler addedHandler, 
        ErrorReportHandler errorHandler)
    {
        Trace.TraceInformation("AddNewManagedObject");
        var currentWizard = new NewManagedObjectWizard(configurator);
        // Anything other than OK (for example a cancelled wizard) adds nothing and calls neither
        // callback.
        if (DialogResult.OK == senderView.ShowWizard(currentWizard))
        {
            var managedObject = currentWizard.WizardSharedData.ManagedObject;
            ManagedObjectAccepted(senderView,configurator, addedInFolder, managedObject, addedHandler, errorHandler); //after creation
        }
    }


    /// <summary>
    /// Skips the wizard and runs the same acceptance steps as a newly created object.
    /// </summary>
    public static void AddExistingManagedObject(IMessageDisplay senderView, ManagedObject managedObject, Folder addedInFolder, ChangeReporterConfigurator configurator, ManagedObjectCreatedHandler addedHandler, ErrorReportHandler errorHandler)
    {
        ManagedObjectAccepted(senderView, configurator, addedInFolder, managedObject, addedHandler, errorHandler);
    }

    private static void ManagedObjectAccepted(IMessageDisplay senderView, ChangeReporterConfigurator configurator, Folder addedInFolder, ManagedObject managedObject, ManagedObjectCreatedHandler addedHandler, ErrorReportHandler errorHandler)
    {
        // Any exception escaping the steps below is reported as one generic message and the added
        // callback is not called; steps already done, such as the add to the folder's list, stay
        // in place.
        try
        {
            using (new WaitCursor())
            {
                Trace.TraceInformation("Managed object: {0} is accepted", managedObject.Name);
                addedInFolder.ManagedObjects.Add(managedObject);
                Trace.TraceInformation("Update the custom management objects configurations");
                // Must run before saving so that the saved configuration holds each reference with
                // the managed object's name.
                UpdateProviderReferences(managedObject, errorHandler);
                Trace.TraceInformation("Save the modified change reporter configuration");
                SaveConfigurator(configurator);
                
                Trace.TraceInformation("Check if the Task exists");
                CheckIfTaskAlreadyExists();
                PerformScheduledTaskRelatedActions(managedObject, senderView);
                
                //view tree nodes
                addedHandler(addedInFolder, managedObject);
            }
        }
        catch (Exception ex)
        {
            errorHandler(UiResources.GetText027(), ex);
        }
    }

    /// <summary>
    /// Catches its own exceptions, so one provider's failure is traced and reported per provider
    /// while the remaining references are still processed.
    /// </summary>
    private static void SetProviderAccount(ManagedObject managedObject, ProviderReference providerReference, ErrorReportHandler errorHandler)
    {
        try
        {
            Trace.TraceInformation("Sets a reference to the {0}", providerReference.ProviderName);
            ProviderInteropController.SetAccount(managedObject.CurrentAccountName, managedObject.CurrentAccountPassword, providerReference.ProviderInterfaces, providerReference, providerReference.ProviderPriority);
        }
        catch (Exception ex)
        {
            Trace.TraceError(string.Format(ResourceStrings.LookupString(2076749331), ex.Message));
            errorHandler(string.Format(UiResources.GetText028(), providerReference.ProviderName), ex);
        }
    }

    private static void UpdateProviderReferences(ManagedObject managedObject, ErrorReportHandler errorHandler)
    {
        foreach (var providerReference in managedObject.ProviderReferences)
        {
            // Each reference is stamped with the owning managed object's name before Update, so
            // Update sees the current name.
            providerReference.ManagedObjectName = managedObject.Name;
            providerReference.Update();
            SetProviderAccount(managedObject, providerReference, errorHandler);
        }
    }

    private static void SaveConfigurator(ChangeReporterConfigurator configurator)
    {
        configurator.Save();
    }

    /// <summary>
    /// Returns true only when the task named by the configuration setting can be opened; a lookup
    /// that throws is traced and counts as not found.
    /// </summary>
    private static bool CheckIfTaskAlreadyExists()
    {
        try
        {
            ScheduledTasks scheduledTasks = new ScheduledTasks();
            var task = scheduledTasks.OpenTask(ConfigurationSettings.EllaVanChangeReporterTaskName);
            if (task != null)
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError(string.Format(ResourceStrings.LookupString(2076749367), ex.Message));
        }
        return false;
    }


    private static void PerformScheduledTaskRelatedActions(ManagedObject managedObject, IMessageDisplay senderView)
    {
        List<ProviderInteropController.ProviderInfo> providerInfos = ConvertProviderReferencesToProviderInfos(managedObject.ProviderReferences);
        PerformScheduledTaskRelatedActiions(providerInfos, UiResources.GetText084(), senderView);
    }

    /// <summary>
    /// A false result from the post-creation call is shown as an information message; a
    /// ProviderCommandHandlerException is shown as an error message, and other exceptions propagate
    /// to the caller's catch.
    /// </summary>
    private static void PerformScheduledTaskRelatedActiions(List<ProviderInteropController.ProviderInfo> providerInfos, string caption, IMessageDisplay senderView)
    {
        try
        {
            if (!ProviderInteropController.PerformAfterManagedObjectCreated(providerInfos, caption))
            {
                senderView.ShowMessage(caption, SecondaryResources.GetSecondaryText033(), MessageBoxIcon.Information);
            }
        }
        catch (ProviderCommandHandlerException ex)
        {
            senderView.ShowMessage(caption, string.Format(UiResources.GetText036(), ex.Message), MessageBoxIcon.Error);
        }
    }

    private static List<ProviderInteropController.ProviderInfo> ConvertProviderReferencesToProviderInfos(List<ProviderReference> providerReferences)
    {
        // Maps each reference, in list order, to a ProviderInfo holding its priority, its
        // interfaces and the reference itself.
        return providerReferences.ConvertAll(delegate(ProviderReference pr) { return new ProviderInteropController.ProviderInfo(pr.ProviderPriority, pr.ProviderInterfaces, pr); });
    }
}
