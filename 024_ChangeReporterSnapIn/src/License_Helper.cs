/*
 * Builds a LicenseHelper from a provider's license-info interface and its configured version, then
 * derives license state from that helper. IsLicenseBlocked and TryGetLicenseType both start from
 * CreateLicenseHelper's output. IsLicenseBlocked checks the item count first (GetActualItemCount,
 * then ExceedsLicenseLimit) and only then checks expiry, while an enterprise flag skips both
 * checks.
 */
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;
using sessioninterfaces;
using System;

internal sealed class LicenseValidator
{
  public static LicenseHelper CreateLicenseHelper
    (ChangeReporterConfigurator configurator, IChangeReporterProviderInterfaces providerInterfaces)
  {
    // Callers must pass a provider that also implements IChangeReporterProviderLicInfo, since its
    // codes and name are read straight from the cast result.
    var providerInterfaces1 = providerInterfaces as IChangeReporterProviderLicInfo;
    var productCodes = providerInterfaces1.ProductCodes;
    var productCode = providerInterfaces1.ProductCode;
    var productName = providerInterfaces1.ProductName;
    var isFullVersion = AD_Utils.IsFullVersion(productCode);
    var version = getProductVersion(configurator, providerInterfaces);
    var licenseHelper = new LicenseHelper(productCode, productName, productCodes, false, isFullVersion, version.Major, version.Minor);
    // Web presenters swap in their WebCode after construction, so later checks on this helper use
    // that code.
    var providerInterfaces2 = providerInterfaces as IChangeReporterWebPresenter;
    if (providerInterfaces2 != null)
      licenseHelper.ProductCode = providerInterfaces2.WebCode;
    return licenseHelper;
  }

  public static bool IsLicenseBlocked
    (
    IChangeReporterProviderInterfaces providerInter,
    LicenseHelper licenseHelper,
    bool isEnterprise
    )
  {
    if (isEnterprise)
      return false;
    if (IsLicenseCountExceeded(providerInter, licenseHelper, isEnterprise))
      return true;
    // For an evaluation license that is not yet expired, it is blocked once days left reach zero.
    // With 0 or fewer days left the result is blocked, and with 3 days left it is not.
    if (licenseHelper.IsEval() && !licenseHelper.IsLicenseExpired)
    {
      DateTime dateTime = DateTime.Now.AddDays(licenseHelper.GetDaysLeft());
      return dateTime <= DateTime.Now;
    }
    else
      return licenseHelper.IsLicenseExpired;
  }

  public static bool IsLicenseCountExceeded
    (
    IChangeReporterProviderInterfaces providerInter,
    LicenseHelper licenseHelper,
    bool isEnterprise
    )
  {
    // The default of int.MaxValue leaves evaluation licenses uncapped. For other licenses, a count
    // that fails to parse makes TryParse set the limit to 0.
    int result = int.MaxValue;
    if (!licenseHelper.IsEval())
      int.TryParse(licenseHelper.licenseCount, out result);
    var num2 = GetActualItemCount(providerInter);
    // With licenseCount 10, ten items pass and eleven exceed, because the comparison is strictly
    // greater.
    return ExceedsLicenseLimit(result, num2, isEnterprise, licenseHelper.IsEval());
  }

  public static int GetActualItemCount(IChangeReporterProviderInterfaces providerInter)
  {
    // Providers that implement ILicensedItemsCounter are counted through computer collections. All
    // others are counted by domains or OUs, using the product code of the underlying Provider.
    var itemsCounter = providerInter as ILicensedItemsCounter;
    return itemsCounter == null
      ? LicEnforcementHelper.GetActualItemsForDomainsOrOus(((IChangeReporterProviderLicInfo)providerInter.Provider).ProductCode)
      : LicEnforcementHelper.GetActualItemsForCompCollections(((IChangeReporterProviderLicInfo)providerInter.Provider).ProductCode, itemsCounter.ItemsCounter);
  }

  public static bool ExceedsLicenseLimit(int licenseCount, int actualItems, bool enterpriseLicense, bool evalLicense)
  {
    var flag1 = enterpriseLicense;
    if (flag1 || evalLicense)
      return false;
    return actualItems > licenseCount;
  }

  private static Version getProductVersion
    (ChangeReporterConfigurator configurator, IChangeReporterProviderInterfaces providerInterfaces)
  {
    var provider = configurator.MetaProviders[providerInterfaces.ProviderType.ProviderName];
    return EllaVan.ProviderInteropController.ProviderInteropController.ProductVersion(providerInterfaces, provider.ProviderOrder, provider.AssemblyPath);
  }

  public static bool TryGetLicenseType(ProviderReference providerRef, out LicenseType licenseType)
  {
    bool flag;
    var confifgurator = providerRef.ChangeReporterConfigurator as ChangeReporterConfigurator;
    var license = CreateLicenseHelper(confifgurator, providerRef.ProviderInterfaces);
    var licensed = license.CheckLicense();

    // Any license that is neither enterprise nor evaluation returns false even when CheckLicense
    // passes. It is then reported as NotExist when it has no active product, and as Expired
    // otherwise.
    if (licensed && (license.isEnterprise || license.IsEval()))
    {
      licenseType = LicenseType.Enterprise;
      flag = true;
    }
    else
    {
      if (string.IsNullOrEmpty(license.GetActiveProduct()))
        licenseType = LicenseType.NotExist;
      else
        licenseType = LicenseType.Expired;
      flag = false;
    }
    return flag;
  }
}
