// The licensing helpers of the console: the licensed items the providers monitor, licence registration issues, the
// sub-products of the Active Directory licence; and the state of the console audit.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;
using sessioninterfaces;

/// <summary>
/// A licence code that was not registered: the code, the product and why.
/// </summary>
internal sealed class LicenseIssue
{
    private string providerType;
    private string productName;
    private string additionalErrorText;

    public string GetProviderType()
    {
        return providerType;
    }

    public void SetProviderType(string value)
    {
        providerType = value;
    }

    public string GetProductName()
    {
        return productName;
    }

    public void SetProductName(string value)
    {
        productName = value;
    }

    public string GetAdditionalErrorText()
    {
        return additionalErrorText;
    }

    public void SetAdditionalErrorText(string value)
    {
        additionalErrorText = value;
    }
}

/// <summary>
/// The items (domains, organizational units, computers, ...) that the providers monitor, which the licences count. The
/// providers record them under HKLM\SOFTWARE\EllaVan\Management Console\Licensed Items\&lt;managed object&gt;\&lt;product
/// code&gt;, a value per item (name = item, data = its type).
/// </summary>
internal static class LicEnforcementHelper
{
    private const string ItemsKey = @"SOFTWARE\EllaVan\Management Console\Licensed Items";

    /// <summary>Forgets the items of managed objects that are no longer in the configuration.</summary>
    public static void DeleteAbsentManagedObjects(List<string> managedObjectNames)
    {
        using (RegistryKey items = Registry.LocalMachine.CreateSubKey(ItemsKey))
        {
            foreach (string name in items.GetSubKeyNames().Where(name => !managedObjectNames.Contains(name)))
                items.DeleteSubKeyTree(name, false);
        }
    }

    public static void DeleteActualItemsForMO(string managedObjectName)
    {
        using (RegistryKey items = Registry.LocalMachine.CreateSubKey(ItemsKey))
            items.DeleteSubKeyTree(managedObjectName, false);
    }

    public static void DeleteActualItemsForProvider(string managedObjectName, string productCode)
    {
        using (RegistryKey items = Registry.LocalMachine.CreateSubKey(ItemsKey))
            items.DeleteSubKeyTree(managedObjectName + "\\" + productCode, false);
    }

    /// <summary>The number of items a product monitors over all managed objects.</summary>
    public static int GetActualItemsForDomainsOrOus(string productCode)
    {
        return ActualItems(productCode).Count;
    }

    /// <summary>The number of licensed items a product monitors, as the product counts them.</summary>
    public static int GetActualItemsForCompCollections(string productCode, LicensedItemsCounter counter)
    {
        return counter(ActualItems(productCode));
    }

    private static List<LicensedItem> ActualItems(string productCode)
    {
        List<LicensedItem> result = new List<LicensedItem>();
        using (RegistryKey items = Registry.LocalMachine.CreateSubKey(ItemsKey))
        {
            foreach (string managedObject in items.GetSubKeyNames())
            {
                using (RegistryKey product = items.OpenSubKey(managedObject + "\\" + productCode))
                {
                    if (product != null)
                        result.AddRange(product.GetValueNames().Select(name => new LicensedItem(product.GetValue(name).ToString(), name)));
                }
            }
        }
        return result;
    }
}

namespace sessioninterfaces.License
{
    /// <summary>
    /// The reporters the Active Directory Change Reporter licence covers: the directory with any valid licence, the
    /// Exchange and Group Policy reporters with the enterprise edition.
    /// </summary>
    internal sealed class ADCR_License
    {
        private readonly LicenseHelper licenseHelper;

        public ADCR_License(LicenseHelper licenseHelper)
        {
            this.licenseHelper = licenseHelper;
        }

        public bool IsADCREnabled()
        {
            return !string.IsNullOrEmpty(licenseHelper.GetActiveProduct()) && !licenseHelper.IsLicenseExpired;
        }

        public bool IsECREnabled()
        {
            return IsADCREnabled() && licenseHelper.isEnterprise;
        }

        public bool IsGPCREnabled()
        {
            return IsADCREnabled() && licenseHelper.isEnterprise;
        }
    }
}

/// <summary>
/// The console audit: the managed objects' providers that audit the changes made through the console, and whether
/// their audit is on. Reset tells them the console's configuration has been verified, so later changes are reported.
/// </summary>
internal sealed class AuditConsoleState
{
    private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator;

    public void SetConfigurator(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
    {
        this.configurator = configurator;
    }

    /// <summary>The providers of the managed objects that have a console audit.</summary>
    public List<ProviderReference> GetAuditingProviders()
    {
        List<ProviderReference> providers = new List<ProviderReference>();
        ConfigurationEnumerator.Enumerate(configurator.Configuration, managedObject =>
            providers.AddRange(ProviderChecker.GetInstalledProviderReferences(managedObject.ProviderReferences)
                .Where(reference => EllaVan.ProviderInteropController.ProviderInteropController.HasConsoleAudit(reference.ProviderInterfaces))));
        return providers;
    }

    public bool IsAuditOn(ProviderReference reference)
    {
        return EllaVan.ProviderInteropController.ProviderInteropController.GetProviderConsoleAuditInfo(reference.ProviderInterfaces, reference).AuditStatus
            == ReadProviderConsoleAuditInfoParameter.ConsoleAuditStatus.On;
    }

    public void Reset()
    {
        foreach (ProviderReference reference in GetAuditingProviders())
            EllaVan.ProviderInteropController.ProviderInteropController.ProviderConsoleAuditConfigured(reference.ProviderInterfaces, reference);
    }
}
