using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace RepositoryLib
{
    /// <summary>
    /// The ELM repository: one folder a computer, each holding its archived event-log files, and a description file
    /// per archive named [computer]_[event log]_[first record]_[first time]_[last record]_[last time].descr (hexadecimal
    /// numbers, times in seconds since 1970 UTC).
    /// </summary>
    public static class Repository
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly Regex DescFileName = new Regex(@"^([^_]+)_(.+)_([0-9A-Fa-f]+)_([0-9A-Fa-f]+)_([0-9A-Fa-f]+)_([0-9A-Fa-f]+)\.descr$");

        public static List<string> GetComputers(string repositoryPath)
        {
            List<string> result = new List<string>();
            if (Directory.Exists(repositoryPath))
            {
                foreach (string dir in Directory.GetDirectories(repositoryPath))
                    result.Add(Path.GetFileName(dir));
            }
            return result;
        }

        public static bool ParseDescFileName(string fileName, ref string computerName, ref string eventLogName, ref uint startRecordNumber,
            ref DateTime startDateTime, ref uint endRecordNumber, ref DateTime endDateTime)
        {
            Match m = DescFileName.Match(fileName);
            if (!m.Success)
                return false;
            computerName = m.Groups[1].Value;
            eventLogName = m.Groups[2].Value;
            startRecordNumber = Convert.ToUInt32(m.Groups[3].Value, 16);
            startDateTime = DWORDToTime(Convert.ToUInt32(m.Groups[4].Value, 16));
            endRecordNumber = Convert.ToUInt32(m.Groups[5].Value, 16);
            endDateTime = DWORDToTime(Convert.ToUInt32(m.Groups[6].Value, 16));
            return true;
        }

        /// <summary>A time as an event log keeps it: seconds since 1970 UTC.</summary>
        public static uint TimeToDWORD(DateTime time)
        {
            return (uint)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime DWORDToTime(uint seconds)
        {
            return Epoch.AddSeconds(seconds);
        }
    }

    /// <summary>An archived event-log record, as the archive (.adevt) files hold them.</summary>
    [Serializable]
    public class NewEventLogRecord
    {
        [Flags]
        public enum EventTypeList
        {
            None = 0,
            EVENTLOG_ERROR_TYPE = 0x1,
            EVENTLOG_WARNING_TYPE = 0x2,
            EVENTLOG_INFORMATION_TYPE = 0x4,
            EVENTLOG_SUCCESS_AUDIT = 0x8,
            EVENTLOG_AUDIT_FAILURE = 0x10,
            EVENTLOG_SUCCESS = 0x20,
            EVENTLOG_FAILED_AUDIT = 0x40,
            Service = EVENTLOG_ERROR_TYPE | EVENTLOG_WARNING_TYPE | EVENTLOG_INFORMATION_TYPE | EVENTLOG_SUCCESS,
            All = Service | EVENTLOG_SUCCESS_AUDIT | EVENTLOG_AUDIT_FAILURE | EVENTLOG_FAILED_AUDIT
        }

        public string Computer = string.Empty;
        public string EventLog = string.Empty;
        public uint RecordNumber;
        public DateTime TimeGenerated;
        public int EventID;
        public EventTypeList EventType;
        public int Category;
        public string Source = string.Empty;
        public string User = string.Empty;
        public string Description = string.Empty;
    }
}
