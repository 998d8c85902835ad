using System;
using System.IO;
using Ellavan.Interop;
using Ellavan.UAVR.AuditArchive;
using Ellavan.UAVR.Common;
using UAVR.Common;
using UAVR.ServerLib;
using Xunit;
using static UAVRServer.Tests.ServiceTests;

namespace UAVRServer.Tests
{
    [Collection("ConfigServerFolder")]
    public class UploadTests
    {
        [Fact]
        public void TheRunningManagedObjectsUploadTaskHandsTheActionsOfItsDownloadedSessionToTheAuditArchive()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-upload-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(folder, "data"), archive = Path.Combine(folder, "archive");
            string storage = Path.Combine(archive, "MonitoredObjects", "alpha");
            Directory.CreateDirectory(data);
            ConfigServerFactory.Folder = Path.Combine(folder, "ellavan");
            Directory.CreateDirectory(ConfigServerFactory.Folder);
            File.WriteAllText(Path.Combine(ConfigServerFactory.Folder, "ConfigServer.xml"), "<ConfigServer><UavrCommon archivePath='" + archive +
                "'/><ManagedObjects><mo managedObjectName='alpha' videoRetentionPeriodDays='30'/></ManagedObjects></ConfigServer>");
            Use(data, FreePort());
            try
            {
                DateTime start = DateTime.UtcNow.AddHours(-2);
                var session = new SessionInfo { id = Guid.NewGuid(), server = "WS01", domain = "CORP", user = "jdoe", startTime = start, EndTime = start.AddHours(1), recievedTime = DateTime.UtcNow };
                new SessionDatabase { StoragePath = storage }.AddSession(session);
                using (var log = new ActionLogWriter(session.GetServerFilePath(storage, Consts.ActionsSuffix)))
                {
                    log.Write(new LogRecord { time = start, type = "WindowStarted", application = "notepad.exe", action = "Untitled - Notepad" });
                    log.Write(new LogRecord { time = start.AddMinutes(5), type = "WindowClosed", application = "notepad.exe", action = "Untitled - Notepad" });
                }
                var map = new SessionsMap(Path.Combine(data, "SessionsMap.XML"), new Ellavan.UAVR.ServerLib.MonitorResourceLock(), UAVR.TraceService.LoadSessionsLogger, null);
                map.AddSession(session.id, new ItemInfo { Id = "src-1", ItemType = "Computer", ItemValue = "WS01" });

                var service = new Host();
                service.Start();
                string uploaded = Path.Combine(archive, "ActivityRecords");
                Assert.True(WaitFor(() => Directory.Exists(uploaded) && Directory.GetFiles(uploaded, "*.xml", SearchOption.AllDirectories).Length > 0), "a batch is uploaded");
                service.Stop();

                string batch = File.ReadAllText(Directory.GetFiles(uploaded, "*.xml", SearchOption.AllDirectories)[0]);
                Assert.Contains("managedObject=\"alpha\"", batch);
                Assert.Contains("type=\"WindowStarted\" application=\"notepad.exe\" action=\"Untitled - Notepad\" computer=\"WS01\" user=\"CORP\\jdoe\"", batch);
                Assert.Contains("type=\"WindowClosed\"", batch);
                Assert.Contains("itemType=\"Computer\" item=\"WS01\"", batch);
                Assert.Equal("2", File.ReadAllText(session.GetServerFilePath(Path.Combine(data, "ShortTerm", "alpha"), Consts.PositionSuffix)));
                Assert.Null(map.GetItemInfo(session.id));
            }
            finally
            {
                Clean(folder);
            }
        }
    }
}
