using System;
using System.IO;
using System.Linq;
using ComputerCollectionManagement.Interfaces;
using sessioninterfaces.ComputerCollectionTypes;
using Xunit;

namespace ComputerCollectionManagement.Tests
{
    public class ComputerCollectionEnumeratorTests
    {
        private static readonly Platform Computers = PlatformCollection.DefaulCollection[4];

        [Fact]
        public void CollectionOfANameAnIPRangeAndANamesFileGivesTheComputersNamesAndLeavesOtherPlatformsOut()
        {
            string names = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(names, "ws1\r\n\r\nws2\r\n");
            try
            {
                ComputerCollectionEnumerator collection = new ComputerCollectionEnumerator(new[]
                {
                    new DiscoverySharedObject(Computers, new ComputerNameSource("srv1")),
                    new DiscoverySharedObject(Computers, new IPRangeSource("10.0.0.254-10.0.1.1")),
                    new DiscoverySharedObject(PlatformCollection.DefaulCollection[6], new SQLInstanceSource(@"sql1\reports")),
                    new DiscoverySharedObject(Computers, new FilePathSource(names)),
                });

                Assert.Equal(new[]
                {
                    "ComputerName srv1", "IPRange 10.0.0.254", "IPRange 10.0.0.255", "IPRange 10.0.1.0", "IPRange 10.0.1.1",
                    "DynamicFile ws1", "DynamicFile ws2",
                }, collection.SelectMany(source => source.Select(computer => source.Type + " " + computer.Name)).ToArray());
            }
            finally
            {
                File.Delete(names);
            }
        }

        [Fact]
        public void ADContainerSourceAsksTheDirectoryAndStopsThereWithoutADomain()
        {
            IComputerSource source = new ComputerCollectionEnumerator(new[]
            {
                new DiscoverySharedObject(Computers, new ADContainerSource("LDAP://localhost:9/OU=Servers,DC=corp,DC=local", "corp.local/Servers")),
            }).Single();

            Assert.Equal(ComputerSourceType.AD, source.Type);
            Assert.ThrowsAny<Exception>(() => source.ToList());
        }

        [Fact]
        public void SourceTheFactoryDoesNotKnowIsRefused()
        {
            ArgumentException refused = Assert.Throws<ArgumentException>(() => new ComputerCollectionEnumerator(new[]
            {
                new DiscoverySharedObject(Computers, new WindowsFileShareSource(@"\\fs1\data")),
            }).ToList());
            Assert.Equal("The computer source factory cannot identify the source of the discovery object.", refused.Message);
        }
    }
}
