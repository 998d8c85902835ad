using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Ellavan.UAVR.Agent.Interfaces;
using Ellavan.UAVR.AuditArchive;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ConfigServer;
using Ellavan.UAVR.ServerLib;
using UAVR.Common;
using UAVR.Common.Helpers;
using UAVR.ServerLib;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.Persistence;
using Xunit;

namespace UAVRServer.Tests
{
    public class DownloadTests
    {
        /// <summary>The agent's part: one recorded session, served through the agent's contract.</summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        public class Agent : IUAVRRemoteAgent
        {
            public SessionInfo Session;
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            public readonly List<string> Deleted = new List<string>();

            public Version Version => new Version(10, 0);
            public byte[] GetConfigurationHash() => null;
            public void UpdateConfiguration(Configuration.AgentConfiguration configuration) { }
            public IEnumerable<string> GetSessionList() => new[] { "s1" }.Except(Deleted).ToArray();
            public SessionInfo GetSessionInfo(string sessionId) => Session;
            public IEnumerable<string> GetSessionFileList(string sessionId) => Files.Keys.ToArray();
            public SessionFileInfo GetSessionFileInfo(string sessionId, string fileName) => new SessionFileInfo { fileName = fileName, fileSize = Files[fileName].Length };

            public int ReadSessionFile(string sessionId, string fileName, long offset, int count, out byte[] data)
            {
                data = Files[fileName].Skip((int)offset).Take(count).ToArray();
                return data.Length;
            }

            public bool DeleteSession(string sessionId)
            {
                Deleted.Add(sessionId);
                return true;
            }
        }

        /// <summary>The download that AgentRequestProcessor.AcceptAgent starts after a check-in, from the DownloadManager on, built as
        /// ManagedObject builds it with no storage account; the agent is called back without transport security (Mono's WCF has no
        /// Windows transport security, which the running server asks for).</summary>
        [Fact]
        public void SessionsOfTheAgentAreDownloadedIntoTheStorageAndTheDatabaseAndDeletedOnTheAgent()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-download-" + Guid.NewGuid().ToString("N"));
            string storage = Path.Combine(folder, "archive", "MonitoredObjects", "lab"), registry = Path.Combine(folder, "ServerAgentStorage.XML");
            Directory.CreateDirectory(folder);
            int port = ServiceTests.FreePort();
            var agent = new Agent { Session = new SessionInfo { id = Guid.NewGuid(), server = "WS01", domain = "CORP", user = "jdoe", startTime = DateTime.UtcNow.AddHours(-1), EndTime = DateTime.UtcNow } };
            byte[] video = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            agent.Files["session.avi"] = video;
            agent.Files["session.log"] = System.Text.Encoding.UTF8.GetBytes(new LogRecord { time = DateTime.UtcNow, type = "WindowStarted", application = "notepad.exe" } + "\n");
            var binding = new NetTcpBinding();
            binding.Security.Mode = SecurityMode.Transport;
            var host = new ServiceHost(agent);
            host.AddServiceEndpoint(typeof(IUAVRRemoteAgent), binding, "net.tcp://localhost:" + port + "/UAVRServerService");
            host.Open();
            try
            {
                var account = new SecuredAccount { Username = "svc", Domain = "CORP", CleanPassword = "secret" };
                SerializationHelper.Obj2XmlFile(new List<SharedComputerRegistryRecord>
                {
                    new SharedComputerRegistryRecord
                    {
                        UniqID = "agent-1",
                        Owners = new List<OwnerRecord> { new OwnerRecord { Name = "lab", ComputerName = "WS01", Account = account } },
                        AgentState = new AgentStateRecord(),
                        InstallInfoRecord = new InstallInfoRecord { ComputerName = "WS01", Account = account, Type = UAVR.AgentStatuses.InstallationOperationType.Install, Status = UAVR.AgentStatuses.InstallationStatus.Completed },
                    },
                }, registry);
                var computers = new GlobalComputerRegistry(new DefaultPersistanceProvider<SharedComputerRegistryRecord>(UAVR.TraceService.GlobalRegistryLogger, registry));
                computers.Load();

                var events = new Events();
                var itemMap = new ComputerItemMap(UAVR.TraceService.LoadSessionsLogger);
                itemMap.AddOrUpdate("agent-1", new ItemInfo { Id = "1", ItemType = "ComputerName", ItemValue = "WS01" });
                var sessionsMap = new SessionsMap(Path.Combine(folder, "SessionsMap.XML"), new MonitorResourceLock(), UAVR.TraceService.LoadSessionsLogger, events);
                var database = new SessionDatabase(UAVR.TraceService.LoadSessionsLogger, events) { StoragePath = storage };
                var downloads = new DownloadManager(events);
                downloads.Confgure("lab", storage, null, database, sessionsMap, itemMap);
                var client = new ServerWcfClient("localhost", port);
                client.Open(false, null);
                downloads.LoadSessions(client, computers.GetComputerByUniqId("agent-1"));
                client.Close();

                Assert.Equal("", string.Join(Environment.NewLine, events.Records.Select(r => r.Message)));
                Assert.Equal(video, File.ReadAllBytes(agent.Session.GetServerFilePath(storage, ".avi")));
                Assert.Equal(agent.Files["session.log"], File.ReadAllBytes(agent.Session.GetServerFilePath(storage, ActionLogReader.actionLogFileName)));
                Assert.True(database.HasSession(agent.Session.id), "the session is in the database");
                Assert.Equal(new[] { agent.Session.id }, new SessionDatabase { StoragePath = storage }.GetSessions(new SessionQuery()).Select(s => s.id).ToArray());
                Assert.Equal("WS01", sessionsMap.GetItemInfo(agent.Session.id).ItemValue);
                Assert.Equal(new[] { "s1" }, agent.Deleted);
            }
            finally
            {
                host.Close();
                Directory.Delete(folder, true);
            }
        }
    }
}
