using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Ellavan.Interop;
using Microsoft.Win32;
using Xunit;

namespace UAVRServer.Tests
{
    /// <summary>The service as its host runs it: OnStart, then OnStop.</summary>
    public class ServiceTests
    {
        private const string UavrRegistryKey = @"SOFTWARE\EllaVan\User Activity Video Reporter";

        private class Host : MainService
        {
            public void Start() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
        }

        private static int FreePort()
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

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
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
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UavrRegistryKey))
            {
                key.SetValue("DataPath", data);
                key.SetValue("ServerPort", FreePort());
            }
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
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UavrRegistryKey))
                {
                    key.DeleteValue("DataPath", false);
                    key.DeleteValue("ServerPort", false);
                }
                Directory.Delete(folder, true);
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
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UavrRegistryKey))
            {
                key.SetValue("DataPath", data);
                key.SetValue("ServerPort", port);
            }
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
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UavrRegistryKey))
                {
                    key.DeleteValue("DataPath", false);
                    key.DeleteValue("ServerPort", false);
                }
                Directory.Delete(folder, true);
            }
        }
    }
}
