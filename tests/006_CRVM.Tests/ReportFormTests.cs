using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CRVMLib;
using EllaVanLib;
using Microsoft.Win32;
using sessioninterfaces.Tests;
using Xunit;

namespace CRVM.Tests
{
    public class ReportFormTests
    {
        [Fact]
        public void TheRangeFormListsTheSnapshotsAndWritesTheReportOfThePickedPair()
        {
            string folder = Path.Combine(Crvm.DefaultSavePath, Crvm.Server);
            string reportFile = Path.Combine(Path.GetTempPath(), "crvm-range-" + Guid.NewGuid().ToString("N") + ".htm");
            DialogWatcher watcher = new DialogWatcher();
            List<string> dates = new List<string>(), offered = new List<string>();
            try
            {
                Crvm.WriteSnapshot(folder, Crvm.First, @"\group-v3\vm-10;\vm\web01;name=web01;objectType=VirtualMachine;");
                watcher.Run(() => Crvm.Main("/report", "/vcserver:" + Crvm.Server), form => form.Close());
                Assert.Equal(new[] { "A report compares two snapshots, and there are fewer. Run the task to collect the next snapshot." }, watcher.Messages);

                Crvm.WriteSnapshots(folder);
                watcher.Run(() => Crvm.Main("/report", "/vcserver:" + Crvm.Server), form =>
                {
                    if (form is SnapshotRangeForm)
                    {
                        dates.AddRange(Crvm.Field<ComboBox>(form, "startTimeBox").Items.Cast<string>());
                        form.BeginInvoke((MethodInvoker)delegate
                        {
                            Crvm.Field<Button>(form, "generateButton").PerformClick();
                            form.Close();
                        });
                    }
                    else
                    {
                        ComboBox name = (ComboBox)Crvm.Find(form, c => c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown);
                        offered.Add(name.Text);
                        offered.Add(Crvm.Find(form, c => c is ComboBox && c.Text.Contains("(*.")).Text);
                        name.Text = reportFile;
                        ((Button)Crvm.Find(form, c => c is Button && c.Text.Contains("Save"))).PerformClick();
                    }
                });
                Assert.Equal(new[] { Crvm.First.ToLocalTime().ToString(), Crvm.Second.ToLocalTime().ToString() }, dates);
                // The dialog offers a plain report name in its own folder, as the HTML file that is written.
                Assert.Equal(new[] { "ChangeReport.html", "HTML files (*.html)" }, offered);
                string report = File.ReadAllText(reportFile);
                Assert.Contains("Changes on " + Crvm.Server, report);
                Assert.Contains("CPUs: 2 &rarr; 4", report);
            }
            finally
            {
                Directory.Delete(folder, true);
                File.Delete(reportFile);
            }
        }

