/*
 * Static bridge that answers per-product questions for callers holding only an integer provider
 * order. Each method turns that integer into an eSessionProvider, then reads install paths,
 * library dates, versions and product codes through Shared_Methods and AD_Utils, or checks
 * membership in small lists built on first use. License state goes into the shared
 * LicenseHelperNMC.htLicInfoAllProducts table, and a shared-memory flag is raised before one
 * provider starts. SetAccount puts a run account on a provider's scheduled task. ProviderInfo
 * bundles a provider id with its interfaces and client proxy for PerformAfterManagedObjectCreated.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.LegacyCodeInterop.Resources;
using EllaVanLib;
using EllaVanLib.SharedMemory;
using EllaVanLib.TaskScheduler;
using sessioninterfaces;
using Trace = System.Diagnostics.Trace;

namespace EllaVan.LegacyCodeInterop
{
  public class LegacyCodeInterop
  {
    /// <summary>
    /// Providers that use ad hoc reports instead of SQL reports; GetAdHocReportsTypes builds it on
    /// first use, so read it only through that method.
    /// </summary>
    private static List<eSessionProvider> _AdHocReportsTypes;
    /// <summary>
    /// Providers without an audit archive; GetExcludeAuditArchiveTypes builds it on first use. It
    /// holds the same two tracker providers as _AdHocReportsTypes but is kept as a separate list.
    /// </summary>
    private static List<eSessionProvider> _ExcludeAuditArchiveTypes;

    public static string InstallPath(int providerOrder)
    {
      return Shared_Methods.GetProviderIntallPath((eSessionProvider)providerOrder);
    }

    /// <summary>
    /// Returns the creation time of the provider's library file in its install folder, or
    /// DateTime.MinValue when that file does not exist, so MinValue marks a missing library.
    /// </summary>
    public static DateTime InstallDate(int providerOrder)
    {
      DateTime result = DateTime.MinValue;

      eSessionProvider providerEnum = GetProviderEnum(providerOrder);
      string l_Path = Shared_Methods.GetProviderIntallPath(providerEnum);
      string file = Shared_Methods.GetProviderLibName(providerEnum);
      string filePath = System.IO.Path.Combine(l_Path, file);

      if (System.IO.File.Exists(filePath))
      {
        result = System.IO.File.GetCreationTime(filePath);
      }

      return result;
    }

    private static eSessionProvider GetProviderEnum(int providerOrder)
    {
      // Enum.Parse of a numeric string yields the member with that number, so order 3 maps to the
      // member whose value is 3. A number with no named member still parses, and the result then
      // matches neither provider list below.
      return (eSessionProvider)Enum.Parse(typeof(eSessionProvider), providerOrder.ToString());
    }

    /// <summary>
    /// Loads the assembly at assemblyPath, taken relative to the provider's install folder. It
    /// builds a Version from only the major and minor numbers AD_Utils reads, so Build and Revision
    /// stay -1.
    /// </summary>
    public static Version ProductVersion(int providerOrder, string assemblyPath)
    {
      int major = 0, minor = 0;

      Assembly providerAssemblyObj = Assembly.LoadFile(System.IO.Path.Combine(InstallPath(providerOrder), assemblyPath));
      AD_Utils.GetProductVersionByAssembly(providerAssemblyObj, out major, out minor);

      return new Version(major, minor);
    }

    private static List<eSessionProvider> GetAdHocReportsTypes()
    {
      if (_AdHocReportsTypes == null)
      {
        _AdHocReportsTypes = new List<eSessionProvider>(
          new[] {eSessionProvider.eSPOrigLogonLogoffTracker, eSessionProvider.eSPRecentLogonLogoffTracker});
      }

      return _AdHocReportsTypes;
    }

    /// <summary>
    /// SQL and ad hoc reports are complements: every provider outside the ad hoc list has SQL
    /// reports, so the two methods never both return true for one order.
    /// </summary>
    public static bool HasSQLReports(int providerOrder)
    {
      return !GetAdHocReportsTypes().Contains((eSessionProvider) providerOrder);
    }

    public static bool HasAdhocReports(int providerOrder)
    {
      return GetAdHocReportsTypes().Contains((eSessionProvider)providerOrder);
    }

    private static List<eSessionProvider> GetExcludeAuditArchiveTypes()
    {
      if (_ExcludeAuditArchiveTypes == null)
      {
        _ExcludeAuditArchiveTypes = new List<eSessionProvider>(
          new[] { eSessionProvider.eSPOrigLogonLogoffTracker, eSessionProvider.eSPRecentLogonLogoffTracker });
      }

      return _ExcludeAuditArchiveTypes;
    }

    public static bool HasAuditArchive(int providerOrder)
    {
      return !GetExcludeAuditArchiveTypes().Contains((eSessionProvider)providerOrder);
    }

    /// <summary>
    /// Free-version constraints hold whenever AD_Utils does not rate the provider's product code as
    /// a full version.
    /// </summary>
    public static bool HasFreeVersionConstraints(int providerOrder)
    {
      return !AD_Utils.IsFullVersion(Shared_Methods.GetProviderProductCode(GetProviderEnum(providerOrder)));
    }

    public static bool HasScheduleTask(int providerOrder)
    {
      return true;
    }

    public static bool HasGatheringSessions(int providerOrder)
    {
      return true;
    }

    /// <summary>
    /// Takes the enum member name, removes each exact, case-sensitive occurrence of "esp" and
    /// lowercases the rest to form a URL segment.
    /// </summary>
    public static string ProductOrderUrlPart(int providerOrder)
    {
      return GetProviderEnum(providerOrder).ToString().Replace("esp", "").ToLower();
    }

    public static string ProductUpdateUrlPart(int providerOrder, bool hasFreeVersionConstraints)
    {
      // Appends "free" when the product has free-version constraints and "full" otherwise, after
      // the same name transformation as ProductOrderUrlPart.
      var isFull = hasFreeVersionConstraints ? "free" : "full";

      return GetProviderEnum(providerOrder).ToString().Replace("esp", "").ToLower() + isFull;
    }

    /// <summary>
    /// Maps the flags to one LicenseType and stores it under the provider's enum in the shared
    /// all-products table, replacing any earlier entry for that provider.
    /// </summary>
    public static void SetLicense(int providerOrder, bool isEvaluation, bool isEvaluationExpired,
      bool isSupportExpired, bool hasFreeVersionConstraints, bool isMainteinanceContractExpired)
    {
      LicenseType license = SetLicense(isEvaluation, isEvaluationExpired, isSupportExpired, hasFreeVersionConstraints,
        isMainteinanceContractExpired);

      var provider = GetProviderEnum(providerOrder);

      // The shared table is created on first use so the first product to register a license does
      // not write into a null table.
      if (LicenseHelperNMC.htLicInfoAllProducts == null)
      {
        LicenseHelperNMC.htLicInfoAllProducts = new System.Collections.Hashtable();
      }

      LicenseHelperNMC.htLicInfoAllProducts[provider] = license;
    }

    public static void BeforeProviderStarted(int providerOrder)
    {
      if (GetProviderEnum(providerOrder) == eSessionProvider.eSPNetAuditor)
      {
        // A shared-memory segment named RunButtonPressed is set to true only for the NetAuditor
        // provider; other providers start with no side effect here.
        var sm = new SharedMemoryClass("RunButtonPressed");
        sm.WriteToSM(true);
      }
    }

    /// <summary>
    /// Checks flags in a fixed priority: evaluation expired, then free constraints, then
    /// maintenance expired, else full. With evaluation not expired, free constraints true and
    /// maintenance expired true, the result is LIC_TYPE_FREE because the free check comes first.
    /// </summary>
    private static LicenseType SetLicense(bool isEvaluation, bool isEvaluationExpired, bool isSupportExpired,
      bool hasFreeVersionConstraints, bool isMainteinanceContractExpired)
    {
      if (isEvaluationExpired)
      {
        return LicenseType.LIC_TYPE_EVAL_EXPIRED;
      }
      if (hasFreeVersionConstraints)
      {
        return LicenseType.LIC_TYPE_FREE;
      }
      if (isMainteinanceContractExpired)
      {
        return LicenseType.LIC_TYPE_EXPIRED;
      }
      return LicenseType.LIC_TYPE_FULL;
    }

    public static void SetAccount(string accountName, string accountPassword,
       IChangeReporterProviderInterfaces provider,
       IChangeReporterProviderClientProxy clientProxy, int providerOrder)
    {
      var scheduleTask = provider.Provider.ScheduleTask(clientProxy);

      // Without a task there is nothing to configure, so the problem is only traced and the method
      // returns without throwing.
      if (scheduleTask == null)
      {
        Trace.TraceError("The schedule task of the provider {0} does not exist.", providerOrder);
        return;
      }

      // When group policy forbids storing credentials, the task is flagged to run only while the
      // user is logged on; otherwise that flag is cleared.
      if (GroupPolicySettingsManager.DoNotAllowStorageOfPasswordsAndCredentials)
      {
        scheduleTask.Flags |= TaskFlags.RunOnlyIfLoggedOn;
      }
      else
      {
        scheduleTask.Flags &= ~TaskFlags.RunOnlyIfLoggedOn;
      }
      scheduleTask.SetAccountInformation(
        accountName,
        accountPassword);

      // Flags and account are saved before the task is closed.
      scheduleTask.Save();
      scheduleTask.Close();
    }

    public static bool PerformAfterManagedObjectCreated(List<ProviderInfo> infoProviders, string caption)
    {
      // Shows the message only when the list holds exactly one provider and that provider is
      // NetAuditor. An empty list or several providers return false with nothing shown, so true
      // tells the caller the message appeared.
      if (infoProviders.Count == 1 && infoProviders[0].ProviderId == eSessionProvider.eSPNetAuditor)
      {
        MessageBox.Show(Resources.Resources.STR_RTN_ScheduledOn, caption,
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Read-only bundle of a provider's enum id, interfaces and client proxy; the setters are
    /// private, so the constructor fixes all three values.
    /// </summary>
    public class ProviderInfo
    {
      private eSessionProvider _ProviderId;
      private IChangeReporterProviderInterfaces _ProviderInterfaces;
      private IChangeReporterProviderClientProxy _ClientProxy;

      public ProviderInfo(int providerId, IChangeReporterProviderInterfaces providerInterfaces,
        IChangeReporterProviderClientProxy clientProxy)
      {
        // The integer id goes through the same Enum.Parse conversion as the static methods.
        ProviderId = GetProviderEnum(providerId);
        ProviderInterfaces = providerInterfaces;
        ClientProxy = clientProxy;
      }

      public eSessionProvider ProviderId
      {
        get { return _ProviderId; }
        private set { _ProviderId = value; }
      }

      public IChangeReporterProviderInterfaces ProviderInterfaces
      {
        get { return _ProviderInterfaces; }
        private set { _ProviderInterfaces = value; }
      }

      public IChangeReporterProviderClientProxy ClientProxy
      {
        get { return _ClientProxy; }
        private set { _ClientProxy = value; }
      }
    }
  }
}
