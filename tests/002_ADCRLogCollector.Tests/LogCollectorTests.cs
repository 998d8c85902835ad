using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ADCRLib.ErrorLog;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ADCRLogCollector.Tests
{
    /// <summary>
    /// The collector's folders in a temporary folder, its per-DC mode file (beside the collector) and its product key;
    /// what the test changes goes away at the end.
    /// </summary>
    internal sealed class Collector : IDisposable
    {
        public const string ProductKey = @"SOFTWARE\EllaVan\Active Directory Change Reporter";
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "adcr-" + Guid.NewGuid().ToString("N"));
        public readonly string ModeFile = Path.Combine(Path.GetDirectoryName(typeof(SettingsLoader).Assembly.Location), "ADCRLogCollector.cfg");

        public Collector()
        {
            Directory.CreateDirectory(Folder);
            File.Delete(ModeFile);
        }

        public string ErrorLog
        {
            get { return Path.Combine(Folder, "backup", ErrorLogWriter.ErrorLogFileName); }
        }

        public string[] Run(params string[] args)
        {
            Program.Main(args);
            return File.ReadAllLines(ErrorLog);
        }

        public void SetProductValue(string name, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
                key.SetValue(name, value);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(ProductKey, false);
            File.Delete(ModeFile);
            Directory.Delete(Folder, true);
        }
    }

    public class LogCollectorTests
    {
        [Fact]
        public void TheCollectorWritesTheErrorLogWhenTheDomainsControllersCannotBeListed()
        {
            using (Collector collector = new Collector())
            {
                string[] errors = collector.Run("-domain=Example.Invalid", "-domainname=EXAMPLE", "-collectorpath=" + Path.Combine(collector.Folder, "collector"),
                    "-backuppath=" + Path.Combine(collector.Folder, "backup"), "-readonly=false");

                Assert.Equal(new[] { "Cannot collect the events of domain example.invalid. The trace log tells why." }, errors);
                Assert.False(Directory.Exists(Path.Combine(collector.Folder, "collector")));
            }
        }

        [Fact]
        public void AMissingArgumentGoesToTheErrorLogAndAMissingErrorLogLocationEndsTheCollector()
        {
            using (Collector collector = new Collector())
            {
                string[] errors = collector.Run("-domainname=EXAMPLE", "-backuppath=" + Path.Combine(collector.Folder, "backup"));
                Assert.Equal(new[] { "Error: The given key 'domain' was not present in the dictionary." }, errors);

                Assert.Throws<KeyNotFoundException>(() => Program.Main(new[] { "-domain=example.invalid" }));
            }
        }

        [Fact]
        public void EachDomainControllersModeDecidesItsJobAndTheDumpersFailureLandsInTheErrorLog()
        {
            using (Collector collector = new Collector())
            {
                File.WriteAllLines(collector.ModeFile, new[]
                {
                    "# modes of the test domain",
                    "dc1.example.local=remote", "DC2.example.local = agent", "dc3.example.local=skip",
                    "dc4.example.local=skipsilent", "dc5.example.local=suppress", "dc6.example.local"
                });
                string[] dcs = { "dc1.example.local", "dc2.example.local", "dc3.example.local", "dc4.example.local", "dc5.example.local", "dc6.example.local" };

                List<string> messages = Collect(collector, dcs, true);
                Assert.Equal(4, messages.Count);
                foreach (string dc in new[] { "dc1", "dc2", "dc6" })
                    Assert.Contains(messages, m => m.StartsWith("Error: Cannot collect the events of domain controller " + dc + ".example.local: "));
                Assert.Equal("The logs of these domain controllers were not collected, as the collection settings say: dc3.example.local. " +
                    "To collect from them, change their lines in ADCRLogCollector.cfg beside the collector.", messages[3]);
                new ErrorLogWriter().WriteToErrorLog(Path.Combine(collector.Folder, "backup"), messages);
                Assert.Equal(messages, File.ReadAllLines(collector.ErrorLog));

                // The product can keep the collector's errors out of the error log.
                collector.SetProductValue("SuppressCollectorErrors", "1");
                Assert.Empty(Collect(collector, dcs, false));
            }
        }

        private static List<string> Collect(Collector collector, string[] dcs, bool readOnlyMode)
        {
            List<DomainEntry> entries = new List<DomainEntry>();
            foreach (string dc in dcs)
            {
                DomainEntry entry = new DomainEntry();
                entry.SetName(dc);
                entry.SetOptions(SettingsLoader.LoadDomainSettings(dc, readOnlyMode));
                entries.Add(entry);
            }
            ErrorCollector errors = new ErrorCollector();
            new DomainCollector("example.local", "EXAMPLE", Path.Combine(collector.Folder, "collector"), Path.Combine(collector.Folder, "backup"))
                .RunSnapshots(entries, "EXAMPLE", new ProgressTracker(true), errors);
            return errors.GetMessages();
        }

        [Fact]
        public void TheModeFileIsMadeFromTheDefaultsWhenAbsentAndThenReadBack()
        {
            using (Collector collector = new Collector())
            {
                Assert.Equal(CollectionMode.asAgent, SettingsLoader.LoadDomainSettings("dc1.example.local", true).GetMode());
                string defaults = File.ReadAllText(collector.ModeFile);
                Assert.Contains("# dc01.example.local=remote", defaults);
                Assert.Equal(CollectionMode.asRemote, SettingsLoader.LoadDomainSettings("dc1.example.local", false).GetMode());

                File.AppendAllText(collector.ModeFile, "DC1.Example.Local=Skip" + Environment.NewLine);
                ServerOptions options = SettingsLoader.LoadDomainSettings("dc1.example.local", false);
                Assert.Equal(CollectionMode.asSkip, options.GetMode());
                Assert.False(options.IsSuppressed());
            }
        }

        [Fact]
        public void TheThreadLimitIsReadFromTheRegistryAndIsTenWithoutAUsableValue()
        {
            using (Collector collector = new Collector())
            {
                Assert.Equal(10, ThreadPoolSizer.ReadThreadLimit("example.local"));
                collector.SetProductValue("MaxThreadNumberForScripts", "4");
                Assert.Equal(4, ThreadPoolSizer.ReadThreadLimit("example.local"));
                collector.SetProductValue("MaxThreadNumberForScripts", "four");
                Assert.Equal(10, ThreadPoolSizer.ReadThreadLimit("example.local"));
            }
        }
    }
}
