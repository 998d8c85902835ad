/*
 * Prepares a provider to run for a given client proxy.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProviderRunable
    {
        void PrepareToRun(IChangeReporterProviderClientProxy clientProxy);
    }
}
