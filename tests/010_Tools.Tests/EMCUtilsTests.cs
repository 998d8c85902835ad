using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterConfigurator.Tests;
using Xunit;

namespace EMCUtils.Tests
{
    /// <summary>EMCUtils.exe started as its command line does (Program.Main), over a console installed in a temporary folder.</summary>
    public class EMCUtilsTests
    {
        private const string ReportServer = "http://127.0.0.1:9/ReportServer";
        private static readonly Assembly Program = Assembly.Load("EMCUtils");

        private static int Run(out string output, out string trace, params string[] args)
        {
            StringWriter console = new StringWriter(), log = new StringWriter();
            TextWriter previous = Console.Out;
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            Console.SetOut(console);
            try
            {
                return (int)Program.GetType("Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(previous);
                Trace.Listeners.Remove(listener);
                output = console.ToString();
                trace = log.ToString();
            }
        }

        private static ConsoleInstall InstallWithObjects()
        {
            ConsoleInstall install = new ConsoleInstall();
            File.WriteAllText(Path.Combine(install.Folder, "Providers", "LegacyTestProvider.xml"),
                "<Provider><ProviderName>LegacyTestProvider</ProviderName><ProviderType>" + typeof(LegacyTestProvider).FullName + "</ProviderType>" +
                "<AssemblyName>010_Tools.Tests</AssemblyName><AssemblyPath>010_Tools.Tests.dll</AssemblyPath><ProviderDisplayName>Test</ProviderDisplayName>" +
                "<ProviderOrder>1</ProviderOrder><RegistryName>Test Provider</RegistryName></Provider>");
            ChangeReporterConfigurator configurator = install.Load();
            foreach (string name in new[] { "lab", "office" })
            {
                ManagedObject managedObject = ConsoleInstall.AddManagedObject(configurator, name, "LegacyTestProvider");
                SQLReportingSettings settings = managedObject.ProviderReferences[0].SQLReportingSettings;
                settings.SRSReportServer = ReportServer;
                settings.SQLServer = "sql01";
            }
            configurator.Save();
            return install;
        }

        [Fact]
        public void WithoutArgumentsItPrintsTheUsageOfBothVerbsAndAnUnknownVerbPrintsItToo()
        {
            Assert.Equal(2, Run(out string output, out string trace));
            Assert.Contains("EMCUtils.exe restore -mo=<managed object|all> [-provider=<provider|all>]", output);
            Assert.Contains("EMCUtils.exe sync -provider=<provider> -srsurl=<report server URL>", output);

            Assert.Equal(0, Run(out output, out trace, "frobnicate"));
            Assert.Contains("Usage:", output);
        }

        [Fact]
        public void RestoreVisitsEachProviderReferenceOfAllOrOneObjectAndRefusesAnUnknownOne()
        {
            try
            {
                using (InstallWithObjects())
                {
                // Each reference's restore reaches the report server, which is not here: the first one ends the run.
                Assert.Equal(1, Run(out string output, out string trace, "restore", "-mo=all"));
                Assert.Contains("Restoring the report structure of all managed objects.", trace);
                Assert.Contains("ConnectFailure", output);

                Assert.Equal(1, Run(out output, out trace, "restore", "-mo=office", "-provider=LegacyTestProvider"));
                Assert.Contains("ConnectFailure", output);

                Assert.Equal(1, Run(out output, out trace, "restore", "-mo=attic"));
                Assert.Contains("The managed object attic does not exist.", output);
                Assert.Equal(1, Run(out output, out trace, "restore", "-mo=lab", "-provider=NoSuchProvider"));
                Assert.Contains("The managed object has no provider NoSuchProvider.", output);
                Assert.Equal(1, Run(out output, out trace, "restore", "-provider=all"));
                Assert.StartsWith("Missing argument.", output);
                }
            }
            finally
            {
                // The SQL settings of the two objects, kept per object under the test provider's product code.
                foreach (string key in new[] { @"SOFTWARE\EllaVan\TCR", @"SOFTWARE\Wow6432Node\EllaVan\TCR" })
                    Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void SyncScansTheReportServerOfItsUrl()
        {
            string install = Path.Combine(Path.GetTempPath(), "emcutils-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(install, "Reports", "LegacyTestProvider"));
            try
            {
                Assert.Equal(1, Run(out string output, out string trace, "sync", "-provider=LegacyTestProvider", "-srsurl=" + ReportServer, "-installpath=" + install, "-order=1"));
                Assert.Contains("ConnectFailure", output);
                // Without a report server URL the scan has nowhere to go.
                Assert.Equal(1, Run(out output, out trace, "sync", "-provider=LegacyTestProvider", "-srsurl=", "-installpath=" + install, "-order=1"));
                Assert.Contains("Usage:", output);
                Assert.Equal(1, Run(out output, out trace, "sync", "-srsurl=" + ReportServer));
                Assert.StartsWith("Missing argument.", output);
            }
            finally
            {
                Directory.Delete(install, true);
            }
        }
    }
}
