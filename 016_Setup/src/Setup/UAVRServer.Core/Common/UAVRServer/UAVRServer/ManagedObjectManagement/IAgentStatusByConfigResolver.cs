/*
 * Judges an agent state: whether the agent is outdated or enabled, and the outdated threshold time
 * span that applies to it.
 */
namespace UAVRServer.ManagedObjectManagement
{
    #region Using Directives

    using System;

    using UAVR.ServerLib.AgentStatuses;

    #endregion

    /// <summary>
    /// Determines whether agent is outdated.
    /// </summary>
    public interface IAgentStatusByConfigResolver
    {
        bool IsAgentOutDated(AgentState agentState);

        bool IsAgentEnabled(AgentState agentState);

        TimeSpan GetAgentOutdatedThreshold(AgentState agentState);
    }
}
