using System;
using System.IO;

namespace UAVR.Common
{
    /// <summary>
    /// A recorded user session as the server stores it: its files are
    /// &lt;storage&gt;\&lt;server&gt;\&lt;domain.user&gt;\&lt;yyyy&gt;\&lt;MMdd&gt;\&lt;HHmmss_ffff&gt;&lt;suffix&gt; (the layout the
    /// server's retention reads), its description &lt;...&gt;sessioninfo.xml.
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
            return Path.Combine(server ?? string.Empty, (FullUserName ?? string.Empty).Replace('\\', '.'), startTime.ToString("yyyy"), startTime.ToString("MMdd"));
        }

        public string GetServerFileBase()
        {
            return startTime.ToString("HHmmss_ffff");
        }

        public string GetServerFilePath(string basePath, string suffix)
        {
            return Path.Combine(Path.Combine(basePath, GetServerFolder()), GetServerFileBase() + suffix);
        }
    }
}
