using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EllaVanLib;
using sessioninterfaces.Tests;
using Xunit;

namespace SPAdmin.Tests
{
    /// <summary>The jobs of SPAdmin.exe: its roles started as the program is, on a stand-in farm made in a temporary folder.</summary>
    public class SnapshotTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "spadmin-" + Guid.NewGuid().ToString("N"));
        private readonly string farm;

        public SnapshotTests()
        {
            Directory.CreateDirectory(dir);
            farm = Path.Combine(dir, "farm.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-farm.xml"), farm);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>Runs SPAdmin.exe in the role in the temporary folder; returns its trace log.</summary>
        private string Run(string role)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SPAdmin.exe") + "\" " + role)
            {
                UseShellExecute = false,
                WorkingDirectory = dir
            };
            start.EnvironmentVariables["SHAREPOINT_FARM"] = farm;
            start.EnvironmentVariables["TMPDIR"] = dir;
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(dir, "events");
            start.EnvironmentVariables.Remove("USERDNSDOMAIN");
            using (Process p = Process.Start(start))
                Assert.True(p.WaitForExit(120000));
            string log = Path.Combine(dir, "SPAdmin.log");
            return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
        }

        private string[] Snapshots()
        {
            string folder = Path.Combine(dir, "Snapshots", Environment.MachineName);
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        private void ChangeFarm()
        {
            File.WriteAllText(farm, File.ReadAllText(farm)
                .Replace("10.0.0.12", "10.0.0.99")
                .Replace("<Service Name=\"SPSearch\"", "<Server Name=\"SP03\" Address=\"10.0.0.13\" Role=\"Application\" /><Service Name=\"SPSearch\"")
                .Replace("Interval=\"5\"", "Interval=\"15\""));
            System.Threading.Thread.Sleep(1100);
        }

        [Fact]
        public void DebugCollectWritesOneSnapshotARun()
        {
            Run("debugcollect.exe");
            ChangeFarm();
            Run("debugcollect.exe");
            string[] files = Snapshots();
            Assert.Equal(2, files.Length);
            Assert.All(files, f => Assert.Equal(0x1f, File.ReadAllBytes(f)[0]));
        }

        /// <summary>The viewer's Compare, the report's name typed in its file dialog; the report's text.</summary>
        private static string Compare(string reportFile)
        {
            About.SetCheckLicenseInfo(new LicenseHelper("SPCRFree", "SPAdmin", new string[0], false, false));
            string report = null;
            MailNotifier settings = new MailNotifier();
            settings.ReportPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportFilter.xml");
            SnapshotCompareForm created = null;
            DialogWatcher boxes = new DialogWatcher();
            boxes.Run(() => created = new SnapshotCompareForm(settings, false), f => f.Close());
            using (SnapshotCompareForm form = created)
            {
                Assert.Empty(boxes.Messages);
                Assert.True(form.HasSnapshots());
                form.Show();
                Button ok = (Button)typeof(SnapshotCompareForm).GetField("okB", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                new DialogWatcher().Run(() =>
                {
                    try
                    {
                        ok.PerformClick();
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // The report is written; no browser opens it here.
                    }
                }, dialog => FileDialogs.Answer(dialog, reportFile));
                report = File.ReadAllText(reportFile);
            }
            return report;
        }

        [Fact]
        public void ViewerReportsTheChangesWithOldAndNewValues()
        {
            Run("debugcollect.exe");
            ChangeFarm();
            Run("debugcollect.exe");
            MailNotifier.SetBaseDirectory(Path.Combine(dir, "Snapshots"));

            string report = Compare(Path.Combine(dir, "report.html"));

            Assert.Contains("<span class=\"added\">Added</span></td><td>local</td><td>Server SP03</td>", report);
            Assert.Contains("changed from \"10.0.0.12\" to \"10.0.0.99\"", report);
            Assert.Contains("Timer job Usage Log File Import", report);
            Assert.DoesNotContain("No changes were found", report);
        }

        [Fact]
        public void ViewerReportsNoChangesBetweenEqualSnapshots()
        {
            Run("debugcollect.exe");
            System.Threading.Thread.Sleep(1100);
            Run("debugcollect.exe");
            MailNotifier.SetBaseDirectory(Path.Combine(dir, "Snapshots"));

            Assert.Contains("No changes were found between the two snapshots.", Compare(Path.Combine(dir, "report.html")));
        }

        [Fact]
        public void BuildSchemaWritesTheFarmSchema()
        {
            Run("buildschema.exe");
            string schema = File.ReadAllText(Path.Combine(dir, "FarmSchema.xml"));
            Assert.Contains("<FarmStrongObject ObjectType=\"SPFarm\">", schema);
            Assert.Contains("<Servers ObjectType=\"SPServerCollection\">", schema);
            Assert.Contains("<Item Title=\"Address\" />", schema);
        }

        [Fact]
        public void UnlicensedCollectionMailsTheLicenceNoticeAndStopsAtSmtpWritingTheEventLogEntry()
        {
            string log = Run("collect.exe");
            Assert.Contains("Cannot send the report to spadmin@localhost", log);
            string entry = File.ReadAllText(Path.Combine(dir, "events", "Application", "1.log"));
            Assert.Contains("Source: SPAdmin collection", entry);
            Assert.Contains("Cannot send the report to spadmin@localhost", entry);
        }
    }
}
