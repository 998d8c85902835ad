/*
 * Serializable watermark: the receive time of the newest session already replicated, or null when
 * none has been.
 */
using System;

namespace UAVR.SessionReplication
{
    [Serializable]
    public class SRSReplicationState
    {
        public DateTime? lastLoadedSessionTime;
    }
}
