using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using sessioninterfaces;
using Xunit;

namespace EllaVan.ChangeReporterSnapIn.Tests
{
    public class ManagedObjectTests
    {
        private const string Lab = ConsoleInstall.Root + "/Managed Objects/lab";

        /// <summary>The console with the test providers installed and a managed object "lab" that the first watches; it
        /// has collected twice.</summary>
        private static ConsoleInstall Install()
        {
            ConsoleInstall install = new ConsoleInstall();
            install.AddProvider(typeof(TestProvider), 51);
            install.AddProvider(typeof(SecondTestProvider), 52);
            TestProvider.Properties[SupportedPropertiesType.HasGatherSessions] = true;
            TestProvider.Properties[SupportedPropertiesType.HasAdhocReportsType] = true;
            TestProvider.Properties[SupportedPropertiesType.HasScheduleTask] = false;
            TestProvider.Sessions.Add(new TestSession("first", new DateTime(2024, 3, 1, 9, 0, 0, DateTimeKind.Utc), SessionStatus.NewBase));
            TestProvider.Sessions.Add(new TestSession("second", new DateTime(2024, 3, 2, 9, 0, 0, DateTimeKind.Utc), SessionStatus.ReadyForReport));
            install.Configure(configurator => ConsoleInstall.AddManagedObject(configurator, "lab", typeof(TestProvider)));
            return install;
        }

        private static string[] Row(ListViewItem item)
        {
            return item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray();
        }

        [Fact]
        public void ManagedObjectPaneShowsItsProvidersWithTheirStateAndChangesThem()
        {
            using (ConsoleInstall install = Install())
            {
                ConsoleWindow window = install.Open(dialog =>
                {
                    foreach (CheckedListBox choice in dialog.Controls.OfType<CheckedListBox>())
                    {
                        choice.SetItemChecked(0, false);
                        choice.SetItemChecked(1, true);
                    }
                    return DialogResult.OK;
                });
                Control pane = install.Pane<Control>(Lab);
                ConsoleInstall.Screenshot("managed-object");

                Assert.Equal("lab", ConsoleInstall.Field<Label>(pane, "managedObjectNameLabel").Text);
                Assert.Equal("1 of 2 data providers are enabled for this managed object", ConsoleInstall.Field<Label>(pane, "providerCountLabel").Text);
                ListView providers = ConsoleInstall.Field<ListView>(pane, "lstProviders");
                Assert.Equal(new[] { "Test Change Reporter", "Ready", "Last data collection: " + new DateTime(2024, 3, 2, 9, 0, 0, DateTimeKind.Utc).ToLocalTime() },
                    Row(providers.Items.Cast<ListViewItem>().Single()));

                ConsoleInstall.Click(ConsoleInstall.Field<Button>(pane, "btnWatcherProperties"));
                ManagedObject saved = install.Saved().ConfigurationRoot.ManagedObjects.Single();
                Assert.Equal(new[] { "SecondTestProvider" }, saved.ProviderReferences.Select(reference => reference.ProviderName).ToArray());
                Assert.Contains("TestProvider Release lab", TestProvider.Calls);
                Assert.Equal("Second Change Reporter", providers.Items.Cast<ListViewItem>().Single().Text);
            }
        }

