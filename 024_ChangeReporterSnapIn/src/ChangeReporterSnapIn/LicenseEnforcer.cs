/*
 * Recomputes the shared flag LicenseEnforcementUserControl.Enforce from the current configuration,
 * and the order of steps matters. First, stored license items for managed objects no longer in the
 * configuration are deleted. Then the flag is cleared, and each provider's block result is OR-ed
 * into it, so one blocked provider is enough to set it. With no providers the flag stays false.
 * Other callers can add one provider's result through UpdateEnforcement or clear the flag with
 * ResetEnforcement.
 */
using System;
using System.Collections.Generic;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ProviderInteropController;
using EllaVanLib;
using System.Diagnostics;
using sessioninterfaces;

static class LicenseEnforcer
{
    public static void EnforceLicenses(ChangeReporterConfigurator configurator)
    {
        AutoDectectLicenseStateInConfiguration(configurator);
    }

    private static void AutoDectectLicenseStateInConfiguration(ChangeReporterConfigurator configurator)
    {
        Trace.TraceInformation(ResourceStrings.LookupString(2076750188));
        ResyncLicensesWithProvidersState(configurator);
        ResetEnforcement();
        foreach (var provider in configurator.ChangeReporterProviders.Values)
        {
            ManageLicensesForProvider(configurator, provider);
        }
    }

    private static void ResyncLicensesWithProvidersState(ChangeReporterConfigurator configurator)
    {
        var allManagedObjNames = new List<string>();
        // Collects the name of every managed object the enumerator visits; stored items for any
        // name not in this list are treated as absent.
        ConfigurationEnumerator.Enumerate(configurator.Configuration, mo => allManagedObjNames.Add(mo.Name));
        LicEnforcementHelper.DeleteAbsentManagedObjects(allManagedObjNames);
    }

    private static void ManageLicensesForProvider(ChangeReporterConfigurator configurator, IChangeReporterProviderInterfaces prInterfaces)
    {
        var licHelper = LicenseValidator.CreateLicenseHelper(configurator, prInterfaces);
        // The license check runs before the block test, which then receives the same helper
        // together with the free-version result.
        licHelper.CheckLicense();

        bool hasFreeConstr = HasFreeVersionConstraints(configurator, prInterfaces);

        UpdateEnforcement(prInterfaces, licHelper, hasFreeConstr);
    }

    public static void UpdateEnforcement(IChangeReporterProviderInterfaces prInterfaces, LicenseHelper licHelper, bool hasFreeConstr)
    {
        // Uses |= so that a false result never clears a true set by an earlier provider; only
        // ResetEnforcement sets the flag back to false.
        LicenseEnforcementUserControl.Enforce |= IsLicenseBlocked(prInterfaces, licHelper, hasFreeConstr);
    }

    private static bool IsLicenseBlocked(IChangeReporterProviderInterfaces prInterfaces, LicenseHelper licHelper, bool hasFreeConstr)
    {
        return LicenseValidator.IsLicenseBlocked(prInterfaces, licHelper, hasFreeConstr);
    }

    public static void ResetEnforcement()
    {
        LicenseEnforcementUserControl.Enforce = false;
    }

    public static void DeleteManagedObjectItems(string name)
    {
        LicEnforcementHelper.DeleteActualItemsForMO(name);
    }

    public static void DeleteProviderItems(string moName, string providerName)
    {
        LicEnforcementHelper.DeleteActualItemsForProvider(moName, providerName);
    }

    private static bool HasFreeVersionConstraints(ChangeReporterConfigurator configurator, IChangeReporterProviderInterfaces provider)
    {
        // The provider's registry name and order come from its meta information, looked up by
        // provider name.
        Provider metaProvider = ProviderMetaInfoAccessor.MetaProviderInfo(provider.ProviderType.ProviderName, configurator);
        return ProviderInteropController.HasFreeVersionConstraints(provider, metaProvider.RegistryName, metaProvider.ProviderOrder);
    }

    private static Version GetProviderAssemblyVersion(ChangeReporterConfigurator configurator, IChangeReporterProviderInterfaces provider)
    {
        Provider metaProvider = ProviderMetaInfoAccessor.MetaProviderInfo(provider.ProviderType.ProviderName, configurator);
        int provOrderNum = metaProvider.ProviderOrder;
        string provAsmPath = metaProvider.AssemblyPath;
        return ProviderInteropController.ProductVersion(provider, provOrderNum, provAsmPath);
    }
}
