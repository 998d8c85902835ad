using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using UAVR.Common;

namespace UAVR.ServerLib.AdHocReports
{
    /// <summary>
    /// The ad-hoc activity report: the sessions a query takes, grouped by user, server or application, as HTML;
    /// detailed, each session lists its actions that pass the application and text filters.
    /// </summary>
    public class AdHocReport
    {
        /// <summary>Called with (total, done) after each session; returning false cancels the report.</summary>
        public event Func<int, int, bool> ProgressEvent;

        public int Generate(SessionDatabase db, ReportParameters parameters, TextWriter writer)
        {
            SessionQuery query = parameters.query ?? new SessionQuery();
            List<SessionInfo> sessions = db.GetSessions(query).ToList();
            var groups = new SortedDictionary<string, List<KeyValuePair<SessionInfo, List<LogRecord>>>>(StringComparer.OrdinalIgnoreCase);
            int added = 0;
            for (int i = 0; i < sessions.Count; i++)
            {
                SessionInfo session = sessions[i];
                List<LogRecord> actions = db.GetActions(session).Where(query.Matches).ToList();
                bool filtered = (query.Application != null && query.Application.Count > 0) || !string.IsNullOrEmpty(query.Text);
                if (!filtered || actions.Count > 0)
                {
                    foreach (string key in GroupKeys(parameters.grouping, session, actions))
                    {
                        List<KeyValuePair<SessionInfo, List<LogRecord>>> list;
                        if (!groups.TryGetValue(key, out list))
                            groups[key] = list = new List<KeyValuePair<SessionInfo, List<LogRecord>>>();
                        list.Add(new KeyValuePair<SessionInfo, List<LogRecord>>(session, actions));
                    }
                    added++;
                }
                var progress = ProgressEvent;
                if (progress != null && !progress(sessions.Count, i + 1))
                    break;
            }
            Write(writer, parameters, groups);
            return added;
        }

        private static IEnumerable<string> GroupKeys(Grouping grouping, SessionInfo session, List<LogRecord> actions)
        {
            switch (grouping)
            {
                case Grouping.ByServers:
                    return new[] { session.server };
                case Grouping.ByApplications:
                    var apps = actions.Select(a => a.application).Where(a => !string.IsNullOrEmpty(a)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                    return apps.Count > 0 ? (IEnumerable<string>)apps : new[] { string.Empty };
                default:
                    return new[] { session.FullUserName };
            }
        }

        private static void Write(TextWriter w, ReportParameters parameters, SortedDictionary<string, List<KeyValuePair<SessionInfo, List<LogRecord>>>> groups)
        {
            w.WriteLine("<html><head><meta charset=\"utf-8\"><title>User activity</title></head><body>");
            foreach (var group in groups)
            {
                w.WriteLine("<h2>{0}</h2>", WebUtility.HtmlEncode(group.Key));
                w.WriteLine("<table border=\"1\"><tr><th>User</th><th>Server</th><th>Start</th><th>End</th></tr>");
                foreach (var entry in group.Value)
                {
                    SessionInfo s = entry.Key;
                    w.WriteLine("<tr><td>{0}</td><td>{1}</td><td>{2:u}</td><td>{3:u}</td></tr>",
                        WebUtility.HtmlEncode(s.FullUserName), WebUtility.HtmlEncode(s.server), s.startTime, s.EndTime);
                    if (parameters.isDetailed)
                    {
                        foreach (LogRecord r in entry.Value)
                            w.WriteLine("<tr><td></td><td>{0:u}</td><td colspan=\"2\">{1}</td></tr>", r.time, WebUtility.HtmlEncode(r.FullText));
                    }
                }
                w.WriteLine("</table>");
            }
            w.WriteLine("</body></html>");
        }
    }
}
