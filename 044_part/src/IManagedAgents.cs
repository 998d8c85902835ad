/*
 * WCF service contract that returns agent status summaries for a named managed object.
 */
using System.Collections.Generic;
using System.ServiceModel;
using UAVR.ServerLib.AgentStatuses;

namespace UAVR.ServerLib
{
    [ServiceContract]
    public interface IManagedAgents
    {
        [OperationContract]
        IEnumerable<AgentStatusDto> GetAgentCollection(string managedObjectName);
    }
}
