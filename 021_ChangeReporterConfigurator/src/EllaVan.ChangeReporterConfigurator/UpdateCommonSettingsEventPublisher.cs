/*
 * Static entry points that forward audit-archive and SMTP settings updates to the given
 * configurator's ProvidersCommonSettingsController.
 */
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    public static class UpdateCommonSettingsEventPublisher
    {
        public static void UpdateAuditArchiveSettings(ChangeReporterConfigurator configurator)
        {
            configurator.ProvidersCommonSettingsController.UpdateAuditArchiveSettings();
        }
        public static void UpdateSMTPSettings(ChangeReporterConfigurator configurator)
        {
            configurator.ProvidersCommonSettingsController.UpdateSMTPSettings();
        }
    }
}