        [Fact]
        public void TheQuietRunWritesTheConsolesChangeReportAndConfigurationOverviewWithoutAWindow()
        {
            const string ProductKey = @"SOFTWARE\EllaVan\VMware Change Reporter";
            string install = Path.Combine(Path.GetTempPath(), "crvm-install-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(install);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
                key.SetValue("InstallPath", install);
            CRVMQuietModeParams parameters = new CRVMQuietModeParams
            {
                sess_date1 = Crvm.First,
                sess_date2 = Crvm.Second,
                ReportPath = Path.Combine(install, "changes.htm"),
                ConfReportPath = Path.Combine(install, "configuration.htm"),
                provider = sessioninterfaces.eSessionProvider.VM,
                VMServername = Crvm.Server
            };
            XmlUtility.WriteToFile(XmlUtility.Obj2XmlStr(parameters), Path.Combine(install, "QuietMode.xml"));
            // No Task Scheduler here, so no task names the server: the run takes the default task (its folder, no server).
            Crvm.WriteSnapshots(Crvm.DefaultSavePath);
            DialogWatcher watcher = new DialogWatcher();
            List<Form> shown = new List<Form>();
            try
            {
                watcher.Run(() => Crvm.Main("/quiet"), form => { shown.Add(form); form.Close(); });
                Assert.Empty(shown);
                Assert.Empty(watcher.Messages);
                Assert.Contains("CPUs: 2 &rarr; 4", File.ReadAllText(parameters.ReportPath));
                Assert.Contains("<b>web01</b>", File.ReadAllText(parameters.ConfReportPath));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(ProductKey, false);
                Directory.Delete(install, true);
                File.Delete(Path.Combine(Crvm.DefaultSavePath, Crvm.SnapshotFileName(Crvm.First)));
                File.Delete(Path.Combine(Crvm.DefaultSavePath, Crvm.SnapshotFileName(Crvm.Second)));
            }
        }

        [Fact]
        public void TheSettingsShowTheTasksCommandLineRefuseNoServerOrABadPortAndGiveTheCommandLineBack()
        {
            CTaskInfo task = new CTaskInfo();
            Assert.True(CmdLineParser.ParseParams("-vcserver=vc.example.local -user=administrator -password=" + AD_Utils.EncodeString("vmware")
                + " -savepath=%2Fsrv%2Fcrvm%20data -admins=a%40example.local%3Bb%40example.local -smtpserver=mail.example.local -smtpport=2525 -smtpfrom=crvm%40example.local", task));
            DialogWatcher watcher = new DialogWatcher();
            using (SettingsForm form = new SettingsForm(task))
            {
                TextBox server = Crvm.Field<TextBox>(form, "m_domainName");
                TextBox port = Crvm.Field<PortTextBox>(form, "m_smtpPort");
                form.Show();
                watcher.Run(() =>
                {
                    Assert.Equal("vc.example.local", server.Text);
                    Assert.Equal("vmware", Crvm.Field<TextBox>(form, "m_passwd").Text);
                    Assert.Equal("/srv/crvm data", Crvm.Field<TextBox>(form, "m_savePath").Text);
                    Assert.Equal("a@example.local; b@example.local", Crvm.Field<TextBox>(form, "m_adminAddrs").Text);
                    Assert.Equal("2525", port.Text);

                    server.Text = string.Empty;
                    Crvm.Field<Button>(form, "btnAccept").PerformClick();
                    server.Text = "vc2.example.local";
                    port.Text = "x25";
                    Crvm.Field<Button>(form, "btnVerifyMail").PerformClick();
                    port.Text = "25";
                    Crvm.Field<Button>(form, "btnAccept").PerformClick();
                }, account =>
                {
                    ((CredentialFormOnePass)account).ctrlUserName.Text = @"EXAMPLE\svc-crvm";
                    ((Button)account.AcceptButton).PerformClick();
                });
            }
            Assert.Equal(new[] { "Enter the vCenter or ESX server name.", "The SMTP port must be a number.",
                "The settings were not saved:\nThe Task Scheduler is a service of Windows." }, watcher.Messages);

            CTaskInfo saved = new CTaskInfo();
            Assert.True(CmdLineParser.ParseParams(CmdLineParser.GenerateCmdLine(task), saved));
            Assert.Equal("vc2.example.local", saved.strDomainName);
            Assert.Equal(25, saved.nSmtpPort);
            Assert.Equal("vmware", saved.upass);
            Assert.Equal("/srv/crvm data", saved.strSavePath);
            Assert.Equal(new[] { "a@example.local", "b@example.local" }, saved.lstAdminAddrs.Cast<string>());
        }

        [Fact]
        public void TheVerbsOpenTheConsoleFormAndTheSettingsAndThePickerOnlyInTheFullVersion()
        {
            Assert.Equal(new[] { typeof(sessioninterfaces.NMCEnterprise) }, Windows("/enterprise").Select(f => f.GetType()));
            Form settings = Windows("/topmost").Single();
            Assert.IsType<SettingsForm>(settings);
            Assert.True(settings.TopMost);
            Assert.DoesNotContain(Windows("/events"), f => f.GetType().Name == "SnapshotPickerForm");
        }

        private static List<Form> Windows(string verb)
        {
            List<Form> shown = new List<Form>();
            new DialogWatcher().Run(() => Crvm.Main(verb), form => { shown.Add(form); form.Close(); });
            return shown;
        }
    }
}
