// The activity upload of the UAVR server (Ellavan.UAVR.AuditArchive.ActivityRecordsUploader), missing from the tree: written
// from SessionImporter's calls. The records of a session's action log go in batches into the audit archive, where the
// Auditor reads them: ActivityRecords/<managed object guid>/<time>_<batch>.xml under the archive's root.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Ellavan.UAVR.Common.EventLog;
using UAVR.Common;

namespace Ellavan.UAVR.AuditArchive
{
    public class ActivityRecordsUploader
    {
        private const int BatchSize = 500;
        private readonly string managedObjectName;
        private readonly string archiveRootPath;
        private readonly string sessionsStoragePath;
        private readonly string publicPath;
        private readonly string managedObjectGuid;
        private readonly ILogger logger;
        private readonly ILogWriter logWriter;
        private readonly List<XElement> batch = new List<XElement>();

        public ActivityRecordsUploader(string managedObjectName, string archiveRootPath, string sessionsStoragePath, string publicPath,
            string managedObjectGuid, ILogger logger, ILogWriter logWriter)
        {
            this.managedObjectName = managedObjectName;
            this.archiveRootPath = archiveRootPath;
            this.sessionsStoragePath = sessionsStoragePath;
            this.publicPath = publicPath;
            this.managedObjectGuid = managedObjectGuid;
            this.logger = logger;
            this.logWriter = logWriter;
        }

        /// <summary>Raised when a batch is in the archive: the records read so far are done with.</summary>
        public event Action BatchUploaded;

        public void ProcessActivity(LogRecord record, SessionInfo session, ItemInfo item, bool logonLogoffCredentialsExists)
        {
            batch.Add(new XElement("activity",
                new XAttribute("time", record.time.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("type", record.Type.ToString()),
                new XAttribute("application", record.application ?? string.Empty),
                new XAttribute("action", record.action ?? string.Empty),
                new XAttribute("computer", session.server ?? string.Empty),
                new XAttribute("user", session.FullUserName ?? string.Empty),
                new XAttribute("session", session.id),
                new XAttribute("video", session.GetServerFilePath(publicPath, SessionInfo.ActiveSessionVideoExt)),
                new XAttribute("itemType", item.ItemType ?? string.Empty),
                new XAttribute("item", item.ItemValue ?? string.Empty),
                new XAttribute("logonCredentials", logonLogoffCredentialsExists)));
            if (batch.Count >= BatchSize)
                FlushBatch();
        }

        public void FlushBatch()
        {
            if (batch.Count == 0)
                return;
            string folder = Path.Combine(Path.Combine(archiveRootPath, "ActivityRecords"), managedObjectGuid);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + "_" + Guid.NewGuid().ToString("N") + ".xml");
            new XElement("activityRecords", new XAttribute("managedObject", managedObjectName), batch).Save(file);
            logger.Debug("{0} activity records of {1} uploaded to {2}", batch.Count, managedObjectName, file);
            batch.Clear();
            BatchUploaded?.Invoke();
        }
    }
}

namespace Ellavan.UAVR.ServerLib.Properties
{
    internal static class Resources
    {
        internal const string SessionImporter_Import_Cannot_transfer_data_to_Ellavan_Auditor_Server__Data_for_one_video_record_is_lost =
            "Cannot transfer data to Ellavan Auditor Server. Data for one video record is lost.";
    }
}
