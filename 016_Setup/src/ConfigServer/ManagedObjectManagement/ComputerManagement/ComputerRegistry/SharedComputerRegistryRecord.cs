/*
 * Defines serializable records for persisting computer-registry data. SharedComputerRegistryRecord
 * flattens a computer's owners, agent timestamps and installation info into plain OwnerRecord,
 * AgentStateRecord and InstallInfoRecord values. GetAgentState rebuilds an AgentState from those
 * stored parts. ManagedObjectPersistenceRecord separately pairs a name with retention, reporting
 * and session-replication task states.
 */
using System;
using System.Collections.Generic;


using UAVR.Common;

using UAVR.ServerLib.AgentStatuses;

using UAVRServer.Properties;

using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;
using Ellavan.UAVR.ConfigServer;

namespace UAVRServer.Persistence
{
    /// <summary>
    /// Plain holder of per-object task states; the public parameterless constructor lets a
    /// serializer create an empty instance and then fill the public fields.
    /// </summary>
    [Serializable]
    public class ManagedObjectPersistenceRecord
    {
        public string Name;
        public UAVR.Tasks.SessionRetention.RetentionState RetentionState;
        public UAVR.Tasks.Reporting.ReporterState ReportState;
        public UAVRServer.Tasks.SessionReplication.SRSReplicationState SRSReplicationState;

        public ManagedObjectPersistenceRecord(){}

        public ManagedObjectPersistenceRecord(string name, UAVR.Tasks.SessionRetention.RetentionState retentionState, UAVR.Tasks.Reporting.ReporterState reportState, UAVRServer.Tasks.SessionReplication.SRSReplicationState sessionReplicationState)
        {
            Name = name;
            RetentionState = retentionState;
            ReportState = reportState;
            SRSReplicationState = sessionReplicationState;
        }
    }
    [Serializable]
    public class SharedComputerRegistryRecord
    {
        public string UniqID;
        public List<OwnerRecord> Owners;
        public AgentStateRecord AgentState;
        public InstallInfoRecord InstallInfoRecord;
        public string ComputerSource;
        public SharedComputerRegistryRecord(){}
        /// <summary>
        /// Each owner becomes a new OwnerRecord holding the owner name plus the account, computer
        /// name and source type from its ComputerSettings data. An empty sequence gives an empty
        /// Owners list. ComputerSource is not set here and stays null.
        /// </summary>
        public SharedComputerRegistryRecord(string uniqId, IEnumerable<Owner<ComputerSettings>> owners,  ComputerSettings settings, AgentState agentState)
        {
            UniqID = uniqId;
            Owners = new List<OwnerRecord>();
            foreach (var owner in owners)
            {
                var rec = new OwnerRecord();
                rec.Name = owner.OwnerName;
                rec.Account = owner.Data.Account;
                rec.ComputerName = owner.Data.ComputerName;
                rec.SourceType = owner.Data.SourceType;
                Owners.Add(rec);
            }
            AgentState = new AgentStateRecord() { LastConnectionTime = agentState.LastConnectionTime,
                LastConfigurationUpdateTime = agentState.LastConfigurationUpdateTime,
                LastSessionDownloadTime = agentState.LastSessionDownloadTime};
            // Install info mixes two sources: account and computer name come from the settings
            // argument, while times, status and type come from the agent's InstallationState.
            InstallInfoRecord = new InstallInfoRecord() { 
			Account = settings.Account,
			ComputerName = settings.ComputerName,
			StartTime = agentState.InstallationState.StartTime,
			CompleteTime = agentState.InstallationState.CompleteTime,
			Status = agentState.InstallationState.Status,
			Type = agentState.InstallationState.Type };
        }
        /// <summary>
        /// Reverses the constructor for agent data only, so both AgentState and InstallInfoRecord
        /// must be non-null. Timestamps come from AgentState and installation fields from
        /// InstallInfoRecord. UniqID, Owners, ComputerSource and the stored account and computer
        /// name are not carried into the result.
        /// </summary>
        public AgentState GetAgentState()
        {
            var ret = new AgentState();
            ret.LastConnectionTime = this.AgentState.LastConnectionTime;
            ret.LastConfigurationUpdateTime = this.AgentState.LastConfigurationUpdateTime;
            ret.LastSessionDownloadTime = this.AgentState.LastSessionDownloadTime;
            ret.InstallationState = new UAVR.ServerLib.AgentStatuses.InstallationState() { 
				CompleteTime = InstallInfoRecord.CompleteTime,
				StartTime = InstallInfoRecord.StartTime,
				Status = InstallInfoRecord.Status,
				Type = InstallInfoRecord.Type };
            return ret;
        }
    }
    [Serializable]
    public class InstallInfoRecord
    {
        public string ComputerName;
        public SecuredAccount Account;
        DateTime? completeTime;
        DateTime? startTime;
        UAVR.AgentStatuses.InstallationOperationType _type;
        UAVR.AgentStatuses.InstallationStatus _status;

        public DateTime? CompleteTime { get => completeTime; set => completeTime = value; }
        public DateTime? StartTime { get => startTime; set => startTime = value; }
        public UAVR.AgentStatuses.InstallationOperationType Type { get => _type; set => _type = value; }
        public UAVR.AgentStatuses.InstallationStatus Status { get => _status; set => _status = value; }
    }
}
