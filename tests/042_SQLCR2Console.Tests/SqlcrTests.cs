using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EllaVanLib;
using sessioninterfaces;
using sessioninterfaces.Tests;
using SQLCRLib;
using SQLCRLib.ReportBuilding;
using SQLCRLib.DatabaseManagment;
using SQLCRLib.ServerSessions;
using SQLCRLib.ServerSessions.Version1;
using SQLCRLib.SQLSnapshot;
using Xunit;

namespace SQLCR.Tests
{
    public class SqlcrTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "sqlcr-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> traces = new List<string>();
        private readonly TraceListener listener;

        private sealed class Collector : TraceListener
        {
            private readonly List<string> lines;
            public Collector(List<string> lines) { this.lines = lines; }
            public override void Write(string message) { lock (lines) lines.Add(message); }
            public override void WriteLine(string message) { lock (lines) lines.Add(message); }
        }

        public SqlcrTests()
        {
            listener = new Collector(traces);
            Trace.Listeners.Add(listener);
            Launcher.License = new LicenseHelper("SQLCR", "EllaVan SQL Change Reporter", new[] { "SQLCR" }, false, false, 2, 5);
        }

        public void Dispose()
        {
            Trace.Listeners.Remove(listener);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        private static void Main(params string[] args)
        {
            typeof(Launcher).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        private string Traced { get { lock (traces) return string.Join("\n", traces); } }

        /// <summary>Two sessions of a server written by the product's dump writer: sales.dbo.orders changes, bob leaves, alice comes.</summary>
        private List<ServerSession> WriteSessions(string server, string mo = "MO", string saveRoot = null)
        {
            string dir = ServerSessionFunctions.GetServerSessionDir(saveRoot ?? root, mo, server, Globals.Edition);
            List<ServerSession> sessions = new List<ServerSession>();
            string[][] states =
            {
                new[] { "bob", "varchar(10)" },
                new[] { "alice", "varchar(50)" },
            };
            DateTime start = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc);
            for (int i = 0; i < states.Length; i++)
            {
                DataSaver saver = new DataSaver(server, dir);
                saver.StartSession();
                saver.StartTime = saver.Session.StartTime = start.AddHours(i);
                saver.Session.Snapshot = AD_Utils.ConstructFileName(saver.StartTime) + Globals.DumpFileExt();
                saver.SnapshotFullName = Path.Combine(dir, saver.Session.Snapshot);
                SqlDumper dumper = new SqlDumper(saver);
                Info.Login.Details login = new Info.Login.Details { name = states[i][0], Type = "Login", Guid = server + "\\[Login]" + states[i][0], Path = server + ":" + states[i][0] };
                login.Properties["type_desc"] = "SQL_LOGIN";
                Info.DBColumns.Details column = new Info.DBColumns.Details { name = "note", Type = "Column", Guid = server + "\\[Database]sales\\dbo.orders\\[Column]note", Path = server + ":sales\\dbo.orders.note" };
                column.Properties["type"] = states[i][1];
                dumper.SaveDump(new List<Info.Login.Details> { login });
                dumper.SaveDump(new List<Info.DBColumns.Details> { column });
                dumper.SortDump();
                dumper.CloseDump();
                saver.SaveSession(false);
                sessions.Add(saver.Session);
            }
            return sessions;
        }

        [Fact]
        public void TheBackgroundRunRecordsEachServersErrorSessionAndMailsTheReportUpToSmtp()
        {
            string servers = "localhost,1;localhost,2";
            Main("-servers=" + servers + " -savepath=" + Uri.EscapeDataString(root) + " -mo=MO -admins=admin@example.com -smtpserver=localhost -smtpport=1 -smtpfrom=sqlcr@example.com");

            foreach (string server in servers.Split(';'))
            {
                List<ServerSession> sessions = ServerSessionFunctions.GetExistingServerSessions(root, "MO", server, Globals.Edition);
                Assert.Single(sessions);
                Assert.NotEmpty(sessions[0].Error);
                Assert.Empty(ServerSessionFunctions.GetSnapshotsBySessions(sessions));
            }
            Assert.Contains("Cannot send the mail", Traced);

            traces.Clear();
            Main("-servers=a -bogus=1");
            Assert.Contains("The parameters of the task are not valid.", Traced);
        }

        [Fact]
        public void AServerWithASqlLogonIsOneServerOfTheTaskReachedWithThatLogon()
        {
            CTaskInfo task = new CTaskInfo();
            Assert.True(CmdLineParser.ParseParams("-servers=" + Uri.EscapeDataString("127.0.0.1,1|sa|" + AD_Utils.EncodeString("secret") + ";127.0.0.1,2"), ref task));
            List<string> connections = task.ServerList.ConvertAll(ScriptsDB.GetConnectionString);
            Assert.Equal(2, connections.Count);
            Assert.Contains("Data Source=127.0.0.1,1;Initial Catalog=master;User ID=sa;Password=secret", connections[0]);
            Assert.Contains("Data Source=127.0.0.1,2;Initial Catalog=master;Integrated Security=True", connections[1]);
        }

        [Fact]
        public void TheReportOfTwoSessionsListsAddedRemovedAndModifiedObjectsWithOldAndNewValues()
        {
            List<ServerSession> sessions = WriteSessions("sql01");
            string dir = ServerSessionFunctions.GetServerSessionDir(root, "MO", "sql01", Globals.Edition);
            List<string> snapshots = ServerSessionFunctions.GetSnapshotsBySessions(sessions);

            ChangeReportBuilder builder = new ChangeReportBuilder(Path.Combine(dir, snapshots[0]), Path.Combine(dir, snapshots[1]));
            builder.SetServerName("sql01");
            builder.BuildReport(sessions);
            string html = builder.BuildReportText();
            Assert.Empty(builder.GetErrors());
            Assert.Matches("Added</td><td class=[a-z]+>Login</td>.*sql01</td><td class=[a-z]+>alice<", html);
            Assert.Matches("Removed</td><td class=[a-z]+>Login</td>.*sql01</td><td class=[a-z]+>bob<", html);
            Assert.Matches("Modified</td>.*sales\\\\dbo.orders.note.*<b>type</b>: \"varchar\\(10\\)\" &rarr; \"varchar\\(50\\)\"", html);
            Assert.Contains("Added: 1, removed: 1, modified: 1.", html);
            Assert.Contains("More reports are available in the full version.", html);

            string csv = Path.Combine(root, "report.csv");
            using (CsvBuilder writer = new CsvBuilder(csv))
            {
                ChangeReportBuilder csvBuilder = new ChangeReportBuilder(Path.Combine(dir, snapshots[0]), Path.Combine(dir, snapshots[1]));
                csvBuilder.SetServerName("sql01");
                csvBuilder.CsvWriter = writer;
                csvBuilder.BuildReport(sessions);
            }
            string[] lines = File.ReadAllLines(csv);
            Assert.Equal("\"Action\",\"Object type\",\"When\",\"Who\",\"Workstation\",\"Server\",\"Object path\",\"Details\"", lines[0]);
            Assert.Contains("\"Modified\",\"Column\",\"N/A\",\"N/A\",\"N/A\",\"sql01\",\"sales\\dbo.orders.note\",\"type: \"\"varchar(10)\"\" -> \"\"varchar(50)\"\"; \"", lines);
            Assert.Equal(4, lines.Length);
        }

        [Fact]
        public void AReportFromAGivenTimeOnLeavesOutTheChangesMadeBeforeIt()
        {
            List<ServerSession> sessions = WriteSessions("sql04");
            string dir = ServerSessionFunctions.GetServerSessionDir(root, "MO", "sql04", Globals.Edition);
            List<string> snapshots = ServerSessionFunctions.GetSnapshotsBySessions(sessions);
            string last = Path.Combine(dir, snapshots[1]);
            // The trace of the second session: alice was added at 10:20, the column changed at 10:40.
            File.WriteAllLines(Path.ChangeExtension(last, ".trc"), new[]
            {
                "20240301102000\tsa\tws1\tsql04:alice",
                "20240301104000\tsa\tws1\tsql04:sales\\dbo.orders.note",
            });

            ChangeReportBuilder builder = new ChangeReportBuilder(Path.Combine(dir, snapshots[0]), last);
            builder.SetServerName("sql04");
            builder.FromDate = new DateTime(2024, 3, 1, 10, 30, 0, DateTimeKind.Utc); // no end given
            builder.BuildReport(sessions);
            string html = builder.BuildReportText();
            Assert.Empty(builder.GetErrors());
            Assert.DoesNotMatch("Added</td><td class=[a-z]+>Login</td>", html);
            Assert.Matches("Modified</td>.*sales\\\\dbo.orders.note", html);
        }

        [Fact]
        public void AReportMailThatSmtpRefusesIsReportedNotSent()
        {
            CTaskInfo task = new CTaskInfo();
            Assert.True(CmdLineParser.ParseParams("-servers=sql1 -admins=admin@example.com -smtpserver=localhost -smtpport=1 -smtpfrom=sqlcr@example.com", ref task));
            ReportMailer mailer = new ReportMailer(task, "<p>report</p>");
            Assert.False(mailer.SendMails(task.lstAdminAddrs, ReportContentType.SnapshotsReport));
            Assert.NotEmpty(mailer.ErrorMessage);
        }

        [Fact]
        public void TheExportVerbWritesTheStoredSessionsReportAsHtmlAndAsCsv()
        {
            WriteSessions("sql02");
            string data = Path.Combine(Path.Combine(root, Funcs.GetChangesName()), "MO");
            string from = new DateTime(2024, 3, 1, 0, 0, 0).ToString("s").Replace(' ', '#');
            string to = new DateTime(2024, 3, 2, 0, 0, 0).ToString("s").Replace(' ', '#');
            string html = Path.Combine(root, "out", "report.html");
            string csv = Path.Combine(root, "out", "report.csv");

            Main("/export", from, to, html, "-", "sql02", data, "0", "0");
            Main("/export", from, to, csv, "-", "sql02", data, "0", "1");

            string text = File.ReadAllText(html);
            Assert.StartsWith("<html><head><title>SQL changes from ", text);
            Assert.Contains(">alice<", text);
            Assert.Contains("Added: 1, removed: 1, modified: 1.", text);
            Assert.Contains("\"Removed\",\"Login\"", File.ReadAllText(csv));
        }

        [Fact]
        public void TheGuiVerbsOpenTheirFormsAndTheSnapshotSelectionEndsAtTheLicence()
        {
            // A task not set up keeps its snapshots beside the program, under the free edition's managed object.
            string saveRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Snapshots");
            WriteSessions("sql03", "Default", saveRoot);
            DialogWatcher watcher = new DialogWatcher();
            List<string> opened = new List<string>();
            Action<Form> close = form => { opened.Add(form.Text); form.BeginInvoke((MethodInvoker)form.Close); };
            foreach (string verb in new[] { "/manage", "/report", "/wizard", "/enterprise", "/snapshots" })
                watcher.Run(() => Main(verb), close);
            Assert.Equal(new[] { " - Management", " - Reports", " - Setup" }.Select(t => "EllaVan SQL Change Reporter" + t).Concat(new[] { "SQL Change Reporter Enterprise" }), opened);
            Assert.Equal(new[] { "This command is not available in this version." }, watcher.Messages);
            Directory.Delete(saveRoot, true);
        }

        /// <summary>Runs the management form: the action given, then Save, which stops at the Task Scheduler.</summary>
        private ManagementForm Manage(Action<ManagementForm> act, Action<ScheduledTaskAccountDialog> account = null)
        {
            ManagementForm management = null;
            DialogWatcher watcher = new DialogWatcher();
            watcher.Run(() => Main("/manage"), form =>
            {
                if (form is ScheduledTaskAccountDialog)
                    account((ScheduledTaskAccountDialog)form);
                else
                    form.BeginInvoke((MethodInvoker)delegate { act(management = (ManagementForm)form); form.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick(); form.Close(); });
            });
            Assert.Equal(new[] { "Cannot save the scheduled task: The Task Scheduler is a service of Windows." }, watcher.Messages);
            return management;
        }

        [Fact]
        public void ServersTypedOnTwoLinesOfTheManagementFormAreTwoServersOfTheTask()
        {
            Manage(form =>
            {
                TextBox servers = form.Controls[0].Controls.OfType<TextBox>().First();
                servers.Text = "sql1";
                Message enter = Message.Create(servers.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero); // WM_KEYDOWN, offered to the form first
                if (!servers.PreProcessMessage(ref enter))
                    servers.AppendText(Environment.NewLine + "sql2");
            });
            Assert.Equal(new[] { "sql1", "sql2" }, Launcher.TaskInfo.ServerList);
        }

        [Fact]
        public void TheAccountChosenWithAccountIsKeptForTheScheduledTask()
        {
            ManagementForm management = Manage(form =>
            {
                form.Controls[0].Controls.OfType<TextBox>().First().Text = "sql1";
                form.Controls.OfType<Button>().First(b => b.Text == "Account...").PerformClick();
            }, dialog =>
            {
                dialog.AccountBox.Text = @"EXAMPLE\svc";
                dialog.PasswordBox.Text = "pw";
                dialog.DialogResult = DialogResult.OK; // as OK does once Windows accepts the logon (LogonUser is not here)
            });
            Func<string, object> field = name => typeof(ManagementForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(management);
            Assert.Equal(new object[] { @"EXAMPLE\svc", "pw" }, new[] { field("account"), field("password") });
        }

        [Fact]
        public void TheSettingsFormRefusesAnEmptySmtpUserWhenAuthenticationIsOn()
        {
            CTaskInfo task = new CTaskInfo();
            DialogWatcher watcher = new DialogWatcher();
            watcher.Run(() =>
            {
                using (SettingsForm form = new SettingsForm(task))
                {
                    form.Shown += delegate
                    {
                        ((CheckBox)form.Controls["chkAuth"]).Checked = true;
                        ((Button)form.Controls["btnOK"]).PerformClick();
                        form.BeginInvoke((MethodInvoker)form.Close);
                    };
                    form.ShowDialog();
                }
            }, form => { });
            Assert.Equal(new[] { "Enter the user name of the SMTP server." }, watcher.Messages);
            Assert.False(task.SmtpAuth);
        }

        [Fact]
        public void TheLicenceAlertMailsStopAtSmtp()
        {
            CTaskInfo task = new CTaskInfo();
            ReportTask report = new ReportTask(task);
            report.SendLicenseAlert(new[] { "-admins=admin@example.com -smtpserver=localhost -smtpport=1 -smtpfrom=sqlcr@example.com" });
            Assert.Contains("Cannot send the mail", Traced);
            Assert.Equal("localhost", task.SmtpServer);
        }
    }
}
