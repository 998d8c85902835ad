using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UAVR.Common;
using UAVR.Common.Helpers;

namespace UAVR.ServerLib
{
    public enum Grouping
    {
        ByUsers,
        ByServers,
        ByApplications
    }

    /// <summary>
    /// Which sessions a report or a retention run takes: a time range (UTC), servers, users, applications and a text.
    /// Empty lists take all.
    /// </summary>
    public class SessionQuery
    {
        public DateTime from = DateTime.MinValue;
        public DateTime to = DateTime.MaxValue;
        public List<string> servers = new List<string>();
        public List<string> users = new List<string>();
        public List<string> Application;
        public string Text;

        public bool Matches(SessionInfo session)
        {
            return session.startTime <= to && session.EndTime >= from
                && (servers == null || servers.Count == 0 || servers.Contains(session.server, StringComparer.OrdinalIgnoreCase))
                && (users == null || users.Count == 0 || users.Contains(session.FullUserName, StringComparer.OrdinalIgnoreCase));
        }

        public bool Matches(LogRecord record)
        {
            return (Application == null || Application.Count == 0 || Application.Contains(record.application, StringComparer.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(Text) || (record.FullText ?? string.Empty).IndexOf(Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }

    /// <summary>
    /// The sessions of one managed object that the server stored: each session's description file
    /// (*sessioninfo.xml) under StoragePath, with its action log beside it.
    /// </summary>
    public partial class SessionDatabase : IDisposable
    {
        public const string SessionInfoSuffix = "sessioninfo.xml";

        private List<SessionInfo> _sessions;

        public string StoragePath { get; set; }

        public void Open()
        {
            _sessions = new List<SessionInfo>();
            if (!Directory.Exists(StoragePath))
                return;
            foreach (string file in Directory.GetFiles(StoragePath, "*" + SessionInfoSuffix, SearchOption.AllDirectories))
                _sessions.Add(SerializationHelper.XmlFile2Obj<SessionInfo>(file));
        }

        public void Close()
        {
            _sessions = null;
        }

        public void Dispose()
        {
            Close();
        }

        private IEnumerable<SessionInfo> Sessions
        {
            get
            {
                if (_sessions == null)
                    Open();
                return _sessions;
            }
        }

        public IEnumerable<SessionInfo> GetSessions(SessionQuery query)
        {
            return Sessions.Where(query.Matches).OrderBy(s => s.startTime).ToList();
        }

        public IEnumerable<LogRecord> GetActions(SessionInfo session)
        {
            string path = session.GetServerFilePath(StoragePath, ActionLogReader.actionLogFileName);
            if (!File.Exists(path))
                return new LogRecord[0];
            using (var reader = new ActionLogReader(path))
                return reader.ToList();
        }

        public IEnumerable<string> GetUniqueComputers()
        {
            return Sessions.Select(s => s.server).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(s => s).ToList();
        }

        public IEnumerable<string> GetUniqueUsers()
        {
            return Sessions.Select(s => s.FullUserName).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(s => s).ToList();
        }

        public IEnumerable<string> GetApplications()
        {
            return Sessions.SelectMany(GetActions).Select(r => r.application).Where(a => !string.IsNullOrEmpty(a))
                .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(a => a).ToList();
        }
    }
}
