using System;
using System.IO;
using System.Threading;
using EllaVan.CommonHelper;
using EllaVan.CommonHelper.Configuration.Paths;
using Microsoft.Win32;
using Xunit;

namespace EllaVan.CommonHelper.Tests
{
    public class InstallDataAccessorTests
    {
        [Fact]
        public void ReadsTheInstallDataOfAProductFromTheRegistry()
        {
            string product = "Test Product " + Guid.NewGuid().ToString("N");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan\" + product))
            {
                key.SetValue("InstallPath", "/opt/ellavan/test");
                key.SetValue("InstallDate", "2026-03-04");
                key.SetValue("IFV", 0, RegistryValueKind.DWord);
            }
            try
            {
                Assert.Equal("/opt/ellavan/test", InstallDataAccessor.InstallPath(product));
                Assert.Equal(new DateTime(2026, 3, 4), InstallDataAccessor.InstallDate(product));
                Assert.True(InstallDataAccessor.HasFreeVersionConstraints(product));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\EllaVan\" + product);
            }
        }

        [Fact]
        public void AProductThatIsNotInstalledHasNoInstallDataAndNoFreeConstraints()
        {
            string product = "Absent Product " + Guid.NewGuid().ToString("N");
            Assert.Equal("InstallPath", Assert.Throws<ArgumentException>(() => InstallDataAccessor.InstallPath(product)).ParamName);
            Assert.Equal("InstallDate", Assert.Throws<ArgumentException>(() => InstallDataAccessor.InstallDate(product)).ParamName);
            Assert.False(InstallDataAccessor.HasFreeVersionConstraints(product));
        }
    }

    public class FolderTests
    {
        [Fact]
        public void CommonDataFoldersAreCreatedOnAccess()
        {
            string common = CommonDataFolder.Path;
            string reports = SRSReportsRootFolder.Path;
            Assert.True(Directory.Exists(common));
            Assert.True(Directory.Exists(reports));
            Assert.Equal(Path.Combine(common, "Advanced Reporting"), reports);

            string made = FolderAccessor.GetFolderPath(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.True(Directory.Exists(made));
            Directory.Delete(made);
        }
    }

    public class GuardTests
    {
        [Fact]
        public void AMutexHeldElsewhereTimesOutAndIsTakenOnceReleased()
        {
            string name = MutexHelper.CreateGlobalMutexName("EllaVanTest" + Guid.NewGuid().ToString("N"));
            var taken = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            var holder = new Thread(() =>
            {
                using (new MutexLocker(name))
                {
                    taken.Set();
                    release.WaitOne();
                }
            });
            holder.Start();
            taken.WaitOne();

            Assert.Throws<TimeoutException>(() => new MutexLocker(name, TimeSpan.FromMilliseconds(100)));

            release.Set();
            holder.Join();
            using (new MutexLocker(name, TimeSpan.FromSeconds(5))) { }
        }

        [Fact]
        public void ARunOnceGuardSkipsANestedRunButNotALaterOne()
        {
            var guard = new FuncRunOnceInvocation();
            int runs = 0;
            guard.Run(() => { runs++; guard.Run(() => runs += 10); });
            Assert.Equal(1, runs);

            guard.Run(() => runs++);
            Assert.Equal(2, runs);
        }
    }

    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    public class XmlSerializeControllerTests
    {
        [Fact]
        public void SavesAndLoadsAnObject()
        {
            string xml = XmlSerializeController<Sample>.Save(new Sample { Name = "Plan A", Count = 3 });
            Assert.Contains("<Name>Plan A</Name>", xml);

            Sample loaded = XmlSerializeController<Sample>.Load(xml);
            Assert.Equal("Plan A", loaded.Name);
            Assert.Equal(3, loaded.Count);
        }
    }
}
