using System;
using System.IO;

namespace UAVR.Common
{
    /// <summary>
    /// A recorded user session as the server stores it: its files are
    /// &lt;storage&gt;\&lt;server&gt;\&lt;user&gt;\&lt;start&gt;_&lt;id&gt;&lt;suffix&gt;, its description &lt;...&gt;sessioninfo.xml.
    /// </summary>
    [Serializable]
    public class SessionInfo
    {
        public static string CurrentAuditSessionId = ".avi";
        public const string ActiveSessionVideoExt = ".avi";
        public const string SessionInfoFileName = "sessioninfo.xml";

        public Guid id;
        public string sessionId;
        public string server;
        public string domain;
        public string user;
        public DateTime startTime;
        public DateTime EndTime;
        public DateTime recievedTime;

        public string FullUserName
        {
            get { return string.IsNullOrEmpty(domain) ? user : domain + "\\" + user; }
        }

        public string Description
        {
            get { return string.Format("{0} {1} {2} {3:u}", id, server, FullUserName, startTime); }
        }

        public string GetServerFolder()
        {
            return Path.Combine(server ?? string.Empty, (FullUserName ?? string.Empty).Replace('\\', '_'));
        }

        public string GetServerFileBase()
        {
            return startTime.ToString("yyyyMMdd_HHmmss") + "_" + id.ToString("N");
        }

        public string GetServerFilePath(string basePath, string suffix)
        {
            return Path.Combine(Path.Combine(basePath, GetServerFolder()), GetServerFileBase() + suffix);
        }
    }
}
