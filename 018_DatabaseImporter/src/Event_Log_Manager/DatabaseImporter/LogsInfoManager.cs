using System;
using System.Collections.Generic;
using System.IO;
using EllaVanLib;

namespace ELMLib
{
    /// <summary>The original name of an archived event-log file that was renamed when it was moved.</summary>
    [Serializable]
    public class LogFileInfo
    {
        public string FileName = string.Empty;
        public string OldFileName = string.Empty;
    }

    /// <summary>
    /// The original names of a managed object's archived files, per date folder: [repository]\Logs\[managed object]\
    /// [date folder]\LogsInfo.xml (the XML of a list of <see cref="LogFileInfo"/>).
    /// </summary>
    public class LogsInfoManager
    {
        private const string InfoFileName = "LogsInfo.xml";
        private readonly string logsPath;
        private readonly Dictionary<string, List<LogFileInfo>> folders = new Dictionary<string, List<LogFileInfo>>(StringComparer.OrdinalIgnoreCase);

        public LogsInfoManager(string logsPath)
        {
            this.logsPath = logsPath;
        }

        public void Load(string dateFolder)
        {
            if (folders.ContainsKey(dateFolder))
                return;
            string path = Path.Combine(Path.Combine(logsPath, dateFolder), InfoFileName);
            folders[dateFolder] = File.Exists(path) ? XmlUtility.XmlStr2Obj<List<LogFileInfo>>(XmlUtility.ReadFromFile(path)) : new List<LogFileInfo>();
        }

        /// <summary>The original name of a file of the date folder; null when it kept its name.</summary>
        public string GetOldFileName(string fileName, string dateFolder)
        {
            List<LogFileInfo> infos;
            if (!folders.TryGetValue(dateFolder, out infos))
                return null;
            LogFileInfo info = infos.Find(x => string.Equals(x.FileName, fileName, StringComparison.OrdinalIgnoreCase));
            return info == null ? null : info.OldFileName;
        }
    }
}
