/*
 * Turns agent use on or off for a given client proxy.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterAgentsProvider
    {
        void UseAgents(
            IChangeReporterProviderClientProxy clientProxy, 
            bool useAgents);
    }
}
