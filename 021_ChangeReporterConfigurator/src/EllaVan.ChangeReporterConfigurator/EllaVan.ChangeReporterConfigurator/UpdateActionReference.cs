/*
 * Names ten update kinds with implicit values 0 to 9, so reordering members changes their numeric
 * values.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    public enum UpdateActionReference
    {
        Task,
        Repository,
        Schedule,
        SMTP,
        SQLReportingUpdate,
        SQLReportingReset,
        ProviderEnabled,
        ProviderDisabled,
        UpdateProviderTask,
        ManagedObjectUpdated,
    }
}
