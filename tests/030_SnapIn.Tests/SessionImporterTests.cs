using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using Xunit;

namespace EllaVan.SnapInLib.Tests
{
    public class SessionImporterTests
    {
        private static SessionImporterUserControl OpenImporter(ConsoleWindow window)
        {
            window.Show();
            window.SelectNode("EllaVan/Event Log Forwarding");
            return (SessionImporterUserControl)((FormView)window.CurrentView).Control;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Raises a control's event as a user's click or double-click does.
        /// </summary>
        private static void Raise(Control control, string onEvent)
        {
            typeof(Control).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Selects one item, as a click on it does.
        /// </summary>
        private static void Select(ListView list, string text)
        {
            list.SelectedItems.Clear();
            list.Items.Cast<ListViewItem>().Single(item => item.Text == text).Selected = true;
        }

        private static string[] Icons(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(item => item.Text + ":" + item.ImageKey).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void ConsoleShowsTheTreeOpensTheImporterFormViewAndRunsItsAction()
        {
            List<Tuple<object, NotifyEventArgs>> heard = new List<Tuple<object, NotifyEventArgs>>();
            BaseScopeNode.NotifyEventHandler listener = (sender, e) => heard.Add(Tuple.Create(sender, e));
            ImporterSnapIn snapIn = new ImporterSnapIn();
            using (ConsoleWindow window = new ConsoleWindow(snapIn))
            {
                Assert.Equal(snapIn.SmallImages.Count - 1, snapIn.Root.ImageIndex);
                SessionImporterUserControl control = OpenImporter(window);
                ImporterFormView view = Assert.IsType<ImporterFormView>(window.CurrentView);
                Assert.Same(view, control.FormView);
                Assert.Same(view, control.LicenseClickSender);
                Assert.True(control.Visible);

                BaseScopeNode.Notify += listener;
                try
                {
                    window.RunAction("Save Import Settings");
                }
                finally
                {
                    BaseScopeNode.Notify -= listener;
                }
                Tuple<object, NotifyEventArgs> notification = Assert.Single(heard);
                Assert.Same(view, notification.Item1);
                Assert.Equal(ActionType.UpdateView, notification.Item2.Action);
                Assert.Equal(1, notification.Item2.Tag);
            }
        }

        [Fact]
        public void ButtonsAndDoubleClicksMoveSessionsAndMarkTheChangedOnes()
        {
            using (ConsoleWindow window = new ConsoleWindow(new ImporterSnapIn()))
            {
                SessionImporterUserControl control = OpenImporter(window);
                ListView available = Find<ListView>(control, "listAvailableSessions");
                ListView imported = Find<ListView>(control, "listImportedSessions");
                Button apply = Find<Button>(control, "btnRemoveAll");
                Assert.Equal(new[] { "CORP:egreen1", "SALES:egreen1" }, Icons(available));
                Assert.Equal(new[] { "HQ:egreen1" }, Icons(imported));
                Assert.False(apply.Enabled);

                Select(available, "SALES");
                Raise(Find<Button>(control, "btnAdd"), "OnClick");
                Select(imported, "HQ");
                Raise(Find<Button>(control, "btnRemove"), "OnClick");
                Assert.Equal(new[] { "CORP:egreen1", "HQ:egreen" }, Icons(available));
                Assert.Equal(new[] { "SALES:ered" }, Icons(imported));
                Assert.True(apply.Enabled);

                Select(imported, "SALES");
                Raise(imported, "OnDoubleClick");
                Select(available, "HQ");
                Raise(available, "OnDoubleClick");
                Assert.Equal(new[] { "CORP:egreen1", "SALES:egreen1" }, Icons(available));
                Assert.Equal(new[] { "HQ:egreen1" }, Icons(imported));
                Assert.False(apply.Enabled);
            }
        }

        [Fact]
        public void ApplyResetAndTheEnableCheckBoxRaiseTheirEvents()
        {
            using (ConsoleWindow window = new ConsoleWindow(new ImporterSnapIn()))
            {
                SessionImporterUserControl control = OpenImporter(window);
                List<string> events = new List<string>();
                control.ApplyButtonClicked += (sender, e) => events.Add("apply");
                control.ResetButtonClicked += (sender, e) => events.Add("reset");
                control.SessionImportEnabledCheckedChanged += (sender, e) => events.Add("enabled " + control.SessionImportEnabled);
                Button apply = Find<Button>(control, "btnRemoveAll");
                Panel lists = Find<Panel>(control, "panel1");

                Select(Find<ListView>(control, "listAvailableSessions"), "CORP");
                Raise(Find<Button>(control, "btnAdd"), "OnClick");
                Raise(apply, "OnClick");
                Raise(Find<Button>(control, "btnAddAll"), "OnClick");
                Assert.False(apply.Enabled);

                Raise(Find<CheckBox>(control, "chkEnable"), "OnClick");
                Assert.Equal(new[] { "apply", "reset", "enabled False" }, events);
                Assert.False(lists.Enabled);

                control.SessionImportEnabled = true;
                Assert.True(lists.Enabled);
            }
        }
    }
}
