using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ellavan.UAVR.ServerLib.Configuration;
using Ellavan.UAVR.ServerLib.Configuration.Tracker;
using UAVR.Facades.Handlers;
using UAVR.ServerLib.AgentStatuses;
using UavrServer.ManagedObjectManagement;
using Xunit;
using static UAVRServer.Tests.ServiceTests;

namespace UAVRServer.Tests
{
    [Collection("ConfigServerFolder")]
    public class AgentListTests
    {
        private static T Held<T>(MainService service, string field)
        {
            return (T)typeof(MainService).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
        }

        [Fact]
        public void TheConsolesAgentListNamesTheComputerThatTheManagedObjectOwnsWithItsAgentState()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-agents-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(folder, "data"), archive = Path.Combine(folder, "archive");
            AlphaOwnsAnAgent(folder);
            Use(data, FreePort());
            try
            {
                var service = new Host();
                service.Start();
                Assert.True(WaitFor(() => Directory.Exists(Path.Combine(archive, "MonitoredObjects", "alpha"))), "the managed object is configured");
                var handler = new ManagedAgentsHandler(UAVR.TraceService.CommonRemoteRequestsLogger, Held<ManagedObjectCollection>(service, "managedObjectCollection"),
                    Held<ConfigurationTracker<UavrServerConfiguration>>(service, "configurationTracker"));
                AgentStatusDto[] agents = handler.GetAgentCollection("alpha").ToArray();
                service.Stop();

                AgentStatusDto agent = Assert.Single(agents);
                Assert.Equal("agent-1", agent.UniqID);
                Assert.Equal("localhost", agent.ComputerName);
                Assert.Equal("alpha", agent.Status.AgentState.CurrentOwner);
                Assert.Equal(UAVR.AgentStatuses.InstallationStatus.NotStarted, agent.Status.AgentState.InstallationState.Status);
            }
            finally
            {
                Clean(folder);
            }
        }
    }
}
