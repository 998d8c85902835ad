/*
 * Schedules and deletes an additional task for a given client proxy.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProviderAdditionalTask
    {
        void ScheduleAdditionalTask(
            IChangeReporterProviderClientProxy clientProxy);

        void DeleteAdditionalTask(
            IChangeReporterProviderClientProxy clientProxy);
    }
}
