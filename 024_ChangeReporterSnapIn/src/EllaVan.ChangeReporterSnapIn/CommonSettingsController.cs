/*
 * Answers yes/no questions about the configured change-reporter providers by scanning
 * configurator.ChangeReporterProviders and pairing each provider with its MetaProviders entry,
 * looked up by provider name. The private HasFreeVersionConstraints overload is the shared core:
 * it returns true as soon as any provider satisfies a predicate that receives the provider and its
 * configured order. The SQL-report, audit-archive and free-version checks differ only in that
 * predicate. GetFreeVersionProviders instead collects every provider that has free-version
 * constraints, and the count and name helpers build on that list.
 */
using System;
using System.Collections.Generic;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ProviderInteropController.Interfaces;
using EllaVan.ProviderInteropController;

namespace EllaVan.ChangeReporterSnapIn
{
    public static class CommonSettingsController
    {
        public static bool HasSQLReports(ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            // The interop method group is passed as the predicate, so it is called with each
            // provider and its ProviderOrder.
            return HasFreeVersionConstraints(configurator, ProviderInteropController.ProviderInteropController.HasSQLReports);
        }
        public static bool HasAuditArchive(ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            return HasFreeVersionConstraints(configurator, ProviderInteropController.ProviderInteropController.HasAuditArchive);
        }

        private static bool ProviderHasFreeVersionConstraints(ChangeReporterConfigurator.ChangeReporterConfigurator configurator, IChangeReporterProviderInterfaces t)
        {
            ChangeReporterConfigurator.Provider cfgProvider = configurator.MetaProviders[t.ProviderType.ProviderName];
            return EllaVan.ProviderInteropController.ProviderInteropController.HasFreeVersionConstraints(t, cfgProvider.RegistryName, cfgProvider.ProviderOrder);
        }

        public static bool HasFreeVersionConstraints(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            // The order argument is ignored here; the helper looks the configuration entry up
            // again because it also needs RegistryName.
            return HasFreeVersionConstraints(configurator,(p,order)=>ProviderHasFreeVersionConstraints(configurator,p));
        }


        public static bool AreAllProvidersFreeVersionConstraints(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            List<IChangeReporterProviderInterfaces> allProviders = new List<IChangeReporterProviderInterfaces>(configurator.ChangeReporterProviders.Values);
            List<IChangeReporterProviderInterfaces> freeConstraintProviders = GetFreeVersionProviders(configurator);
            // This is true when every provider has constraints; with no providers both counts are
            // 0, so it is also true.
            return allProviders.Count == freeConstraintProviders.Count;
        }

        public static string  GetFreeVersionProviderNames(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            List<IChangeReporterProviderInterfaces> freeConstraintProviders = GetFreeVersionProviders(configurator);
            List<string> freeConstraintProviderNames = freeConstraintProviders.ConvertAll<string>(delegate(IChangeReporterProviderInterfaces p) { return p.ProviderType.ProviderDisplayName; });
            // Names are separated by \n\r: providers shown as A and B give A\n\rB, and an empty
            // list gives an empty string.
            return String.Join("\n\r", freeConstraintProviderNames.ToArray());
        }
        private static List<IChangeReporterProviderInterfaces> GetFreeVersionProviders(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            List<IChangeReporterProviderInterfaces> allProviders = new List<IChangeReporterProviderInterfaces>(configurator.ChangeReporterProviders.Values);
            List<IChangeReporterProviderInterfaces> freeConstraintProviders = allProviders.FindAll(delegate(IChangeReporterProviderInterfaces p)
            {
                ChangeReporterConfigurator.Provider cfgProvider = configurator.MetaProviders[p.ProviderType.ProviderName];
                return EllaVan.ProviderInteropController.ProviderInteropController.HasFreeVersionConstraints(p, cfgProvider.RegistryName, cfgProvider.ProviderOrder);
            });
            return freeConstraintProviders;
        }

        private delegate bool ProviderMatchPredicate(IChangeReporterProviderInterfaces p, int order);
        private static bool HasFreeVersionConstraints(ChangeReporterConfigurator.ChangeReporterConfigurator configurator, ProviderMatchPredicate procedDelegate)
        {
            List<IChangeReporterProviderInterfaces> loadedProviders = new List<IChangeReporterProviderInterfaces>(configurator.ChangeReporterProviders.Values);
            return loadedProviders.Exists(delegate(IChangeReporterProviderInterfaces p)
            {
                // Exists stops at the first provider for which the predicate returns true, and it
                // returns false for an empty collection.
                ChangeReporterConfigurator.Provider cp=configurator.MetaProviders[p.ProviderType.ProviderName];
                return procedDelegate(p, cp.ProviderOrder); });
        }
    
    }
}
