using System.Diagnostics;

namespace Ellavan.UAVR.Common.EventLog
{
    public class EventRecord
    {
        public EventRecord(EventLogEntryType type, int eventId, string message)
        {
            Type = type;
            EventId = eventId;
            Message = message;
        }

        public EventLogEntryType Type { get; private set; }

        public int EventId { get; private set; }

        public string Message { get; private set; }
    }

    public interface ILogWriter
    {
        void AppendRecord(EventRecord record);
    }
}
