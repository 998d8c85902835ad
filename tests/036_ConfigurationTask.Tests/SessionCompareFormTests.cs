using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SCMLib;
using SCMLib.Agent.Impl;
using SCMLib.TaskInfo;
using SCMLib.TaskInfo.Version2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConfigurationTask.Tests
{
    /// <summary>
    /// An SCCR install folder in a temporary folder (InstallPath of the product key) with the agent's profile, whose
    /// repository holds sessions written by the agent for two servers; between a server's two sessions a program is
    /// installed (a key of the registry's Uninstall list). What the test changes goes away at the end.
    /// </summary>
    internal sealed class Repository : IDisposable
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\SCCR test program";
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "sccr-repos-" + Guid.NewGuid().ToString("N"));
        public readonly string Repos;

        public Repository(int sessionsPerServer)
        {
            Repos = Path.Combine(Folder, "Repository");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Globals.ProductRegistryPath))
                key.SetValue("InstallPath", Folder);
            TaskInfoLoader.SaveFromManagedObject(new CTaskInfo { profileName = "Agent", strLocalSavePath = Repos }, "Agent");
            for (int i = 0; i < sessionsPerServer; i++)
            {
                if (i == 1)
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey))
                        key.SetValue("DisplayName", "SCCR test program");
                foreach (string server in new[] { "srv1", "srv2" })
                {
                    AgentMainThread.CollectSession(Repos, server);
                    Thread.Sleep(20);
                }
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Globals.ProductRegistryPath, false);
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey, false);
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>Answers the modal dialogs while it lives: message boxes are recorded and closed, other forms go to the handler.</summary>
    internal sealed class Modals : IDisposable
    {
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        private readonly HashSet<Form> seen = new HashSet<Form>();
        public readonly List<string> Messages = new List<string>();

        public Modals(Action<Form> dialog)
        {
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Visible && seen.Add(form)).ToList())
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        Messages.Add((string)text.GetValue(form));
                        form.DialogResult = DialogResult.OK;
                    }
                    else
                        form.BeginInvoke((MethodInvoker)(() => dialog(form)));
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    public class SessionCompareFormTests
    {
        private static T Field<T>(Form form, string name)
        {
            return (T)typeof(SessionCompareForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>Shows the dialog over the agent's profile; onDialog acts on it once shown, others are recorded and closed.</summary>
        private static List<string> Show(Action<SessionCompareForm> onDialog, List<Form> others)
        {
            using (Modals modals = new Modals(form =>
            {
                SessionCompareForm dialog = form as SessionCompareForm;
                if (dialog != null)
                    onDialog(dialog);
                else if (!(form is EllaVanLib.ProgressBarF))
                {
                    others.Add(form);
                    form.Close();
                }
            }))
            using (SessionCompareForm dialog = new SessionCompareForm(new List<string> { "Agent" }))
            {
                if (!dialog.IsDisposed)
                    dialog.ShowDialog();
                return modals.Messages;
            }
        }

        [Fact]
        public void TheDialogListsTheProfileItsServersAndTheirSessions()
        {
            using (new Repository(2))
            {
                string[] servers = null, from = null, to = null;
                Show(dialog =>
                {
                    Assert.Equal(new object[] { "Agent" }, Field<ComboBox>(dialog, "cbTaskName").Items.Cast<object>());
                    servers = Field<ComboBox>(dialog, "cbHostName").Items.Cast<string>().ToArray();
                    from = Field<ComboBox>(dialog, "cbFrom").Items.Cast<string>().ToArray();
                    to = new[] { Field<ComboBox>(dialog, "cbFrom").Text, Field<ComboBox>(dialog, "cbTo").Text };
                    dialog.Close();
                }, new List<Form>());
                Assert.Equal(new[] { "srv1", "srv2" }, servers);
                Assert.Equal(2, from.Length);
                Assert.Equal(from, to);
            }
        }

        [Fact]
        public void ApplyRefusesAFromSessionThatIsNotEarlier()
        {
            using (new Repository(2))
            {
                List<string> messages = Show(dialog =>
                {
                    Field<ComboBox>(dialog, "cbFrom").SelectedIndex = 1;
                    Field<ComboBox>(dialog, "cbTo").SelectedIndex = 0;
                    Field<Button>(dialog, "btnCancel").PerformClick();
                }, new List<Form>());
                Assert.Equal(new[] { MessageResources.GetMessageText06() }, messages);
            }
        }

        /// <summary>
        /// Apply on a valid pair: the later session's changes are found from the two snapshots and kept in its folder,
        /// then the import stops at the SQL save, as no database is configured.
        /// </summary>
        [Fact]
        public void ApplyAnalysesTheSessionsAndStopsAtTheSqlSave()
        {
            using (Repository repository = new Repository(2))
            {
                List<string> messages = Show(dialog => Field<Button>(dialog, "btnCancel").PerformClick(), new List<Form>());
                Assert.Single(messages);
                Assert.StartsWith(MessageResources.GetMessageText04(), messages[0]);
                Assert.Contains("SQL Server connection of Agent is not configured", messages[0]);
                string serverDir = Path.Combine(repository.Repos, "Agent", "srv1");
                string later = Directory.GetDirectories(serverDir).Where(d => File.Exists(Path.Combine(d, "session.xml"))).OrderBy(d => d).Last();
                string changes = File.ReadAllText(Path.Combine(later, "changes.xml"));
                Assert.Contains("<ObjectName>SCCR test program</ObjectName>", changes);
                Assert.Contains("<Action>Added</Action>", changes);
                Assert.Contains("changes.xml", File.ReadAllText(Path.Combine(later, "session.xml")));
            }
        }

        [Fact]
        public void WithoutTwoSessionsTheWarningShowsAndTheDialogCloses()
        {
            using (new Repository(1))
            {
                bool shown = false;
                List<string> messages = Show(dialog => { shown = true; dialog.Close(); }, new List<Form>());
                Assert.Equal(new[] { MessageResources.GetMessageText11() }, messages);
                Assert.False(shown);
            }
        }

        [Fact]
        public void ConfigureSqlServerConnectionOpensTheSqlWizard()
        {
            using (new Repository(2))
            {
                List<Form> others = new List<Form>();
                Show(dialog => Field<Button>(dialog, "configureSql").PerformClick(), others);
                Assert.Contains(others, form => form is EllaVan.SqlWizard.CommonWizard.CommonSqlWizard);
            }
        }
    }
}
