using System;
using System.Globalization;

namespace UAVR.Common
{
    /// <summary>
    /// One line of a session's action log: time, type, application and action, separated by tabs.
    /// </summary>
    public class LogRecord
    {
        public enum ChangeType
        {
            WindowStarted,
            WindowActivated,
            WindowClosed,
            EventFileOpened,
            EventFileClosed
        }

        public DateTime time;
        public string type;
        public string application;
        public string action;
        /// <summary>The account that runs the window's process, when the agent logged it (fifth field).</summary>
        public string owner;

        public ChangeType? Type
        {
            get
            {
                ChangeType value;
                if (Enum.TryParse(type, out value))
                    return value;
                return null;
            }
        }

        public string FullText
        {
            get { return string.IsNullOrEmpty(application) ? action : application + ": " + action; }
        }

        public string GetOwner()
        {
            return owner;
        }

        /// <summary>The window runs under another account than the session's user (Run As).</summary>
        public bool IsRunAsPerformed(SessionInfo session)
        {
            return Type == ChangeType.WindowStarted && !string.IsNullOrEmpty(owner)
                && !string.Equals(owner, session.FullUserName, StringComparison.OrdinalIgnoreCase);
        }

        public string GetObjectTypeString(SessionInfo session)
        {
            return IsRunAsPerformed(session) ? "Elevated window" : "Window";
        }

        public static LogRecord Parse(string line)
        {
            string[] parts = line.Split('\t');
            var record = new LogRecord();
            record.time = DateTime.Parse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            record.type = parts.Length > 1 ? parts[1] : string.Empty;
            record.application = parts.Length > 2 ? parts[2] : string.Empty;
            record.action = parts.Length > 3 ? parts[3] : string.Empty;
            record.owner = parts.Length > 4 ? parts[4] : string.Empty;
            return record;
        }

        public override string ToString()
        {
            return string.Join("\t", new[] { time.ToString("o", CultureInfo.InvariantCulture), type, application, action, owner }).TrimEnd('\t');
        }
    }
}
