using System.Collections.Generic;
using UAVR.ServerLib.AgentStatuses;

namespace UAVR.ServerLib
{
    public interface IManagedAgents
    {
        IEnumerable<AgentStatusDto> GetAgentCollection(string managedObjectName);
    }
}
