using System;

namespace UAVR.ServerLib.AgentStatuses
{
    /// <summary>
    /// What the server knows of one monitored computer: the computer's state from its source and the state of its agent.
    /// </summary>
    [Serializable]
    public class Status
    {
        public ComputerState ComputerState;
        public AgentState AgentState;
        public bool IsDisabled;

        public Status()
        {
        }

        public Status(ComputerState computerState)
        {
            ComputerState = computerState;
        }

        public Status(AgentState agentState)
        {
            AgentState = agentState;
        }

        public Status(ComputerState computerState, AgentState agentState)
        {
            ComputerState = computerState;
            AgentState = agentState;
        }

        public bool HasInitialComputerInfo
        {
            get { return ComputerState != null; }
        }

        /// <summary>
        /// True when the agent has an owner other than the given one: its callers report such an agent as "Duplicate".
        /// </summary>
        public bool IsOwnedBy(string owner)
        {
            return AgentState != null && !string.IsNullOrEmpty(AgentState.CurrentOwner) && !string.Equals(AgentState.CurrentOwner, owner, StringComparison.OrdinalIgnoreCase);
        }

        public bool HasInstallationInfo
        {
            get { return AgentState != null && AgentState.InstallationState != null; }
        }
    }
}
