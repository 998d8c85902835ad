/*
 * Serializable replication state holding the last loaded session time and its start time, both
 * nullable.
 */
namespace UAVRServer.Tasks.SessionReplication
{
    using System;

    [Serializable]
    public class SRSReplicationState
    {
        #region Public Fields

        public DateTime? lastLoadedSessionTime = null;

        public DateTime? lastLoadedSessionStartTime = null;

        #endregion
    }
}
