/*
 * Serializable record that bundles a managed object's name with the saved state of its retention,
 * reporting and session-replication tasks, so the whole set can be persisted and restored
 * together.
 */
using System;
using UAVR.SessionReplication;
using UAVR.Tasks.Reporting;
using UAVR.Tasks.SessionRetention;

namespace UAVR.ManagedObjectManagement
{
    [Serializable]
    public class ManagedObjectPersistenceRecord
    {
        public String Name;
        public RetentionState RetentionState;
        public ReporterState ReportState;
        public SRSReplicationState SRSReplicationState;

        /// <summary>
        /// Parameterless constructor lets a serializer create an empty record and then fill the
        /// public fields.
        /// </summary>
        public ManagedObjectPersistenceRecord(){}

        public ManagedObjectPersistenceRecord(String name, RetentionState retentionState, ReporterState reportState, SRSReplicationState sessionReplicationState)
        {
            Name = name;
            RetentionState = retentionState;
            ReportState = reportState;
            SRSReplicationState = sessionReplicationState;
        }
    }
}
