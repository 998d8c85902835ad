using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace AgentService.Tests
{
    public class AgentServiceTests
    {
        private const string AgentKey = @"SOFTWARE\EllaVan\Server Configuration Change Reporter\Agent";

        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(500))
                if (condition())
                    return true;
            return condition();
        }

        /// <summary>
        /// The agent as the service host runs it: mono-service starts it, it writes a closed session of this computer
        /// into its data path after its start-up delay, and stops on the host's stop (TERM).
        /// </summary>
        [Fact]
        public void TheAgentServiceWritesASessionAndStopsOnStop()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sccr-agent-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(folder, "data"), lockFile = Path.Combine(folder, "agent.lock");
            Directory.CreateDirectory(data);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AgentKey))
            {
                key.SetValue("DataPath", data);
                key.SetValue("Interval", 3600);
            }
            string programDir = Path.GetDirectoryName(typeof(AgentServiceTests).Assembly.Location);
            ProcessStartInfo start = new ProcessStartInfo("mono-service", "-l:" + lockFile + " -d:" + programDir + " AgentService.exe") { UseShellExecute = false };
            start.EnvironmentVariables["TMPDIR"] = folder;
            string pid = null;
            try
            {
                Process.Start(start).WaitForExit();
                string serverDir = Path.Combine(data, "Agent", Environment.MachineName);
                Assert.True(WaitFor(() => Directory.Exists(serverDir) && Directory.GetFiles(serverDir, "session.xml", SearchOption.AllDirectories).Any(), 240), "no session written");
                Assert.True(WaitFor(() => File.Exists(lockFile), 10));
                pid = File.ReadAllText(lockFile).Trim();
                string session = File.ReadAllText(Directory.GetFiles(serverDir, "session.xml", SearchOption.AllDirectories).Single());
                Assert.Contains("<EndTime>", session);
                Assert.Contains("snapshot0.xml", session);

                Process.Start("kill", "-TERM " + pid).WaitForExit();
                Assert.True(WaitFor(() => !File.Exists(lockFile), 120), "the service did not stop");
                pid = null;
                string log = File.ReadAllText(Path.Combine(folder, "AgentService.log"));
                Assert.Contains("Stopping the SCCR agent", log);
                Assert.Contains("Agent stopped", log);
            }
            finally
            {
                if (pid != null)
                    Process.Start("kill", "-KILL " + pid).WaitForExit();
                Registry.LocalMachine.DeleteSubKeyTree(AgentKey, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
