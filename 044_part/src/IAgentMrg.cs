/*
 * Declares one-way remoting calls, which return without waiting, to retry installation or
 * force-remove an agent.
 */
using System.Runtime.Remoting.Messaging;

namespace UAVR.ServerLib
{
    public interface IServerToolboxFacade
    {
        [OneWay]
        void RetryInstallation(string managedObjectName, string uniqID);

        [OneWay]
        void ForceRemoveAgent(string managedObjectName, string uniqID);
    }
}
