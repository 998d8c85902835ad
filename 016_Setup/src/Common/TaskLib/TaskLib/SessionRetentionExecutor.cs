/*
 * Deletes stored session data older than a cutoff date, both on disk and in the session database.
 * Session retention walks the folder tree StoragePath/managed object/server/year/MMDD and deletes
 * day folders before the cutoff. It then removes folders left empty, and finally deletes the
 * database sessions. Video retention deletes only the video file of each session up to the cutoff
 * and leaves the session records in place.
 */
using System;

using System.Xml.Serialization;
using System.IO;
using TaskLib;
using System.Runtime.Remoting;
using System.Security.Authentication;
using UAVR.Common;
using UAVR.Tasks.SessionRetention;
using UAVR.ServerLib;
using System.Collections.Generic;

namespace UAVR.Tasks.SessionRetention
{
    public class SessionRetentionExecutor
    {
        private readonly ISessionDatabase sessionDB;
        private readonly ILogger logger;

        public SessionRetentionExecutor(ILogger logger, ISessionDatabase sessionDb)
        {
            this.logger = logger;
            this.sessionDB = sessionDb;
        }

        public virtual void PerformSessionRetention(DateTime currentRetentionDate)
        {

            // Maps each managed object folder name to the server names that have data to clean.
            Dictionary<string, List<string>> retentionDirsToProcess = sessionDB.GetRetentionInfo(currentRetentionDate);

            foreach (KeyValuePair<string, List<string>> mo_dir_list in retentionDirsToProcess)
            {
                string moFolder = Path.Combine(sessionDB.StoragePath, mo_dir_list.Key);

                foreach (string serverName in mo_dir_list.Value)
                {
                    // Backslashes in server names become dots to form the folder name.
                    string dirPath = Path.Combine(moFolder, serverName.Replace('\\', '.'));
                    if (!Directory.Exists(dirPath))
                        continue;

                    foreach (string yearFolder in Directory.GetDirectories(dirPath))
                    {
                        logger.Debug("year folder = {0}", dirPath);
                        // Year folders must have numeric names. A non-numeric name makes int.Parse
                        // throw, and the exception ends the whole pass.
                        int year = Int32.Parse(Path.GetFileName(yearFolder));
                        // Only year folders up to the cutoff's year are scanned, since later years
                        // cannot hold expired days.
                        if (year <= currentRetentionDate.Year)
                        {
                            foreach (string dateDir in Directory.GetDirectories(yearFolder))
                            {
                                string dateString = Path.GetFileName(dateDir);

                                // Day folders are named MMDD. For example, "0315" gives month 3
                                // and day 15.
                                int month = int.Parse(dateString.Substring(0, 2));
                                int day = int.Parse(dateString.Substring(2));

                                var dt = new DateTime(year, month, day);
                                // Strictly before the cutoff, so the cutoff day itself is kept.
                                if (dt < currentRetentionDate)
                                {
                                    try
                                    {
                                        Directory.Delete(dateDir, true);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        // A failed delete is logged and the loop moves on, so one
                                        // locked folder does not stop the rest.
                                        logger.Error(string.Format("Failed to delete directory {0} during data retention", dateDir), ex);
                                    }
                                }
                            }
                            // Removes the year folder, then the server folder, then the object
                            // folder, each only if emptied by the deletes above.
                            DeleteIfEmpty(yearFolder);
                        }
                    }
                    DeleteIfEmpty(dirPath);
                }
                DeleteIfEmpty(moFolder);
            }

            // Database rows are removed only after the folder walk finishes without throwing.
            sessionDB.DeleteSessions(currentRetentionDate);
        }

        private static void DeleteIfEmpty(string moFolder)
        {
            // Deletes only a folder with no files and no subfolders. A missing folder is ignored.
            if (Directory.Exists(moFolder) && Directory.GetFileSystemEntries(moFolder).Length == 0)
                Directory.Delete(moFolder);
        }

        public virtual void PerformVideoRetention(DateTime currentRetentionPeriod)
        {
            // Sessions up to the cutoff are selected. The cutoff is converted to UTC for the
            // query.
            foreach (SessionInfo session in sessionDB.GetSessions(FormRetentionQuery(currentRetentionPeriod)))
            {
                string path = session.GetServerFilePath(sessionDB.StoragePath, ServerConstants.VideoCaptureExtension);
                try
                {                   
                    if (System.IO.File.Exists(path))
                        System.IO.File.Delete(path);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("Failed to delete file {0} during data retention", path), ex);
                }
            }
        }

        private static SessionQuery FormRetentionQuery(DateTime checkDate)
        {
            SessionQuery query = new SessionQuery();
            // Only an upper bound is set, so every session up to the cutoff matches.
            query.to = checkDate.ToUniversalTime();
            return query;
        }
    }
}
