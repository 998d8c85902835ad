/*
 * Tells a provider that its SQL reporting settings have changed. The public entry point takes the
 * provider interfaces from the reference itself. It passes them through a private overload to
 * SendEventProvider. SendEventProvider unpacks the provider name, the managed object and each SQL
 * reporting field into one interop call.
 */
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
	internal static class UpdateProviderSQLSettingsNotifier
	{
		public static void SendEvent(ChangeReporterConfigurator configurator, ProviderReference providerRef)
		{
			SendEvent(providerRef.ProviderInterfaces, providerRef);
		}


        private static void SendEvent(IChangeReporterProviderInterfaces provider, ProviderReference providerRef)
        {
            SendEventProvider(provider, providerRef);
		}


        private static void SendEventProvider(IChangeReporterProviderInterfaces provider, ProviderReference providerRef)
        {
            // The arguments are positional and several of them are strings (server, database,
            // report server, report manager, user, password). Swapping two of them would compile
            // and silently send wrong values.
            ProviderInteropController.ProviderInteropController.SendProviderSQLSettingsChangedEvent(provider,
                                                                                                    providerRef,
                                                                                                    providerRef.ProviderName,
                                                                                                    providerRef.ManagedObject,
                                                                                                    providerRef.SQLReportingSettings.SQLReportingEnabled,
                                                                                                    providerRef.SQLReportingSettings.SQLServer,
                                                                                                    providerRef.SQLReportingSettings.DataBase,
                                                                                                    providerRef.SQLReportingSettings.SRSReportServer,
                                                                                                    providerRef.SQLReportingSettings.SRSReportManager,
                                                                                                    providerRef.SQLReportingSettings.IsIntegratedSecurityEnabled,
                                                                                                    providerRef.SQLReportingSettings.User,
                                                                                                    providerRef.SQLReportingSettings.Password);
       }
    }
}
