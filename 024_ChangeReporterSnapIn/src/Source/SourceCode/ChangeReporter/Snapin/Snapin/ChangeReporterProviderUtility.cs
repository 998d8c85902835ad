/*
 * Validates user license codes against every provider loaded in a configurator, saves accepted
 * codes and collects rejected ones for display. ImportLicenseCodes stores the configurator, then
 * asks each provider's license helper about each code. An accepted code is saved through that
 * helper, and a rejected one is recorded as a LicenseIssue keyed by the code. Codes that some
 * provider accepted are then dropped from the issue list, so ShowLicenseWarnings reports codes no
 * provider accepted. The issue list persists across calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using System.Linq;
using EllaVanLib;
using sessioninterfaces;

internal sealed class ProviderLicenseManager
{
    private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporter;
    private List<LicenseIssue> errorList = new List<LicenseIssue>();

    public List<LicenseIssue> GetLicenseItems()
    {
        return this.errorList;
    }

    public bool ImportLicenseCodes(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporter, string providerType, int providerVersion, List<string> userLicenses)
    {
        this.changeReporter = changeReporter;
        return CheckLicenseFor(providerType, providerVersion, userLicenses);
    }
        
    /// <summary>
    /// Returns whether any of the user license codes is accepted by the providers
    /// </summary>
    /// <param name="providerType"></param>
    /// <returns></returns>
    private bool CheckLicenseFor(string providerType, int providerVersion, List<string> userLicenses)
    {
        // Holds the codes that at least one provider accepted: for codes A and B where only some
        // provider accepts B, the list is [B] and the method returns true.
        var unusedUserLicenses = userLicenses.FindAll(licenseCode => CheckLicenseCode(providerType, providerVersion, licenseCode));

        // A code rejected by one provider but accepted by another was recorded as an issue along
        // the way; this drops such entries, since each issue stores its code as the provider type.
        GetLicenseItems().RemoveAll(error => unusedUserLicenses.Contains(error.GetProviderType()));

        return unusedUserLicenses.Count != 0;
    }        

    private bool CheckLicenseCode(string providerType, int providerVersion, string licenseCode)
    {
        // Count has no early exit, so each code is tried against every provider, and it may be
        // saved by one provider and logged by another.
        var provider = changeReporter.ChangeReporterProviders.Values.Select(x => x).ToList().
            Count(single => CheckProviderLicense(single, providerType, providerVersion, licenseCode));
        
        return provider != 0;
    }

    private bool CheckProviderLicense(IChangeReporterProviderInterfaces provider, string providerType, int providerVersion, string licenseCode)
    {
        LicenseHelper licHelper = LicenseValidator.CreateLicenseHelper(changeReporter, provider);
        if (licHelper.CheckLicenseCode(providerType, providerVersion.ToString(), licenseCode, ((IChangeReporterProviderLicInfo)provider.Provider).ProductCodes))
        {
            licHelper.SaveLicenseCode(((IChangeReporterProviderLicInfo)provider.Provider).ProductCode, providerType, providerVersion.ToString(), licenseCode);
            return true;
        }

        AddPossibleErrorWithLogFile(licenseCode, licHelper);
        return false;
    }

    private void AddPossibleErrorWithLogFile(string errorText, LicenseHelper licHelper)
    {
        LicenseIssue errorItem;
        // Keeps at most one issue per code, so a code rejected by several providers keeps the
        // product name from the first rejecting helper.
        if (GetLicenseItems().Exists(errorStructure => errorStructure.GetProviderType().Equals(errorText)))
            return;
        else
        {
            errorItem = new LicenseIssue();
            errorItem.SetProviderType(errorText);
            errorItem.SetProductName(licHelper.productname);
            if (licHelper.IsOldLicenseGeneration)
            {
                errorItem.SetAdditionalErrorText(LicenseHelper.GetOldLicenseGenerationText(false, licHelper.licenseSupportExpired));
            }
            GetLicenseItems().Add(errorItem);
        }
    }

    /// <summary>
    /// Display all recorded errors
    /// </summary>
    public void ShowLicenseWarnings(IWin32Window owner)
    {
        List<LicenseIssue> providersMessages;

        // Issues with extra text each get their own error box; the rest are gathered into one
        // message that lists their codes, one per line.
        providersMessages = GetLicenseItems().FindAll(delegate(LicenseIssue errorStructure) { return !String.IsNullOrEmpty(errorStructure.GetAdditionalErrorText()); });
        providersMessages.ForEach(delegate(LicenseIssue errorStructure) { MessageBox.Show(owner, errorStructure.GetAdditionalErrorText(), errorStructure.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error); });
        providersMessages = GetLicenseItems().FindAll(delegate(LicenseIssue errorStructure) { return String.IsNullOrEmpty(errorStructure.GetAdditionalErrorText()); });

        // Notify about providers failures
        if (providersMessages.Count != 0)
        {
            List<string> listLinesToShow = providersMessages.ConvertAll<string>(delegate(LicenseIssue errorStructure) { return errorStructure.GetProviderType(); });
            string messageToShow = String.Format(UiResources.GetText075(), String.Join(Environment.NewLine, listLinesToShow.ToArray()));
            MessageDisplay.ShowErrorMessage(UiResources.GetText011(), messageToShow, owner);
        }
    }
}
