/*
 * Replays the action logs of a batch of recorded sessions into an activity uploader, then works
 * out how far the caller's watermarks may advance. Import opens each session's log under the
 * archive account and hands every typed record to a per-session uploader. The reader's saved
 * position moves through the uploader's BatchUploaded event. Sessions missing from the sessions
 * map are skipped. Sessions that succeed or fail with a non-Hrx exception are removed from the map
 * and counted as processed. On exit, even after an Hrx abort, times that pass no unprocessed
 * session go to the update callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Ellavan.AuditCore;
using Ellavan.AuditCore.ConfigServer;
using Ellavan.UAVR.AuditArchive;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.Common.Impersonation;
using Ellavan.UAVR.ConfigServer;
using UAVR;
using UAVR.Common;

namespace UAVRServer.Tasks.SessionReplication
{
    public class SessionImporter
    {
        private readonly IEnumerable<SessionInfo> sessions;
        private readonly string archiveMoPath;
        private readonly string stsMoPath;
        private readonly NetworkCredential archiveAccount;
        private readonly string sessionsStoragePath;
        private readonly string publicPath;
        private readonly string managedObjectName;
        private readonly string managedObjectGuid;
        private readonly string archiveRootPath;
        /// <summary>
        /// Invoked at most once per Import with the received-time and start-time watermarks; either
        /// argument may be null, but never both.
        /// </summary>
        private readonly Action<DateTime?, DateTime?> updateLastSessionAction;
        private readonly ILogWriter logWriter; 
        private readonly ILogger logger;
        private readonly ISessionsMap sessionsMap;

        public SessionImporter(IEnumerable<SessionInfo> sessions, string stsMoPath, string archiveMoPath, NetworkCredential archiveAccount, string sessionsStoragePath, string publicPath, string managedObjectName, string managedObjectGuid, string archiveRootPath, Action<DateTime?, DateTime?> updateLastSessionAction, ISessionsMap sessionsMap, ILogWriter logWriter, ILogger logger)
        {
            this.sessions = sessions;
            this.archiveMoPath = archiveMoPath;
            this.stsMoPath = stsMoPath;
            this.publicPath = publicPath;
            this.managedObjectName = managedObjectName;
            this.managedObjectGuid = managedObjectGuid;
            this.archiveRootPath = archiveRootPath;
            this.archiveAccount = archiveAccount;
            this.sessionsStoragePath = sessionsStoragePath;
            this.updateLastSessionAction = updateLastSessionAction;
            this.logWriter = logWriter;
            this.logger = logger;
            this.sessionsMap = sessionsMap;
        }

        public void Import()
        {
            List<SessionInfo> processedSessions = new List<SessionInfo>();
            try
            {
                // One impersonator serves the whole batch, and it is switched on only while each
                // log reader is created, so folder and position-file work runs without
                // impersonation.
                using (IImpersonator impersonator = ImpersonatorFactory.CreateLtsImpersonator(archiveAccount))
                {
                    foreach (SessionInfo session in sessions)
                    {
                        // Ensures the session's folder under stsMoPath exists before its files are
                        // touched; after a run that throws nothing, the folder is deleted again if
                        // it is empty.
                        string serverVideoFolderPath = Path.Combine(stsMoPath, session.GetServerFolder());
                        if (!Directory.Exists(serverVideoFolderPath))
                        {
                            Directory.CreateDirectory(serverVideoFolderPath);
                        }

                        // A new uploader is made for each session, so batching and the
                        // BatchUploaded subscription never span two sessions.
                        ActivityRecordsUploader uploader = new ActivityRecordsUploader(managedObjectName, archiveRootPath, sessionsStoragePath, publicPath, managedObjectGuid, logger, logWriter);
                        // Set from the sessions map once the item is found, so the error event
                        // below can name the item; it stays empty if the failure comes earlier.
                        string itemValue = string.Empty;
                        try
                        {
                            string logActionPath = session.GetServerFilePath(archiveMoPath, Consts.ActionsSuffix);
                            SessionPosition logPosition = null;
                            ActionLogReader actionReader = null;
                            try
                            {
                                // The position object is kept under stsMoPath and given to the
                                // reader. It is advanced through the reader's
                                // UpdateSessionPosition handler whenever the uploader reports an
                                // uploaded batch.
                                logPosition = new SessionPosition(session.GetServerFilePath(stsMoPath, Consts.PositionSuffix));
                                // Impersonation covers only opening the archive log. The outer
                                // finally undoes it again, which matters if the reader constructor
                                // throws before the next line runs.
                                impersonator.Impersonate();
                                actionReader = new ActionLogReader(logActionPath, logPosition);
                                impersonator.Undo();
                                try
                                {
                                    // Ties position updates to uploads, so the stored position
                                    // moves only when a batch is reported sent; the handler is
                                    // detached in the finally before the reader is disposed.
                                    uploader.BatchUploaded += actionReader.UpdateSessionPosition;

                                    // A session unknown to the map is not uploaded, yet it still
                                    // falls through to removal and counts as processed.
                                    ItemInfo itemInfo = sessionsMap.GetItemInfo(session.id);
                                    if (itemInfo != null)
                                    {
                                        itemValue = itemInfo.ItemValue;
                                        // Scans the whole log with a second reader before the
                                        // upload pass; the resulting flag goes along with every
                                        // record to ProcessActivity.
                                        bool logonLogoffCredentialsExists = IsLogonLogoffRecordsExists(logActionPath);
                                        foreach (
                                            LogRecord record in
                                                actionReader.Where(record => record.Type.HasValue))
                                        {
                                            // Only records whose Type has a value are uploaded;
                                            // the rest are skipped here.
                                            uploader.ProcessActivity(record, session, itemInfo, logonLogoffCredentialsExists);
                                        }
                                        // Sends the records the uploader still holds, while the
                                        // position handler is still attached.
                                        uploader.FlushBatch();
                                    }
                                }
                                finally
                                {
                                    uploader.BatchUploaded -= actionReader.UpdateSessionPosition;
                                }
                            }
                            finally
                            {
                                impersonator.Undo();
                                if (actionReader != null)
                                {
                                    actionReader.Dispose();
                                }
                                if (logPosition != null)
                                {
                                    logPosition.Dispose();
                                }
                            }
                            // Reached only when nothing above threw; a folder left empty is
                            // removed, and one holding entries stays.
                            if (Directory.GetFileSystemEntries(serverVideoFolderPath).Length == 0)
                            {
                                Directory.Delete(serverVideoFolderPath);
                            }
                        }
                        catch (Hrx hrx)
                        {
                            // Hrx is logged and rethrown, which ends the loop: this session and
                            // every later one stay in the map and are not counted as processed.
                            logger.Error($"Failed to upload AE log to Server: {session.GetServerFilePath(archiveMoPath, Consts.ActionsSuffix)}. {hrx}");
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is logged and recorded as a lost-record event, and
                            // the loop moves on to the next session.
                            logger.Error(
                                $"Failed to upload AE log to Server: {session.GetServerFilePath(archiveMoPath, Consts.ActionsSuffix)}. {ex}");
                            logWriter.AppendRecord(
                                EventsHelper.GetCommonErrorEvent(
                                    managedObjectName,
                                    itemValue,
                                    session.server,
                                    Ellavan.UAVR.ServerLib.Properties.Resources.SessionImporter_Import_Cannot_transfer_data_to_Ellavan_Auditor_Server__Data_for_one_video_record_is_lost));
                        }
                        // Runs after a success and after a non-Hrx failure alike, so a failed
                        // session leaves the map and can still let the watermark move past it.
                        sessionsMap.RemoveSession(session.id);
                        processedSessions.Add(session);
                    }
                }
            }
            finally
            {
                // update last session load time
                DateTime? lastSessionTime;
                DateTime? lastStartSessionTime;
                // Runs even when an Hrx escapes, so sessions finished before the abort still
                // advance the watermarks.
                GetLastLoadedSessionTimes(processedSessions, sessions, out lastSessionTime, out lastStartSessionTime);
                // With nothing processed both times come back null and the callback is skipped.
                if (lastStartSessionTime != null || lastSessionTime != null)
                   updateLastSessionAction(lastSessionTime, lastStartSessionTime);
            }
        }

        /// <summary>
        /// Reports whether any typed record in the log is an AuthenticationFailed or
        /// AuthenticationSucceeded action, stopping at the first one found. It uses its own
        /// impersonator and a reader opened from the path alone, and impersonates only while that
        /// reader is created.
        /// </summary>
        private bool IsLogonLogoffRecordsExists(string actionLogPath)
        {
            using (IImpersonator impersonator = ImpersonatorFactory.CreateLtsImpersonator(archiveAccount))
            {
                impersonator.Impersonate();
                using (ActionLogReader actionReader = new ActionLogReader(actionLogPath))
                {
                    impersonator.Undo();
                    
                    foreach (
                        LogRecord record in
                            actionReader.Where(record => record.Type.HasValue))
                    {
                        if (record.action.Equals(Ellavan.UAVR.Common.Definitions.ActionTypeValues.AuthenticationFailed) ||
                            record.action.Equals(Ellavan.UAVR.Common.Definitions.ActionTypeValues.AuthenticationSucceeded))
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Both outputs stay null when either list is empty. Otherwise unprocessedSessions holds
        /// the whole batch, and the lost sessions are its members missing from processedSessions,
        /// matched by SessionInfo's equality. Each time is then computed independently.
        /// </summary>
        private static void GetLastLoadedSessionTimes(IEnumerable<SessionInfo> processedSessions,
            IEnumerable<SessionInfo> unprocessedSessions, out DateTime? lastSessionTime,
            out DateTime? lastStartSesionTime)
        {
            lastSessionTime = null;
            lastStartSesionTime = null;

            if (!unprocessedSessions.Any() || !processedSessions.Any())
                return;

            List<SessionInfo> lostSessions = unprocessedSessions.Except(processedSessions).ToList();
            lastSessionTime = GetNewestRecievedTime(processedSessions, unprocessedSessions, lostSessions);
            lastStartSesionTime = GetNewestSessionStartTime(processedSessions, unprocessedSessions, lostSessions);
        }

        /// <summary>
        /// Returns the latest start time that is earlier than every lost session's start, so the
        /// watermark never passes an unprocessed session. Example: with starts 10:00, 11:00 and
        /// 12:00 and 11:00 lost, minTime is 11:00 and only 10:00 passes the filter, so 10:00 is
        /// returned. If 10:00 were lost instead, the filter would be empty and the result null.
        /// </summary>
        private static DateTime? GetNewestSessionStartTime(IEnumerable<SessionInfo> processedSessions, IEnumerable<SessionInfo> unprocessedSessions, 
            IEnumerable<SessionInfo> lostSessions)
        {
            // if all sessions are processed use the last processed session
            if (!lostSessions.Any())
            {
                // No session was lost, so the newest start in the whole batch is used.
                return unprocessedSessions.Max(x => x.startTime);
            }

            // Otherwise calculate it from lost sessions
            // Filter out (skip) all sessions that were made after the oldest unprocessed session.
            DateTime minTime = lostSessions.Min(x => x.startTime);
            
            // Among the rest (processed) sessions find the one with max start time
            IEnumerable<SessionInfo> filtered = processedSessions.Where(x => x.startTime < minTime);
            // The test is strictly less-than, so a processed session sharing the lost minimum time
            // is left out.
            return filtered.Any() ? filtered.Max(x => x.startTime) : (DateTime?)null;
        }

        /// <summary>
        /// Applies the same rule as GetNewestSessionStartTime to recievedTime. For example,
        /// received times 1, 2 and 3 with 2 lost give 1, and with 1 lost give null.
        /// </summary>
        private static DateTime? GetNewestRecievedTime(IEnumerable<SessionInfo> processedSessions, IEnumerable<SessionInfo> unprocessedSessions,
            IEnumerable<SessionInfo> lostSessions)
        {
            // if all sessions are processed use the last processed session
            if (!lostSessions.Any())
                return unprocessedSessions.Max(x => x.recievedTime);

            // Otherwise calculate it from lost sessions
            // Filter out (skip) all sessions that were made after the oldest unprocessed session.
            DateTime minTime = lostSessions.Min(x => x.recievedTime);
            // Among the rest (processed) sessions find the one with max receive time
            IEnumerable<SessionInfo> filtered = processedSessions.Where(x => x.recievedTime < minTime);
            // Null here means no processed session precedes the oldest lost one, and the caller
            // then leaves this watermark unchanged.
            return filtered.Any() ? filtered.Max(x => x.recievedTime) : (DateTime?) null;
        }
    }
}
