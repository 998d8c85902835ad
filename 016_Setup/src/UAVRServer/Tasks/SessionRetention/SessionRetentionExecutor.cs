/*
 * Deletes expired session recordings from the storage tree and the session database, and deletes
 * video files of sessions up to a cutoff. PerformSessionRetention reads retention info from the
 * database, which maps each host name to a list of period folder names. It then impersonates the
 * LTS account to walk the tree host/period/year/MMDD and delete old files, and calls
 * DeleteSessions on the database once impersonation has ended. The file walk deletes whole day
 * folders that end before the cutoff and checks day folders that straddle it file by file. It then
 * removes any host, period or year folder left with no subdirectories. PerformVideoRetention works
 * separately: it queries sessions up to the cutoff and deletes each video under its own
 * impersonation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.Common.Impersonation;
using Ellavan.UAVR.ServerLib;
using UAVR;
using UAVR.Common;
using UAVR.ServerLib;

namespace UAVRServer.Tasks.SessionRetention
{
    public class SessionRetentionExecutor
    {
        private readonly string _moName;
        private readonly NetworkCredential _ltsAccount;
        private readonly ILogger _logger;
        private readonly ILogWriter _logWriter;
        private readonly ISessionDatabase _sessionDb;

        public SessionRetentionExecutor(ILogger logger, ISessionDatabase sessionDb, NetworkCredential ltsAccount, ILogWriter logWriter, string moName)
        {
            _logger = logger;
            _sessionDb = sessionDb;
            _ltsAccount = ltsAccount;
            _logWriter = logWriter;
            _moName = moName;
        }

        /// <summary>
        /// Database records are deleted only after the file walk returns, so an exception escaping
        /// the walk leaves them in place.
        /// </summary>
        public virtual void PerformSessionRetention(DateTime currentRetentionDate)
        {
            // Getting current retention info
            var retentionInfo = _sessionDb.GetRetentionInfo(currentRetentionDate);

            using (var impersonator = ImpersonatorFactory.CreateLtsImpersonator(_ltsAccount))
            {
                impersonator.Impersonate();
                PerformSessionRetentionOnFiles(_sessionDb.StoragePath, retentionInfo, currentRetentionDate, _logger);
            }

            _sessionDb.DeleteSessions(currentRetentionDate);
        }

        public static void PerformSessionRetentionOnFiles(string storagePath, Dictionary<string, List<string>> retentionInfo, DateTime currentRetentionDate, ILogger logger)
        {
            // Deleting sessions info
            foreach (var hostNameWithTimePeriods in retentionInfo)
            {
                var hostPath = Path.Combine(storagePath, hostNameWithTimePeriods.Key);
                // Backslashes in a period name become dots, so a period "a\b" maps to the folder
                // hostPath/a.b.
                var timePeriods = hostNameWithTimePeriods.Value.Select(x => Path.Combine(hostPath, x.Replace('\\', '.')));
                foreach (var timePeriod in timePeriods)
                {
                    var path = timePeriod;
                    if (!Directory.Exists(path))
                        continue;
                    var years = Directory.GetDirectories(path);
                    for (int i = 0; i < years.Length; i++)
                    {
                        // A year folder whose name is not an integer makes Int32.Parse throw, and
                        // nothing in this method catches it, so the whole run stops.
                        var year = years[i];
                        logger.Debug("Deleting sessions in {0}...", path);
                        if (null == year)
                            continue;
                        // Getting year from folder name
                        var currentYear = Int32.Parse(Path.GetFileName(year));
                        // Currently we want to iterate only years
                        if (currentYear > currentRetentionDate.Year)
                            continue;
                        // Years are skipped only if later than the cutoff year, so every earlier
                        // or equal year is searched down to its day folders.
                        var months = Directory.GetDirectories(year);
                        foreach (var month in months)
                        {
                            // Getting month and day from folder name
                            var monthName = Path.GetFileName(month);
                            if (null == monthName)
                                continue;
                            // Day folders are named MMDD: the first two characters are the month
                            // and the rest the day, so "0315" gives month 3, day 15.
                            var currentMonth = Int32.Parse(monthName.Substring(0, 2));
                            // Path like \\computer\LTS\YYYY\MMDD
                            var currentDay = Int32.Parse(monthName.Substring(2));
                            var sessionDayStart = new DateTime(currentYear, currentMonth, currentDay);
                            // The day covers the half-open span [sessionDayStart, sessionDayStart
                            // + 1 day).
                            var sessionDayEnd = sessionDayStart + new TimeSpan(1, 0, 0, 0);
                            // If all day of all sessions is expired session can be deleted
                            if (sessionDayEnd < currentRetentionDate)
                            {
                                // With a cutoff at midnight on the 16th, folder 0314 ends at
                                // midnight on the 15th and is deleted whole, while 0315 ends
                                // exactly at the cutoff and falls through to the per-file check.
                                try
                                {
                                    Directory.Delete(month, true);
                                }
                                catch (Exception ex)
                                {
                                    logger.Error(string.Format("Error while deleting '{0}' month folder.", month), ex);
                                }
                                // Session can be deleted only completely
                                continue;
                            }
                            // A day starting at or after the cutoff keeps all its files; only the
                            // straddling day reaches the file loop.
                            if (sessionDayStart >= currentRetentionDate)
                                continue;
                            // else iterate sessions and delete expired
                            var files = Directory.GetFiles(month);
                            foreach (var file in files)
                            {
                                try
                                {
                                    var sessionName = Path.GetFileName(file);
                                    // File names carry the time of day: HHMMSS in characters 0-5,
                                    // hundredths of a second in 7-8, and a dot at index 11; names
                                    // without that dot are logged and kept.
                                    if (sessionName.IndexOf('.') != 11)
                                    {
                                        logger.Error(String.Format("Invalid session filename. Suiciding immediately: {0}", file));
                                        continue;
                                    }
                                    var hour = Int32.Parse(sessionName.Substring(0, 2));
                                    var minute = Int32.Parse(sessionName.Substring(2, 2));
                                    var second = Int32.Parse(sessionName.Substring(4, 2));
                                    // Hundredths are scaled to milliseconds, so a name
                                    // "143025x12xx.ext" gives 14:30:25.120.
                                    var fraction = (Int32.Parse(sessionName.Substring(7, 2))) * 10;
                                    var fileDateTime = new DateTime(currentYear, currentMonth, currentDay, hour, minute, second, fraction);
                                    // Files stamped at or after the cutoff are kept.
                                    if (fileDateTime >= currentRetentionDate)
                                        continue;
                                    File.Delete(file);
                                }
                                catch (Exception ex)
                                {
                                    // Parse or delete failures for one file are logged as
                                    // warnings, and the loop goes on with the next file.
                                    logger.Warning(string.Format("Error while deleting {0} file", file), ex);
                                }
                            }
                        }
                        // Pruning runs bottom-up (year, then period, then host), so a chain
                        // emptied by this pass can disappear in one run.
                        DeleteIfEmpty(year);
                    }
                    DeleteIfEmpty(path);
                }
                DeleteIfEmpty(hostPath);
            }
        }

        /// <summary>
        /// Only subdirectories are counted, and the non-recursive Delete throws if the folder still
        /// holds files.
        /// </summary>
        private static void DeleteIfEmpty(string directory)
        {
            if (Directory.Exists(directory) && Directory.GetDirectories(directory).Length == 0)
                Directory.Delete(directory);
        }

        /// <summary>
        /// Each session whose start lies up to the cutoff (converted to UTC for the query) has its
        /// active video path built under the storage path. A failed delete is logged and written to
        /// the event log with the managed object name, and the loop continues.
        /// </summary>
        public virtual void PerformVideoRetention(DateTime currentRetentionPeriod)
        {
            var query = new SessionQuery { to = currentRetentionPeriod.ToUniversalTime() };
            var retentionSessions = _sessionDb.GetSessions(query, true);
            foreach (var session in retentionSessions)
            {
                // del video
                var sessionFullPath = session.GetServerFilePath(_sessionDb.StoragePath, SessionInfo.ActiveSessionVideoExt);
                try
                {
                    using (var impersonator = ImpersonatorFactory.CreateLtsImpersonator(_ltsAccount))
                    {
                        impersonator.Impersonate();
                        File.Delete(sessionFullPath);
                    }                    
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Error video deleting: '{0}'", sessionFullPath), ex);
                    _logWriter.AppendRecord(EventsHelper.GetCommonWarningWithoutItemEvent(_moName, string.Format(StringResources.UnableToDeleteOldVideo, ex.Message)));
                }
            }
        }
    }
}
