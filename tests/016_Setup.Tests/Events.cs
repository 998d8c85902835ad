using System.Collections.Generic;
using Ellavan.UAVR.Common.EventLog;

namespace UAVRServer.Tests
{
    /// <summary>The server's event log writer, keeping the records the server writes (from any of its threads).</summary>
    internal class Events : ILogWriter
    {
        public readonly List<EventRecord> Records = new List<EventRecord>();

        public void AppendRecord(EventRecord record)
        {
            lock (Records)
                Records.Add(record);
        }
    }
}
