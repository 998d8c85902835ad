/*
 * Builds the page sequence of the new managed object wizard from the managed object held in the
 * shared wizard data. ConfigureWizard appends pages in a fixed order: an optional provider filter
 * page, the first provider's own page, optional agents and auto audit pages, each provider's
 * pages, then a finish page. Every optional page, and each provider's pages, depend on a provider
 * reference not yet filled by the user. TrimPagesAfter lets a page discard everything after it,
 * plus the shared data, so that the sequence can be rebuilt.
 */
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.ProviderInteropController;
using EllaVanLib.WizardFramework;
using EllaVan.SnapInLib;

static class ManagedObjectWizardBuilder
{
    public static void ConfigureWizard(WizardSheet wizard, WizardSharedData wizardData, ChangeReporterConfigurator configurator)
    {
        AddProfilesSelectPropWizardPageIfRequired(wizard, wizardData, configurator);
        AddDefaultProviderPropWizardPages(wizard, wizardData);
        AddProvidersAgentsWizardPageIfRequired(wizard, wizardData, configurator);
        AddProvidersSetAutoAuditWizardPageIfRequired(wizard, wizardData, configurator);
        AddProvidersPropWizardPages(wizard, wizardData);
        AddFinishMOPage(wizard, wizardData, configurator);
    }

    public static void TrimPagesAfter(WizardSheet wizard, WizardSharedData wizardData, WizardPage page)
    {
        int pageIndex = wizard.GetPageIndex(page);
        int countPages = wizard.CountPages();

        // Clears the wizard state's data as well as the trailing pages.
        ClearWizardSharedData(wizardData);

        // Removes pages from the last one backwards down to, but not including, the given page.
        // For example, with five pages and the given page at index 2, pages 4 and 3 are removed.
        // Working backwards keeps the lower indices valid while pages are removed.
        for (int i = countPages - 1; i != pageIndex; i--)
            wizard.RemovePage(i);
    }

    static void ClearWizardSharedData(WizardSharedData wizardData)
    {
        wizardData.GetState().ClearWizardData();
    }

    private static void AddProfilesSelectPropWizardPageIfRequired(WizardSheet wizard, WizardSharedData data, ChangeReporterConfigurator configurator)
    {
        if (!IsMoreThan1ProviderWithoutDefaultValues(data))
            return;
        wizard.AddPage(ProviderFilter.CreateWizardPage(wizard, configurator, data));
    }

    static bool IsMoreThan1ProviderWithoutDefaultValues(WizardSharedData data)
    {
        var providerRefs = data.ManagedObject.ProviderReferences;
        // True when any one reference has default properties and was not filled by the user; a
        // single such reference is enough.
        return providerRefs.Exists(delegate(ProviderReference reference) { return IsProviderWithoutDefaultValues(reference); });
    }

    static bool IsProviderWithoutDefaultValues(ProviderReference reference)
    {
        return ProviderFilter.IsDefaultProperties(reference) && !reference.IsFilledByUser;
    }

    static bool IsProfilesExists(WizardSharedData data, ChangeReporterConfigurator configurator)
    {
        return !string.IsNullOrEmpty(configurator.Configuration.Settings.SQLReportingSettings.SQLServer);
    }

    private static void AddDefaultProviderPropWizardPages(WizardSheet wizard, WizardSharedData wizardData)
    {
        ManagedObject MO = wizardData.ManagedObject;
        // Assumes the managed object has at least one provider reference. Only the first
        // reference's type page is added, and only when its interfaces implement
        // IChangeReporterProviderInterfaces2.
        ProviderReference providerRef = MO.ProviderReferences[0];
        IChangeReporterProviderInterfaces2 interfaces2 = providerRef.ProviderInterfaces as IChangeReporterProviderInterfaces2;
        if (null == interfaces2)
            return;

        WizardPage page = interfaces2.ProviderType.WizardPage(wizard, MO);
        wizard.AddPage(page);
    }

    private static void AddProvidersAgentsWizardPageIfRequired(WizardSheet wizard, WizardSharedData data, ChangeReporterConfigurator configurator)
    {
        if (!HasProvidersWithoutDefaultValuesAndAgentsSupported(data))
            return;

        wizard.AddPage(new AgentsWizardPage(wizard, configurator, data));
        return;
    }

    static bool HasProvidersWithoutDefaultValuesAndAgentsSupported(WizardSharedData data)
    {
        var providerRefs = data.ManagedObject.ProviderReferences;
        return providerRefs.Exists(delegate(ProviderReference reference) { return IsProviderWithoutDefaultValuesAndAgentsSupported(reference); });
    }

    static bool IsProviderWithoutDefaultValuesAndAgentsSupported(ProviderReference reference)
    {
        // Needs agents support and a reference not yet filled by the user; one match is enough to
        // add the single shared agents page.
        return reference.SupportsInterface<IChangeReporterAgentsProvider>() && !reference.IsFilledByUser;
    }

    static void AddProvidersPropWizardPages(WizardSheet wizard, WizardSharedData wizardData)
    {
        wizardData.ManagedObject.ProviderReferences.ForEach(delegate(ProviderReference reference) { AddProviderWizardPages(wizard, reference); });
    }

    static void AddProviderWizardPages(WizardSheet wizard, ProviderReference reference)
    {
        // A reference the user has already filled contributes no pages; every other reference adds
        // the pages its provider returns, in list order.
        if (reference.IsFilledByUser)
            return;

        foreach (WizardPage page in reference.ProviderInterfaces.Provider.WizardPages(wizard, reference))
            wizard.AddPage(page);
    }

    private static void AddProvidersSetAutoAuditWizardPageIfRequired(WizardSheet wizard, WizardSharedData wizardData, ChangeReporterConfigurator configurator)
    {
        if (!HasProvidersWithAutoAuditConstraints(wizardData))
            return;
        wizard.AddPage(new SetAutoAuditWizardPage(wizard, configurator, wizardData));
    }

    static bool HasProvidersWithAutoAuditConstraints(WizardSharedData wizardData)
    {
        var providerRefs = wizardData.ManagedObject.ProviderReferences;
        return providerRefs.Exists(delegate(ProviderReference reference) { return IsProviderWithAutoAuditSupport(reference); });
    }

    static bool IsProviderWithAutoAuditSupport(ProviderReference reference)
    {
        // Auto audit support is asked of the interop controller rather than of the reference
        // itself.
        return ProviderInteropController.HasAutoAudit(reference.ProviderInterfaces) && !reference.IsFilledByUser;
    }

    private static void AddFinishMOPage(WizardSheet wizard, WizardSharedData wizardData, ChangeReporterConfigurator configurator)
    {
        // The finish page is always added, and always last.
        wizard.AddPage(new FinishNewManagedObjectWizardPage(wizard, configurator, wizardData));
    }
}
