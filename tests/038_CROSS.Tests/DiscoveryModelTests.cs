using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EllaVanLib;
using sessioninterfaces.ComputerCollectionTypes;
using Xunit;

namespace sessioninterfaces.Tests
{
    public class PlatformCollectionTests
    {
        private static readonly string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PlatformCollection.xml");

        [Fact]
        public void SavesTheUserPlatformsAndLoadsThemBesideTheBuiltInOnes()
        {
            string backup = File.Exists(FilePath) ? File.ReadAllText(FilePath) : null;
            try
            {
                File.Delete(FilePath);
                PlatformCollection platforms = PlatformCollection.Load();
                Assert.Equal(11, platforms.Count);
                platforms.Add(new Platform("Cisco Routers", 100, true, true, "routers of the branch offices"));
                Assert.Throws<Exception>(() => platforms.Add(new Platform("SQL Server", 101, true, true)));
                platforms.Save();

                PlatformCollection loaded = PlatformCollection.Load();
                Assert.Equal(12, loaded.Count);
                Assert.True(loaded[100].Editable);
                Assert.Equal("routers of the branch offices", loaded["Cisco Routers"].Description);
                Assert.False(loaded["SQL Server"].Editable);
                Assert.Single(XmlUtility.XmlStr2Obj<List<Platform>>(File.ReadAllText(FilePath)));
            }
            finally
            {
                if (backup == null)
                    File.Delete(FilePath);
                else
                    File.WriteAllText(FilePath, backup);
            }
        }

        [Fact]
        public void TheBuiltInPlatformsHaveTheIdsCallersLookUpAndAnIcon()
        {
            PlatformCollection platforms = PlatformCollection.DefaulCollection;
            foreach (int id in new[] { 4, 5, 6, 7, 8, 10 })
                Assert.NotNull(platforms[id].Icon);
            Assert.True(platforms[(int)PredefinedPlatform.SQLServer].Equals(PredefinedPlatform.SQLServer));
            Assert.Throws<ArgumentOutOfRangeException>(() => platforms[999]);
            Assert.Throws<ArgumentOutOfRangeException>(() => platforms["No Such Platform"]);
        }
    }

    public class SourceTests
    {
        [Fact]
        public void AFileSourceListsItsItemsWithoutEmptyAndCommentLines()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[] { " server1 ", "", "# old servers", "server2" });
                FilePathSource source = new FilePathSource(file);
                Assert.Equal(new[] { "server1", "server2" }, source.GetItems(false, false));
                Assert.Equal(4, source.GetItems(true, true).Count());
                Assert.True(source.Validate());
            }
            finally
            {
                File.Delete(file);
            }
            Assert.False(new FilePathSource(file).Validate());
        }

        [Fact]
        public void AnIPRangeSourceListsEveryAddressOfItsRange()
        {
            IPRangeSource range = new IPRangeSource("10.0.0.254-10.0.1.1");
            Assert.Equal(new[] { "10.0.0.254", "10.0.0.255", "10.0.1.0", "10.0.1.1" }, IPRangeSource.GetAllAddresses(range).Select(ip => ip.ToString()));
            Assert.Equal(new[] { "192.168.5.7" }, IPRangeSource.GetAllAddresses(new IPRangeSource("192.168.5.7")).Select(ip => ip.ToString()));
            foreach (string bad in new[] { "10.0.1.1-10.0.0.1", "10.0.0.300", "" })
            {
                Assert.False(new IPRangeSource(bad).Validate());
                Assert.Empty(IPRangeSource.GetAllAddresses(new IPRangeSource(bad)));
            }
        }

        [Fact]
        public void NameSourcesValidateTheirName()
        {
            Assert.True(new ComputerNameSource("server1").Validate());
            Assert.False(new ComputerNameSource("").Validate());
            Assert.True(new WindowsFileShareSource(@"\\fs1\data").Validate());
            Assert.False(new WindowsFileShareSource("fs1").Validate());
            Assert.False(new SQLInstanceSource().Validate());
            Assert.Equal(new ComputerNameSource("SERVER1"), new ComputerNameSource("server1"));
        }

        [Fact]
        public void AFileServerSourceKeepsTheSharesOfItsServerOnly()
        {
            WindowsFileServerSource source = new WindowsFileServerSource(@"fs1", @"\\fs1\data");
            Assert.Throws<ArgumentException>(() => source.AddUncPath(@"\\fs2\data"));
            source.AddUncPath(@"\\fs1\users");
            Assert.Equal(new[] { @"\\fs1\data", @"\\fs1\users" }, source.GetUncPaths());
            source.RemoveUncPath(@"\\fs1\data");
            source.RemoveUncPath(@"\\fs1\users");
            string message;
            Assert.False(source.Validate(out message));
            Assert.Equal("UNC full Path list is empty", message);
            Assert.Throws<InvalidOperationException>(() => new WindowsFileServerSource().AddUncPath(@"\\fs1\data"));
        }

        [Fact]
        public void DiscoveryObjectsKeepTheirSourcesThroughXml()
        {
            Platform platform = PlatformCollection.DefaulCollection[7];
            NetAppFileServerSource netApp = new NetAppFileServerSource { ServerName = "filer1", Login = "admin", ConType = NetAppFileServerSource.ConnectionType.Https };
            netApp.NetAppFilerList.Add("10.1.1.1");
            List<DiscoverySharedObject> objects = new List<DiscoverySharedObject>
            {
                new DiscoverySharedObject(platform, netApp),
                new DiscoverySharedObject(PlatformCollection.DefaulCollection[4], new IPRangeSource("10.0.0.1-10.0.0.9")),
                new DiscoverySharedObject(PlatformCollection.DefaulCollection[6], new SQLInstanceSource(@"sql1\inst")),
            };
            List<DiscoverySharedObject> loaded = XmlUtility.XmlStr2Obj<List<DiscoverySharedObject>>(XmlUtility.Obj2XmlStr(objects));
            Assert.Equal(objects, loaded);
            NetAppFileServerSource loadedNetApp = (NetAppFileServerSource)loaded[0].Source;
            Assert.Equal(NetAppFileServerSource.ConnectionType.Https, loadedNetApp.ConType);
            Assert.Equal(new[] { "10.1.1.1" }, loadedNetApp.NetAppFilerList);
        }

        [Fact]
        public void TheFilterKeepsTheObjectsOfTheSupportedPlatforms()
        {
            PlatformCollection platforms = PlatformCollection.DefaulCollection;
            DiscoverySharedObject computer = new DiscoverySharedObject(platforms[4], new ComputerNameSource("pc1"));
            DiscoverySharedObject sql = new DiscoverySharedObject(platforms[6], new SQLInstanceSource("sql1"));
            SharedObjectFilter filter = new SharedObjectFilter(new[] { platforms[4] });
            Assert.Equal(new[] { computer }, filter.FilterSupportedSharedObjects(new[] { computer, sql }));
            Assert.False(filter.IsSharedObjectSupported(sql));

            List<DiscoverySharedObject> filtered = new List<DiscoverySharedObject>();
            SharedObjectType.ISharedObjectType.FilterSharedObjects(new List<DiscoverySharedObject> { computer, sql }, filtered, new List<Platform> { platforms[6] });
            Assert.Equal(new[] { sql }, filtered);
            Assert.Equal(new[] { "pc1", "10.0.0.1", "10.0.0.2" }, SharedObjectType.ISharedObjectType.GetComputers(
                new[] { computer, sql, new DiscoverySharedObject(platforms[4], new IPRangeSource("10.0.0.1-10.0.0.2")) }, true));
        }
    }
}
