using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ellavan.Interop;
using Microsoft.Win32;
using Xunit;

namespace UAVRServer.Tests
{
    /// <summary>The service as its host runs it: OnStart, then OnStop.</summary>
    [Collection("ConfigServerFolder")]
    public class ServiceTests
    {
        private const string UavrRegistryKey = @"SOFTWARE\EllaVan\User Activity Video Reporter";

        internal class Host : MainService
        {
            public void Start() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool Listening(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        internal static void Use(string data, int port)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UavrRegistryKey))
            {
                key.SetValue("DataPath", data);
                key.SetValue("ServerPort", port);
            }
        }

        internal static void Clean(string folder)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UavrRegistryKey))
            {
                key.DeleteValue("DataPath", false);
                key.DeleteValue("ServerPort", false);
            }
            Directory.Delete(folder, true);
        }

        internal static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            for (int i = 0; i < seconds * 10 && !condition(); i++)
                System.Threading.Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void ReconfigurationCreatesAndDisposesManagedObjectsFromTheConfiguration()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-reconfig-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(folder, "data"), archive = Path.Combine(folder, "archive");
            Directory.CreateDirectory(data);
            ConfigServerFactory.Folder = Path.Combine(folder, "ellavan");
            Directory.CreateDirectory(ConfigServerFactory.Folder);
            string config = Path.Combine(ConfigServerFactory.Folder, "ConfigServer.xml");
            string state = Path.Combine(data, "ManagedObjectState.XML");
            Use(data, FreePort());
            try
            {
                foreach (string name in new[] { "alpha", "bravo" })
                {
                    File.WriteAllText(config, "<ConfigServer><UavrCommon archivePath='" + archive + "'/><ManagedObjects>" +
                        "<mo managedObjectName='" + name + "' videoRetentionPeriodDays='30'/></ManagedObjects></ConfigServer>");
                    var service = new Host();
                    service.Start();
                    Assert.True(WaitFor(() => Directory.Exists(Path.Combine(archive, "MonitoredObjects", name))), "the storage folder of " + name + " is created");
                    service.Stop();
                    string saved = File.ReadAllText(state);
                    Assert.Contains(name, saved);
                    if (name == "bravo")
                        Assert.DoesNotContain("alpha", saved);
                }
            }
            finally
            {
                Clean(folder);
            }
        }

        internal static string Xml(object value)
        {
            var text = new StringWriter();
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                new System.Xml.Serialization.XmlSerializer(value.GetType()).Serialize(writer, value);
            return text.ToString();
        }

        /// <summary>The managed object alpha, whose source's account discovery can't log on with, owns the computer agent-1 (localhost).</summary>
        internal static void AlphaOwnsAnAgent(string folder)
        {
            string data = Path.Combine(folder, "data"), archive = Path.Combine(folder, "archive");
            Directory.CreateDirectory(data);
            ConfigServerFactory.Folder = Path.Combine(folder, "ellavan");
            Directory.CreateDirectory(ConfigServerFactory.Folder);
            string source = "<source id='1' user='svc' domain='CORP' password='secret'>" +
                Xml(new sessioninterfaces.ComputerCollectionTypes.DiscoverySharedObject(sessioninterfaces.ComputerCollectionTypes.PlatformCollection.DefaulCollection[4],
                    new sessioninterfaces.ComputerCollectionTypes.ComputerNameSource("localhost"))) + "</source>";
            File.WriteAllText(Path.Combine(ConfigServerFactory.Folder, "ConfigServer.xml"), "<ConfigServer><UavrCommon archivePath='" + archive +
                "'/><ManagedObjects><mo managedObjectName='alpha' videoRetentionPeriodDays='30'>" + source +
                "</mo><mo managedObjectName='beta' videoRetentionPeriodDays='30'>" + source + "</mo></ManagedObjects></ConfigServer>");
            string registry = Path.Combine(data, "ServerAgentStorage.XML");
            var account = new Ellavan.UAVR.ConfigServer.SecuredAccount { Username = "svc", Domain = "CORP", CleanPassword = "secret" };
            UAVR.Common.Helpers.SerializationHelper.Obj2XmlFile(new System.Collections.Generic.List<UAVRServer.Persistence.SharedComputerRegistryRecord>
            {
                new UAVRServer.Persistence.SharedComputerRegistryRecord
                {
                    UniqID = "agent-1",
                    Owners = new System.Collections.Generic.List<UAVRServer.Persistence.OwnerRecord> { new UAVRServer.Persistence.OwnerRecord { Name = "alpha", ComputerName = "localhost", Account = account },
                        new UAVRServer.Persistence.OwnerRecord { Name = "beta", ComputerName = "localhost", Account = account } },
                    AgentState = new UAVRServer.Persistence.AgentStateRecord(),
                    InstallInfoRecord = new UAVRServer.Persistence.InstallInfoRecord { ComputerName = "localhost", Account = account },
                },
            }, registry);
        }

        [Fact]
        public void AgentCheckInThroughTheEndpointRegistersTheConnectionOfItsComputer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-checkin-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(folder, "data"), archive = Path.Combine(folder, "archive");
            AlphaOwnsAnAgent(folder);
            string registry = Path.Combine(data, "ServerAgentStorage.XML");
            int port = FreePort();
            Use(data, port);
            try
            {
                var service = new Host();
                service.Start();
                Assert.True(WaitFor(() => Directory.Exists(Path.Combine(archive, "MonitoredObjects", "alpha"))), "the managed object is configured");
                var binding = new System.ServiceModel.NetTcpBinding();
                binding.Security.Mode = System.ServiceModel.SecurityMode.None;
                var agent = new System.ServiceModel.ChannelFactory<Ellavan.UAVR.Server.Interfaces.IUAVRServer>(binding, "net.tcp://localhost:" + port + "/UAVRServer/");
                agent.CreateChannel().Connect("agent-1", FreePort());
                agent.Close();
                System.Threading.Thread.Sleep(2000);
                service.Stop();

                var saved = UAVR.Common.Helpers.SerializationHelper.XmlFile2Obj<System.Collections.Generic.List<UAVRServer.Persistence.SharedComputerRegistryRecord>>(registry);
                Assert.NotNull(saved.Single(r => r.UniqID == "agent-1").AgentState.LastConnectionTime);
            }
            finally
            {
                Clean(folder);
            }
        }

        [Fact]
        public void StatusesOfTheManagedObjectAndItsItemsArePublishedToTheConfigurationServer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-status-" + Guid.NewGuid().ToString("N"));
            AlphaOwnsAnAgent(folder);
            string config = Path.Combine(ConfigServerFactory.Folder, "ConfigServer.xml");
            Use(Path.Combine(folder, "data"), FreePort());
            try
            {
                var service = new Host();
                service.Start();
                // The status task runs every 30 seconds: its first run may come before the managed object is configured.
                Assert.True(WaitFor(() => File.ReadAllText(config).Contains("<item name=\"1\""), 45), "the source's status is published");
                Assert.Contains("<managedObject name=\"alpha\" status=\"Running\">", File.ReadAllText(config));
                Assert.True(WaitFor(() => File.ReadAllText(config).Split(new[] { "<node name=\"localhost\"" }, StringSplitOptions.None).Length == 3, 45), "the statuses of the computer that alpha owns and beta shares are published");
                var published = System.Xml.Linq.XDocument.Load(config);
                service.Stop();
                Assert.NotEqual("Duplicate", (string)published.Descendants("alpha").Single().Descendants("node").Single().Attribute("status"));
                Assert.Equal("Duplicate", (string)published.Descendants("beta").Single().Descendants("node").Single().Attribute("status"));
            }
            finally
            {
                Clean(folder);
            }
        }

        [Fact]
        public void ServiceStartsListeningAndSavesItsStateOnStop()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-service-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(folder, "data");
            Directory.CreateDirectory(data);
            ConfigServerFactory.Folder = Path.Combine(folder, "ellavan");
            int port = FreePort();
            Use(data, port);
            try
            {
                var service = new Host();
                service.Start();
                Assert.True(Listening(port), "the agents' endpoint is open");

                string registry = Path.Combine(data, "ServerAgentStorage.XML");
                string state = Path.Combine(data, "ManagedObjectState.XML");
                File.Delete(registry);
                File.Delete(state);
                service.Stop();

                Assert.True(File.Exists(registry), "the computer registry is saved");
                Assert.True(File.Exists(state), "the managed objects' state is saved");
                Assert.False(Listening(port), "the endpoint is closed");
            }
            finally
            {
                Clean(folder);
            }
        }
    }
}
