using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace AgentSetupActions.Tests
{
    public class AgentInstallerTests
    {
        private static readonly string ProgramDir = Path.GetDirectoryName(typeof(AgentInstallerTests).Assembly.Location);

        /// <summary>
        /// The installer as setup runs it, with each verb: its trace log tells what it did, and it always returns 0.
        /// The service control manager is not here (ServiceController.GetServices throws), so both verbs end on their
        /// error path.
        /// </summary>
        [Theory]
        [InlineData("", "No command given")]
        [InlineData("/bogus", "Unknown command /bogus")]
        [InlineData("/uninstall", "Agent setup failed: System.NotImplementedException")]
        [InlineData("/uninstallv2", "Agent setup failed: System.NotImplementedException")]
        public void EachVerbIsTracedAndReturnsZero(string verb, string traced)
        {
            string folder = Path.Combine(Path.GetTempPath(), "sccr-setup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                ProcessStartInfo start = new ProcessStartInfo("mono", "Agent.UninstallV2.CustomActions.exe " + verb) { UseShellExecute = false, WorkingDirectory = ProgramDir };
                start.EnvironmentVariables["TMPDIR"] = folder;
                using (Process process = Process.Start(start))
                {
                    process.WaitForExit();
                    Assert.Equal(0, process.ExitCode);
                }
                Assert.Contains(traced, File.ReadAllText(Path.Combine(folder, "Agent.UninstallV2.CustomActions.log")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The configuration migration: the old agent's data (%ALLUSERSPROFILE%\EllaVan\SCCR Agent\Config\[computer])
        /// is copied into the new agent's data path, in its 3.0 storage folder, then the old root is deleted.
        /// </summary>
        [Fact]
        public void TheOldConfigurationIsCopiedToTheAgentsDataAndRemoved()
        {
            const string AgentKey = @"SOFTWARE\EllaVan\Server Configuration Change Reporter\Agent";
            string folder = Path.Combine(Path.GetTempPath(), "sccr-migrate-" + Guid.NewGuid().ToString("N"));
            string oldRoot = Path.Combine(folder, "EllaVan", "SCCR Agent");
            string oldData = Path.Combine(oldRoot, "Config", Environment.MachineName);
            Directory.CreateDirectory(Path.Combine(oldData, "profiles"));
            File.WriteAllText(Path.Combine(oldData, "agent.xml"), "<agent />");
            File.WriteAllText(Path.Combine(oldData, "profiles", "p1.xml"), "<profile />");
            string saved = Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", folder);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AgentKey))
                key.SetValue("DataPath", Path.Combine(folder, "data"));
            try
            {
                Type installer = Assembly.LoadFrom(Path.Combine(ProgramDir, "Agent.UninstallV2.CustomActions.exe")).GetType("ServiceInstaller");
                installer.GetMethod("MigrateConfig", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                installer.GetMethod("RemoveConfigData", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

                string target = Path.Combine(folder, "data", "Sccr30Storage");
                Assert.Equal("<agent />", File.ReadAllText(Path.Combine(target, "agent.xml")));
                Assert.Equal("<profile />", File.ReadAllText(Path.Combine(target, "profiles", "p1.xml")));
                Assert.False(Directory.Exists(oldRoot));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ALLUSERSPROFILE", saved);
                Registry.LocalMachine.DeleteSubKeyTree(AgentKey, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
