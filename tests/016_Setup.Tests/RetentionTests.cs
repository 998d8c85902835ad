using System;
using System.IO;
using System.Linq;
using UAVR.Common;
using UAVR.Common.Helpers;
using UAVR.ServerLib;
using UAVRServer.Tasks.SessionRetention;
using Xunit;

namespace UAVRServer.Tests
{
    public class RetentionTests
    {
        [Fact]
        public void RetentionDeletesOlderSessionsFromTheStorageAndTheDatabase()
        {
            string storage = Path.Combine(Path.GetTempPath(), "uavr-retention-" + Guid.NewGuid().ToString("N"));
            try
            {
                DateTime old = DateTime.UtcNow.Date.AddDays(-30).AddHours(9), recent = DateTime.UtcNow.Date.AddDays(-1).AddHours(9);
                var oldSession = new SessionInfo { id = Guid.NewGuid(), server = "WS01", domain = "CORP", user = "jdoe", startTime = old, EndTime = old.AddHours(1) };
                var newSession = new SessionInfo { id = Guid.NewGuid(), server = "WS01", domain = "CORP", user = "jdoe", startTime = recent, EndTime = recent.AddHours(1) };
                var db = new SessionDatabase(UAVR.TraceService.RetentionTaskLogger, null) { StoragePath = storage };
                foreach (SessionInfo session in new[] { oldSession, newSession })
                {
                    db.AddSession(session);
                    File.WriteAllText(session.GetServerFilePath(storage, SessionInfo.ActiveSessionVideoExt), "video");
                }

                new SessionRetentionExecutor(UAVR.TraceService.RetentionTaskLogger, db, null, null, "lab")
                    .PerformSessionRetention(DateTime.UtcNow.Date.AddDays(-7));

                Assert.False(File.Exists(oldSession.GetServerFilePath(storage, SessionInfo.ActiveSessionVideoExt)), "the old video is deleted");
                Assert.True(File.Exists(newSession.GetServerFilePath(storage, SessionInfo.ActiveSessionVideoExt)), "the recent video stays");
                Assert.Equal(new[] { newSession.id }, db.GetSessions(new SessionQuery(), true).Select(s => s.id).ToArray());
            }
            finally
            {
                if (Directory.Exists(storage))
                    Directory.Delete(storage, true);
            }
        }

        [Fact]
        public void RetentionGoesOnWhenTheFolderOfAComputerIsGone()
        {
            string storage = Path.Combine(Path.GetTempPath(), "uavr-retention-" + Guid.NewGuid().ToString("N"));
            try
            {
                DateTime old = DateTime.UtcNow.Date.AddDays(-30).AddHours(9);
                var goneSession = new SessionInfo { id = Guid.NewGuid(), server = "WS01", domain = "CORP", user = "jdoe", startTime = old, EndTime = old.AddHours(1) };
                var oldSession = new SessionInfo { id = Guid.NewGuid(), server = "WS02", domain = "CORP", user = "jdoe", startTime = old, EndTime = old.AddHours(1) };
                var db = new SessionDatabase(UAVR.TraceService.RetentionTaskLogger, null) { StoragePath = storage };
                foreach (SessionInfo session in new[] { goneSession, oldSession })
                {
                    db.AddSession(session);
                    File.WriteAllText(session.GetServerFilePath(storage, SessionInfo.ActiveSessionVideoExt), "video");
                }
                db.GetSessions(new SessionQuery(), true);
                // The administrator removed the first computer's folder by hand after the sessions were read.
                Directory.Delete(Path.Combine(storage, "WS01"), true);

                new SessionRetentionExecutor(UAVR.TraceService.RetentionTaskLogger, db, null, null, "lab")
                    .PerformSessionRetention(DateTime.UtcNow.Date.AddDays(-7));

                Assert.False(File.Exists(oldSession.GetServerFilePath(storage, SessionInfo.ActiveSessionVideoExt)), "the other computer's old video is deleted");
                Assert.Empty(db.GetSessions(new SessionQuery(), false));
            }
            finally
            {
                if (Directory.Exists(storage))
                    Directory.Delete(storage, true);
            }
        }
    }
}
