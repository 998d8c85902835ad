using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ComputerCollectionManagement.Interfaces;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ConfigServer;
using Ellavan.UAVR.ServerLib.Configuration;
using UAVRServer.ManagedObjectManagement;
using sessioninterfaces.ComputerCollectionTypes;
using UAVRServer.ManagedObjectManagement.ComputerIdentification;
using UAVRServer.ManagedObjectManagement.ComputerManagement;
using UAVRServer.Persistence;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using Xunit;

namespace UAVRServer.Tests
{
    public class DiscoveryTests
    {
        [Fact]
        public void SourcesNameTheirComputersAndIdentificationStopsAtTheRemoteRegistry()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[] { "FS01", "FS02" });
                var account = new SecuredAccount { Username = "svc", Domain = "CORP", CleanPassword = "secret" };
                var sources = new IComputerSource2[]
                {
                    new ComputerSource2("1", account, new DiscoverySharedObject(PlatformCollection.DefaulCollection[4], new ComputerNameSource("WS01"))),
                    new ComputerSource2("2", account, new DiscoverySharedObject(PlatformCollection.DefaulCollection[4], new IPRangeSource("10.0.0.1-10.0.0.3"))),
                    new ComputerSource2("3", account, new DiscoverySharedObject(PlatformCollection.DefaulCollection[4], new FilePathSource(file))),
                };
                string[] names = sources.SelectMany(s => s.Select(item => item.Name)).ToArray();
                Assert.Equal(new[] { "WS01", "10.0.0.1", "10.0.0.2", "10.0.0.3", "FS01", "FS02" }, names);

                var events = new Events();
                ComputerIdentity identity = new RegistryIdentityProvider(events).Identify("lab", "WS01", "WS01");
                Assert.False(identity.IsValid, "no remote registry: the computer is not identified");
                Assert.Single(events.Records);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheGlobalRegistryKeepsOneComputerForTheManagedObjectsThatFindItAndItsFirstOwner()
        {
            string file = Path.GetTempFileName();
            try
            {
                var registry = new GlobalComputerRegistry(new DefaultPersistanceProvider<SharedComputerRegistryRecord>(UAVR.TraceService.GlobalRegistryLogger, file));
                var alpha = new UavrServer.ManagedObjectManagement.ComputerManagement.ComputerCollection("alpha", registry);
                var bravo = new UavrServer.ManagedObjectManagement.ComputerManagement.ComputerCollection("bravo", registry);
                Func<ComputerDefinition[]> ws01 = () => new[] { new ComputerDefinition { InitialName = "WS01", ComputerIdentity = new ComputerIdentity("WS01", "uid-1"), Account = new SecuredAccount() } };

                alpha.ChangeMonitoredComputers(ws01());
                bravo.ChangeMonitoredComputers(ws01());
                var computer = registry.Computers.Single();
                Assert.Equal(new[] { "alpha", "bravo" }, computer.Owners.Select(o => o.OwnerName).ToArray());
                Assert.True(computer.IsCurrentOwner("alpha"), "the first finder owns the agent");
                Assert.Equal(UAVR.AgentStatuses.InstallationStatus.Pending, computer.InstallInfo.State.Status);

                bravo.ChangeMonitoredComputers(new ComputerDefinition[0]);
                registry.Save();
                var saved = UAVR.Common.Helpers.SerializationHelper.XmlFile2Obj<List<SharedComputerRegistryRecord>>(file).Single();
                Assert.Equal(new[] { "alpha" }, saved.Owners.Select(o => o.Name).ToArray());

                alpha.ChangeMonitoredComputers(new ComputerDefinition[0]);
                Assert.Equal(UAVR.AgentStatuses.InstallationOperationType.Uninstall, computer.InstallInfo.State.Type);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
