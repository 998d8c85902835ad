// The UAVR server's event-log writer (namespace Ellavan.UAVR.Common.EventLog), missing from the tree: written from its
// callers in 016. Records go to the Windows event log through System.Diagnostics.EventLog (on Mono set
// MONO_EVENTLOG_TYPE=local:<folder>); a record repeated within the skip interval is written once.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Ellavan.UAVR.Common.EventLog
{
    public static class EventsHelper
    {
        private const int ServiceStarted = 100;
        private const int ServiceStopped = 101;
        private const int CommonError = 200;
        private const int CommonWarning = 300;

        public static EventRecord GetStartServiceEvent()
        {
            return new EventRecord(EventLogEntryType.Information, ServiceStarted, "The UAVR server service has started.");
        }

        public static EventRecord GetStopServiceEvent()
        {
            return new EventRecord(EventLogEntryType.Information, ServiceStopped, "The UAVR server service has stopped.");
        }

        public static EventRecord GetCommonErrorEvent(string managedObject, string item, string target, string message)
        {
            return Make(EventLogEntryType.Error, CommonError, managedObject, item, target, message);
        }

        public static EventRecord GetCommonErrorWithoutTargetEvent(string managedObject, string item, string message)
        {
            return Make(EventLogEntryType.Error, CommonError, managedObject, item, null, message);
        }

        public static EventRecord GetCommonErrorWithoutItemEvent(string managedObject, string message)
        {
            return Make(EventLogEntryType.Error, CommonError, managedObject, null, null, message);
        }

        public static EventRecord GetCommonWarningEvent(string managedObject, string item, string target, string message)
        {
            return Make(EventLogEntryType.Warning, CommonWarning, managedObject, item, target, message);
        }

        public static EventRecord GetCommonWarningWithoutTargetEvent(string managedObject, string item, string message)
        {
            return Make(EventLogEntryType.Warning, CommonWarning, managedObject, item, null, message);
        }

        public static EventRecord GetCommonWarningWithoutItemEvent(string managedObject, string message)
        {
            return Make(EventLogEntryType.Warning, CommonWarning, managedObject, null, null, message);
        }

        public static EventRecord GetCommonWarningWithoutMoEvent(string message)
        {
            return Make(EventLogEntryType.Warning, CommonWarning, null, null, null, message);
        }

        private static EventRecord Make(EventLogEntryType type, int id, string managedObject, string item, string target, string message)
        {
            string text = string.Empty;
            if (managedObject != null)
                text += "Managed object: " + managedObject + Environment.NewLine;
            if (item != null)
                text += "Monitored item: " + item + Environment.NewLine;
            if (target != null)
                text += "Computer: " + target + Environment.NewLine;
            return new EventRecord(type, id, text + message);
        }
    }

    public class EventLogWrapper
    {
        private readonly string source;
        private readonly string logName;

        public EventLogWrapper(string source, string logName)
        {
            this.source = source;
            this.logName = logName;
        }

        public void WriteEntry(EventRecord record)
        {
            if (!System.Diagnostics.EventLog.SourceExists(source))
                System.Diagnostics.EventLog.CreateEventSource(source, logName);
            System.Diagnostics.EventLog.WriteEntry(source, record.Message, record.Type, record.EventId);
        }
    }

    public class EventLogWriter : ILogWriter
    {
        private readonly EventLogWrapper wrapper;
        private readonly TimeSpan skipDuplicationInterval;
        private readonly Dictionary<string, DateTime> written = new Dictionary<string, DateTime>();

        public EventLogWriter(EventLogWrapper wrapper, TimeSpan skipDuplicationInterval)
        {
            this.wrapper = wrapper;
            this.skipDuplicationInterval = skipDuplicationInterval;
        }

        public void AppendRecord(EventRecord record)
        {
            lock (written)
            {
                string key = record.EventId + record.Message;
                DateTime last;
                if (written.TryGetValue(key, out last) && DateTime.Now - last < skipDuplicationInterval)
                    return;
                written[key] = DateTime.Now;
            }
            try
            {
                wrapper.WriteEntry(record);
            }
            catch (Exception ex)
            {
                global::UAVR.TraceService.CommonLogger.Error("Cannot write to the event log: " + record.Message, ex);
            }
        }
    }
}
