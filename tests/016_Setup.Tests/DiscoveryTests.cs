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
using Xunit;

namespace UAVRServer.Tests
{
    public class DiscoveryTests
    {
        private class Events : ILogWriter
        {
            public readonly List<EventRecord> Records = new List<EventRecord>();

            public void AppendRecord(EventRecord record)
            {
                Records.Add(record);
            }
        }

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
    }
}
