/*
 * Builds AgentStatusDto values from a remote ComputerState, a local AgentState or both. Each
 * status is marked disabled when the factory was created with moEnabled false. The set of seen
 * unique IDs lasts as long as the factory, so an ID is flagged as duplicated from its second
 * status onward.
 */
using System;
using System.Collections.Generic;

using UAVR.ServerLib.AgentStatuses;

using AgentStatusDto=UAVR.ServerLib.AgentStatuses.AgentStatusDto;

using Status = UAVR.ServerLib.AgentStatuses.Status;

namespace UAVRServer.ManagedObjectManagement
{
    public class StatusFactory
    {
        private readonly bool m_moEnabled;
        private readonly HashSet<string> m_uniqueIds=new HashSet<string>();
        public StatusFactory(bool moEnabled)
        {
            m_moEnabled = moEnabled;
        }
        internal AgentStatusDto GetStatus(ComputerState remote, AgentState local)
        {
            if (remote == null) throw new ArgumentNullException(nameof(remote));
            if (local == null) throw new ArgumentNullException(nameof(local));
            var status = new Status(remote, local) {IsDisabled = !m_moEnabled};
            var ret = new AgentStatusDto(remote.UniqId, remote.InitialName,
                                      status);
            // The duplicate check uses the local unique ID, while the DTO itself carries the
            // remote ID and name.
            ret.IsDuplicated = IsDuplicated(local.UniqId);
            return ret;
        }

        /// <summary>
        /// For IDs A, B, A the results are false, false, true; null or empty IDs are never recorded
        /// or flagged.
        /// </summary>
        private bool IsDuplicated(string uniqId)
        {
            if(string.IsNullOrEmpty(uniqId)) return false;            
            if (m_uniqueIds.Contains(uniqId)) return true;
            m_uniqueIds.Add(uniqId);
            return false;
        }

        internal AgentStatusDto GetStatus(ComputerState remote)
        {
            var status = new Status(remote) { IsDisabled = !m_moEnabled };
            var ret = new AgentStatusDto(remote.UniqId, remote.InitialName, status);
            ret.IsDuplicated = IsDuplicated(remote.UniqId);
            return ret;
        }

        internal AgentStatusDto GetStatus(AgentState local)
        {
            var status = new Status(local) { IsDisabled = !m_moEnabled };
            var ret = new AgentStatusDto(local.UniqId, local.ComputerName, status);
            ret.IsDuplicated = IsDuplicated(local.UniqId);
            return ret;
        }
    }
}
