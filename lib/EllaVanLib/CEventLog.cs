using System;
using System.Diagnostics;

namespace EllaVanLib
{
    /// <summary>The entries of a product program in the Application event log, under the program's source (by default its job's name).</summary>
    public class CEventLog
    {
        private static readonly CEventLog instance = new CEventLog();
        private static string sourceId = string.Empty;

        public static void SetSourceId(string id)
        {
            sourceId = id;
        }

        public static CEventLog GetInstance()
        {
            return instance;
        }

        /// <summary>Writes an entry of a type (Information, Warning or Error).</summary>
        public void LogEvent(string type, string message)
        {
            try
            {
                if (sourceId.Length == 0)
                    sourceId = TaskScheduler.CScheduledTaskMaster.GetJobName();
                if (!EventLog.SourceExists(sourceId))
                    EventLog.CreateEventSource(sourceId, "Application");
                EventLog.WriteEntry(sourceId, message, (EventLogEntryType)Enum.Parse(typeof(EventLogEntryType), type, true));
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot write to the event log as {0}: {1}", sourceId, ex.Message);
            }
        }
    }
}
