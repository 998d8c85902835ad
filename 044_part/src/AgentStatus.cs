/*
 * Carries a serializable summary of one agent: its identifier, computer name, status and duplicate
 * flag.
 */
using System;
using UAVR.AgentStatuses;

namespace UAVR.ServerLib.AgentStatuses
{
    [Serializable]
    public class AgentStatusDto
    {
        public string ComputerName;
        public string UniqID;
        public Status Status;
        public bool IsDuplicated;

        /// <summary>
        /// Alias of the UniqID field, so both names read and write the same value.
        /// </summary>
        public string UniqId
        {
            get { return UniqID; }
            set { UniqID = value; }
        }

        #region Constructors

        public AgentStatusDto()
        {
        }

        public AgentStatusDto(string uniqID, string computerName, Status status)
        {
            UniqID = uniqID;
            ComputerName = computerName;
            Status = status;
        }

        #endregion
    }
}
