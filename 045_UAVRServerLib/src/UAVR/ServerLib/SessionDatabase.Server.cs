using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Ellavan.UAVR.Common.EventLog;
using UAVR.Common;
using UAVR.Common.Helpers;

namespace UAVR.ServerLib
{
    /// <summary>The recording server's view of a managed object's session store.</summary>
    public interface ISessionDatabase
    {
        string StoragePath { get; }
        string PublicPath { get; }
        IEnumerable<SessionInfo> GetSessions(SessionQuery query, bool reload);
        List<SessionInfo> GetLastRecievedSessions(DateTime? since);
        List<SessionInfo> GetLastSessionsSinceRecieveTime(DateTime since);
        Dictionary<string, List<string>> GetRetentionInfo(DateTime retentionDate);
        void DeleteSessions(DateTime retentionDate);
    }

    /// <summary>The server's side of the session store: it adds the sessions it downloads and deletes the expired ones.</summary>
    public partial class SessionDatabase : ISessionDatabase
    {
        private readonly ILogger _logger;
        private readonly ILogWriter _logWriter;

        public SessionDatabase()
        {
        }

        public SessionDatabase(ILogger logger, ILogWriter logWriter)
        {
            _logger = logger;
            _logWriter = logWriter;
        }

        /// <summary>The path the sessions are published at (the storage share).</summary>
        public string PublicPath { get { return StoragePath; } }

        public NetworkCredential StorageAccount { get; set; }

        public string ShortTermStoragePath { get; set; }

        public bool HasSession(Guid id)
        {
            return Sessions.Any(s => s.id == id);
        }

        /// <summary>Adds a session whose information file the downloader wrote; its actions are in the reader's log.</summary>
        public void AddSession(SessionInfo session, ActionLogReader actions)
        {
            AddSession(session);
        }

        public void AddSession(SessionInfo session)
        {
            string path = session.GetServerFilePath(StoragePath, SessionInfoSuffix);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                SerializationHelper.Obj2XmlFile(session, path);
            }
            if (_sessions != null && !HasSession(session.id))
                _sessions.Add(session);
        }

        public IEnumerable<SessionInfo> GetSessions(SessionQuery query, bool reload)
        {
            if (reload)
                Close();
            return GetSessions(query);
        }

        public List<SessionInfo> GetLastRecievedSessions(DateTime? since)
        {
            return Sessions.Where(s => since == null || s.recievedTime > since.Value).OrderBy(s => s.recievedTime).ToList();
        }

        public List<SessionInfo> GetLastSessionsSinceRecieveTime(DateTime since)
        {
            Close();
            return GetLastRecievedSessions((DateTime?)since);
        }

        /// <summary>The folders (computer, then user) that hold sessions which ended before the date.</summary>
        public Dictionary<string, List<string>> GetRetentionInfo(DateTime retentionDate)
        {
            var result = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (SessionInfo session in Sessions.Where(s => s.EndTime < retentionDate))
            {
                List<string> users;
                if (!result.TryGetValue(session.server ?? string.Empty, out users))
                    result[session.server ?? string.Empty] = users = new List<string>();
                string user = session.FullUserName ?? string.Empty;
                if (!users.Contains(user))
                    users.Add(user);
            }
            return result;
        }

        /// <summary>Deletes the sessions that ended before the date: their information and action files.</summary>
        public void DeleteSessions(DateTime retentionDate)
        {
            foreach (SessionInfo session in Sessions.Where(s => s.EndTime < retentionDate).ToList())
            {
                foreach (string suffix in new[] { SessionInfoSuffix, ActionLogReader.actionLogFileName })
                {
                    string path = session.GetServerFilePath(StoragePath, suffix);
                    try
                    {
                        if (File.Exists(path))
                            File.Delete(path);
                    }
                    catch (Exception ex)
                    {
                        _logger?.Error("Unable to delete " + path, ex);
                    }
                }
                _sessions.Remove(session);
            }
        }
    }
}
