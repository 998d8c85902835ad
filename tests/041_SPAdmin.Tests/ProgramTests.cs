using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.TaskScheduler;
using sessioninterfaces.Tests;
using Xunit;

// Mono's WinForms runs one X connection: two test classes' windows on two threads at once hang or crash it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SPAdmin.Tests
{
    /// <summary>The roles with a window or a message box, run in this process as Program.Main and the forms run them.</summary>
    public class ProgramTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "spadmin-" + Guid.NewGuid().ToString("N"));
        private static readonly Type Program = typeof(MailNotifier).Assembly.GetType("Program");

        public ProgramTests()
        {
            Directory.CreateDirectory(dir);
            About.SetCheckLicenseInfo(new LicenseHelper("SPCRFree", "SPAdmin", new string[0], false, false));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static List<string> Main(params string[] args)
        {
            DialogWatcher watcher = new DialogWatcher();
            watcher.Run(() => Program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args }), f => f.Close());
            return watcher.Messages;
        }

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private static void Click(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        [Fact]
        public void StartRolesWithoutAWindow()
        {
            Assert.Equal(new[] { "Start SPAdmin through one of its programs: setupcfg.exe, viewer.exe, debugcollect.exe, buildschema.exe, dbimport.exe or setup.exe." }, Main());
            Assert.Equal(new[] { "The database import is available in the full version only." }, Main("dbimport.exe"));

            Assert.Empty(Main("setup.exe"));
            Assert.True((bool)Program.GetField("IsSetupMode").GetValue(null));
            Assert.True(((MailNotifier)Program.GetField("AppState").GetValue(null)).TraceEnabled);
        }

        [Fact]
        public void ConfiguratorWritesTheSettingsAndStopsAtTheTaskScheduler()
        {
            MailNotifier settings = new MailNotifier();
            using (Form form = new ScheduleTaskForm(settings))
            {
                form.Show();
                DialogWatcher watcher = new DialogWatcher();
                string list = Path.Combine(dir, "excluded.txt");
                File.WriteAllLines(list, new[] { @"CONTOSO\bob", @"CONTOSO\ann", @"CONTOSO\joe" });
                ListView users = Field<ListView>(form, "lvExcludedUsers");
                watcher.Run(() => Click(form, "btnImport_Click"), d => FileDialogs.Answer(d, list));
                Assert.Equal(3, users.Items.Count);
                users.Items[2].Selected = true;
                Click(form, "btnRemoveUser_Click");
                Click(form, "btnAddUser_Click");
                users.Items[users.Items.Count - 1].Text = @"CONTOSO\amy";
                string exported = Path.Combine(dir, "exported.txt");
                watcher.Run(() => Field<Button>(form, "btnExportList").PerformClick(), d => FileDialogs.Answer(d, exported));
                Assert.Equal(new[] { @"CONTOSO\bob", @"CONTOSO\ann", @"CONTOSO\amy" }, File.ReadAllLines(exported));

                Field<TextBox>(form, "txtTrackUser").Text = "admin@example.com;ops@example.com";
                Field<TextBox>(form, "txtPort").Text = "2525";
                Field<MaskedTextBox>(form, "mtxtDateFromTime").Text = "spadmin@example.com";
                Field<TextBox>(form, "txtFileName").Text = dir;

                Field<TextBox>(form, "txtDateFrom").Text = string.Empty;
                watcher.Run(() => Click(form, "btnOK_Click"), f => f.Close());
                Assert.Equal(new[] { "Specify the SMTP server and port." }, watcher.Messages);
                Assert.NotEqual(2525, settings.SmtpPort);

                Field<TextBox>(form, "txtDateFrom").Text = "smtp.example.com";
                watcher.Messages.Clear();
                watcher.Run(() => Click(form, "btnOK_Click"), f => ((TaskEditDialog)f).DialogResult = DialogResult.OK);
                Assert.StartsWith("Cannot save the scheduled task: ", Assert.Single(watcher.Messages));
            }
            Assert.Equal("smtp.example.com", settings.SmtpHost);
            Assert.Equal(2525, settings.SmtpPort);
            Assert.Equal("spadmin@example.com", settings.SenderAddress);
            Assert.Equal(new object[] { "admin@example.com", "ops@example.com" }, settings.Recipients.ToArray());
            Assert.Equal(new[] { @"CONTOSO\amy", @"CONTOSO\ann", @"CONTOSO\bob" }, settings.ExtraAddresses.ToArray());
            Assert.Equal(dir, MailNotifier.GetBaseDirectory());
        }

        private sealed class Recorder : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
        }

        [Fact]
        public void TestMailRefusesAnInvalidAddressAndStopsAtSmtp()
        {
            Recorder recorder = new Recorder();
            Trace.Listeners.Add(recorder);
            try
            {
                using (Form form = new ScheduleTaskForm(new MailNotifier()))
                {
                    form.Show();
                    Field<TextBox>(form, "txtTrackUser").Text = "not-an-address;admin@example.com";
                    Field<TextBox>(form, "txtDateFrom").Text = "127.0.0.1";
                    Field<TextBox>(form, "txtPort").Text = "1";
                    Field<MaskedTextBox>(form, "mtxtDateFromTime").Text = "spadmin@example.com";
                    Click(form, "btnSendEmptyMessage_Click");
                }
            }
            finally
            {
                Trace.Listeners.Remove(recorder);
            }
            string refused = recorder.Lines.Find(l => l.Contains("Cannot send the report to not-an-address"));
            string smtp = recorder.Lines.Find(l => l.Contains("Cannot send the report to admin@example.com"));
            Assert.NotNull(refused);
            Assert.NotNull(smtp);
        }
    }
}
