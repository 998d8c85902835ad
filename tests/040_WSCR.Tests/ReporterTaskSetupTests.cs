using System.Diagnostics;
using System.IO;
using EllaVan.ChangeReporterConfigurator.Tests;
using SCMLib;
using Xunit;

namespace WSCRSetupActions.Tests
{
    public class ReporterTaskSetupTests
    {
        /// <summary>
        /// The task migration as setup runs it: the Task Scheduler lists no tasks here, so the console edition loads the
        /// console's configuration, finds no task to move and saves it again; the stand-alone edition has no task file to update.
        /// </summary>
        [Fact]
        public void ProcessTasksFindsNoTaskAndTheConsoleEditionSavesTheConfiguration()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                StringWriter log = new StringWriter();
                TextWriterTraceListener listener = new TextWriterTraceListener(log);
                Trace.Listeners.Add(listener);
                try
                {
                    File.SetLastWriteTimeUtc(install.ConfigFile, new System.DateTime(2020, 1, 1));
                    ReporterTaskSetup federated = new ReporterTaskSetup(new Settings(), EditionType.Federated, EditionType.Federated);
                    federated.SetFlags(true, false, false);
                    federated.ProcessTasks();
                    Assert.Contains(" Found 0 task(s)", log.ToString());
                    Assert.Contains("The cfg file will be updated.", log.ToString());
                    Assert.True(File.GetLastWriteTimeUtc(install.ConfigFile).Year > 2020);

                    new ReporterTaskSetup(new Settings(), EditionType.Default, EditionType.Default).ProcessTasks();
                    Assert.Contains("The xml file will be updated.", log.ToString());
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }
            }
        }
    }
}
