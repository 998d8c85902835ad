/*
 * Reconfigures an item from a given server configuration object.
 */
namespace UAVRServer.ManagedObjectManagement
{
    using Ellavan.UAVR.ServerLib.Configuration;

    public interface IConfigurableItem
    {
        void PerformReconfiguration(UavrServerConfiguration uavrServerConfiguration);
    }
}