        [Fact]
        public void AccountPageNamesTheDefaultAccountAndRefusesAnAccountNameTooLongForWindows()
        {
            using (ConsoleInstall install = Install())
            {
                install.Configure(configurator => configurator.Configuration.Settings.ScheduleSettings.AccountName = @"CORP\svc-reports");
                ConsoleWindow window = install.Open();
                window.SelectNode(Lab);
                PropertySheetDialog sheet = window.OpenProperties();
                Control page = sheet.Pages[0].Control;
                Assert.Equal("lab", ConsoleInstall.Field<TextBox>(page, "ObjectName").Text);
                Assert.True(ConsoleInstall.Field<RadioButton>(page, "UseDefaultAccountRadio").Checked);
                Assert.Equal(@"Use CORP\svc-reports account", ConsoleInstall.Field<RadioButton>(page, "UseDefaultAccountRadio").Text);

                using (Modals modals = new Modals())
                {
                    ConsoleInstall.Field<RadioButton>(page, "UseAnotherAccountRadio").Checked = true;
                    ConsoleInstall.Field<TextBox>(page, "UserNameBox").Text = new string('u', 256);
                    Assert.False(sheet.Apply());
                    Assert.StartsWith("Specify a username length of not more than 255 characters", Assert.Single(modals.Messages));
                }
                Assert.True(install.Saved().ConfigurationRoot.ManagedObjects.Single().UseDefaultAccount);
                sheet.Dispose();
            }
        }

        [Fact]
        public void ProviderNodeHoldsTheGatheringSessionsWhichOpenInTheProviderControlAndAreDeleted()
        {
            using (ConsoleInstall install = Install())
            {
                List<string> messages = new List<string>();
                ConsoleWindow window = install.Open();
                window.MessageBoxAnswer = parameters =>
                {
                    messages.Add(parameters.Text);
                    return DialogResult.Yes;
                };
                ScopeNode provider = window.SelectNode(Lab + "/Test Change Reporter");
                Assert.Equal(new[] { "SQL Reports", "Ad Hoc Reports", "Gathering Sessions" }, provider.Children.Select(node => node.DisplayName).ToArray());

                window.SelectNode(Lab + "/Test Change Reporter/Gathering Sessions");
                ConsoleInstall.Screenshot("sessions");
                MmcListView list = (MmcListView)window.CurrentView;
                string first = "Session of " + new DateTime(2024, 3, 1, 9, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("MMMM dd, yyyy HH:mm:ss");
                Assert.Equal(new[] { "Session", "Managed Object", "Status", "Provider" }, list.Columns.Select(column => column.Title).ToArray());
                Assert.Equal(new[] { first, "lab", "New", "Test Change Reporter" }, new[] { list.ResultNodes[0].DisplayName }.Concat(list.ResultNodes[0].SubItemDisplayNames).ToArray());
                Assert.Equal("Ready for report", list.ResultNodes[1].SubItemDisplayNames[1]);

                string second = list.ResultNodes[1].DisplayName;
                Control pane = install.Pane<Control>(Lab + "/Test Change Reporter/Gathering Sessions/" + second);
                TestPane session = ConsoleInstall.Descendants(pane).OfType<TestPane>().Single();
                Assert.Equal("second", session.Session.Name);
                Assert.Equal("first", session.PreviousSession.Name);

                window.RunAction("Delete");
                Assert.Equal("Do you want to delete session second?", messages.Single());
                Assert.Contains("TestProvider DeleteSession second", TestProvider.Calls);
            }
        }

        [Fact]
        public void ProviderPanesHostTheProvidersAuditMonitoringAndAdvancedControls()
        {
            using (ConsoleInstall install = Install())
            {
                ConsoleWindow window = install.Open();
                Assert.Equal(new[] { "Test Change Reporter", "Audit", "Monitoring", "Advanced" }, window.SelectNode(Lab).Children.Select(node => node.DisplayName).ToArray());
                foreach (string name in new[] { "Audit", "Monitoring", "Advanced" })
                {
                    Control pane = install.Pane<Control>(Lab + "/" + name);
                    TestPane control = ConsoleInstall.Descendants(pane).OfType<TestPane>().Single();
                    Assert.Equal(name.ToLower().Substring(0, 5), control.Text.Substring(0, 5));
                    // The audit and advanced controls are handed the managed object's provider; the monitoring one finds its own.
                    Assert.Equal(name == "Monitoring" ? null : "lab", control.ProviderReference == null ? null : control.ProviderReference.ManagedObjectName);
                }
            }
        }
    }
}
