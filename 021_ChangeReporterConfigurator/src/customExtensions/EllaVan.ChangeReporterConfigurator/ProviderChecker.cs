/*
 * Decides which provider references count as installed, and asks ProviderInteropController whether
 * a provider has a SQL database or free-version constraints.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ProviderInteropController;

namespace EllaVan.ChangeReporterConfigurator
{
  public static class ProviderChecker
  {
    /// <summary>
    /// A provider counts as installed only when the configurator's MetaProviders contains its name
    /// and its ProviderInterfaces are loaded; both must hold.
    /// </summary>
    public static bool IsInstalled(ProviderReference providerReference)
    {
      ChangeReporterConfigurator changeReporterConfigurator = providerReference.ChangeReporterConfigurator as ChangeReporterConfigurator;      
      return changeReporterConfigurator.MetaProviders.ContainsKey(providerReference.ProviderName) && providerReference.ProviderInterfaces != null;
    }
    /// <summary>
    /// Returns a new list in the original order; an empty input gives an empty list.
    /// </summary>
    public static List<ProviderReference> GetInstalledProviderReferences(List<ProviderReference> providerReferences)
    {
      return providerReferences.FindAll(
        delegate(ProviderReference providerRef)
        {
          return IsInstalled(providerRef);
        }
        );
    }    
    public static bool HasSqlDatabase(ProviderReference providerReference)
    {
      // Passes the provider's interfaces, its registry name from the meta info and its priority to
      // the interop controller, which gives the answer.
      return ProviderInteropController.ProviderInteropController.HasSqlDatabase(providerReference.ProviderInterfaces, ProviderMetaInfoAccessor.MetaProviderInfo(providerReference).RegistryName, providerReference.ProviderPriority);
    }
    public static bool HasFreeVersionConstraints(ProviderReference providerReference)
    {
      return ProviderInteropController.ProviderInteropController.HasFreeVersionConstraints(providerReference.ProviderInterfaces, ProviderMetaInfoAccessor.MetaProviderInfo(providerReference).RegistryName, providerReference.ProviderPriority);
    }
  }
}
