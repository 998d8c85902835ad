using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterRealTime.Forms;
using EllaVan.ChangeReporterRealTime.ProviderWizardPages;
using EllaVan.ChangeReporterRealTime.Wizard;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVanLib;
using EllaVanLib.WizardFramework;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using Xunit;
using TestRule = EllaVan.ChangeReporterRealTime.Rule<EllaVan.ChangeReporterRealTime.Tests.ChangeFilter, EllaVan.ChangeReporterRealTime.Tests.ChangeAlertTemplate>;
using TestRules = EllaVan.ChangeReporterRealTime.RuleCollection<EllaVan.ChangeReporterRealTime.Tests.ChangeFilter, EllaVan.ChangeReporterRealTime.Tests.ChangeAlertTemplate>;
using TestNames = EllaVan.ChangeReporterRealTime.RulesNamesProcessor<EllaVan.ChangeReporterRealTime.Tests.ChangeFilter, EllaVan.ChangeReporterRealTime.Tests.ChangeAlertTemplate>;

namespace EllaVan.ChangeReporterRealTime.Tests
{
    public class RealtimeTests
    {
        private static TestRule NewRule(string name, bool enabled)
        {
            TestRule rule = new TestRule { Name = name, Description = name + " rule", Enabled = enabled };
            rule.IncludingFilters.Add(new ChangeFilter { Name = name + " filter" });
            rule.Recipients.Add(new RecipientConfiguration<ChangeAlertTemplate>("admin@corp.example"));
            return rule;
        }

        /// <summary>A dialog handler that, when the dialog does not go as the test expects, records why and cancels it
        /// (the test then fails instead of waiting on the dialog).</summary>
        private static Action<Form> Safely(List<Exception> errors, Action<Form> body)
        {
            return form =>
            {
                try
                {
                    body(form);
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                    form.DialogResult = DialogResult.Cancel;
                }
            };
        }

        private static string[] Files(string folder)
        {
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        }

        /// <summary>A console install with a managed object "lab" watched by the real-time provider, whose rules folder
        /// holds the rule "Lockouts" (and the others named); the Alerts snap-in opened on it.</summary>
        private sealed class Alerts : IDisposable
        {
            public readonly ConsoleInstall Install = new ConsoleInstall();
            public readonly string Folder;
            public readonly ConsoleWindow Window;

            public Alerts(params string[] moreRules)
            {
                Install.AddProvider(typeof(RealTimeTestProvider), 60);
                Install.Configure(configurator => ConsoleInstall.AddManagedObject(configurator, "lab", typeof(RealTimeTestProvider)));
                Folder = Path.Combine(Install.Folder, "Rules", Install.Load().Configuration.ConfigurationRoot.ManagedObjects[0].Name);
                foreach (string name in new[] { "Lockouts" }.Concat(moreRules))
                    new TestRules(Folder, new TestNames()).Add(NewRule(name, true));
                Window = Install.Window = new ConsoleWindow(new AlertsSnapIn());
                Window.Show();
            }

            public TestRule Saved(string name)
            {
                return new TestRules(Folder, new TestNames()).Single(rule => rule.Name == name);
            }

            public void Dispose()
            {
                Install.Dispose();
            }
        }

        [Fact]
        public void RulesAreSavedOneFilePerRuleReadBackRenamedAndRemovedAndTheEnabledOnesListed()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
            try
            {
                TestRules rules = new TestRules(folder, new TestNames());
                rules.Add(NewRule("Lockouts", true));
                rules.Add(NewRule("Deletions: OU/Users", false));
                Assert.Equal(new[] { "Deletions%3A OU%2FUsers@0.xml", "Lockouts@1.xml" }, Files(folder));
                Assert.Equal(new[] { Path.Combine(folder, "Lockouts@1.xml") }, RuleCollectionChecker<ChangeFilter, ChangeAlertTemplate>.GetEnabledRules(folder));

                TestRules loaded = new TestRules(folder, new TestNames());
                Assert.Equal(new[] { "Deletions: OU/Users", "Lockouts" }, loaded.Select(rule => rule.Name).OrderBy(name => name).ToArray());
                TestRule lockouts = loaded.Single(rule => rule.Name == "Lockouts");
                Assert.Same(loaded, lockouts.RuleCollection);
                Assert.Equal("Lockouts filter", lockouts.IncludingFilters.Single().Name);
                Assert.Equal("admin@corp.example", lockouts.Recipients.Single().Email);
                TestRule copy = (TestRule)lockouts.Clone();
                Assert.Equal("Lockouts filter", copy.IncludingFilters.Single().Name);

                lockouts.Enabled = false;
                loaded.Save(lockouts);
                Assert.Equal(new[] { "Deletions%3A OU%2FUsers@0.xml", "Lockouts@0.xml" }, Files(folder));
                Assert.False(RuleCollectionChecker<ChangeFilter, ChangeAlertTemplate>.IsAnyRuleEnabled(folder));
                loaded.Remove(loaded.Single(rule => rule.Name == "Deletions: OU/Users"));
                Assert.Equal(new[] { "Lockouts@0.xml" }, Files(folder));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AlertsListCreatesARuleThroughTheWizardRefusingATakenNameAndEnablesAndDisablesAll()
        {
            using (Alerts alerts = new Alerts())
            {
                alerts.Window.SelectNode("Alerts");
                Assert.IsAssignableFrom<MmcListView>(alerts.Window.CurrentView);
                string headline = null;
                List<Exception> errors = new List<Exception>();
                using (Modals modals = new Modals(Safely(errors, form =>
                {
                    if (form is ChangeFilterEditor)
                    {
                        ((ChangeFilterEditor)form).FilterName.Text = "Deleted users";
                        form.DialogResult = DialogResult.OK;
                        return;
                    }
                    WizardSheet wizard = (WizardSheet)form;
                    Button next = ConsoleInstall.Find<Button>(wizard, "_btnNext");
                    headline = wizard.ActivePage.Headline;
                    ConsoleInstall.Field<TextBox>(wizard.ActivePage, "ruleNameTextBox").Text = "LOCKOUTS";
                    ConsoleInstall.Click(next);
                    ConsoleInstall.Field<TextBox>(wizard.ActivePage, "ruleNameTextBox").Text = "Deletions";
                    ConsoleInstall.Field<TextBox>(wizard.ActivePage, "ruleCommentTextBox").Text = "Deleted accounts";
                    ConsoleInstall.Click(next);
                    EditFiltersUserControl<ChangeFilter, ChangeAlertTemplate> filters = ConsoleInstall.Field<EditFiltersUserControl<ChangeFilter, ChangeAlertTemplate>>(wizard.ActivePage, "editFilters");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(filters, "buttonChooseFilter"));
                    ConsoleInstall.Screenshot("alerts-wizard");
                    ConsoleInstall.Click(next);
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnFinish"));
                })) { Answer = DialogResult.Yes })
                {
                    alerts.Window.RunAction("Create change alert");
                    Assert.Empty(errors);
                    Assert.Equal(new[] { "This change alert already exists.", "No recipients are specified: the rule will send no alerts. Continue?" }, modals.Messages);
                }
                Assert.Equal("Specify the name of the change alert", headline);
                TestRule created = alerts.Saved("Deletions");
                Assert.Equal("Deleted accounts", created.Description);
                Assert.Equal("Deleted users", created.IncludingFilters.Single().Name);
                Assert.Equal(new[] { "Deletions@1.xml", "Lockouts@1.xml" }, Files(alerts.Folder));
                Assert.Equal("Deletions", alerts.Window.SelectedNode.DisplayName);

                alerts.Window.SelectNode("Alerts");
                ConsoleInstall.Screenshot("alerts-list");
                alerts.Window.RunAction("Disable All Rules");
                Assert.Equal(new[] { "Deletions@0.xml", "Lockouts@0.xml" }, Files(alerts.Folder));
                alerts.Window.RunAction("Enable All Rules");
                Assert.Equal(new[] { "Deletions@1.xml", "Lockouts@1.xml" }, Files(alerts.Folder));
            }
        }

        [Fact]
        public void RuleNodeIsDeletedOnlyWhenConfirmedAndRenamedWithItsFile()
        {
            using (Alerts alerts = new Alerts("Deletions"))
            {
                alerts.Window.SelectNode("Alerts/Lockouts");
                List<string> asked = new List<string>();
                DialogResult answer = DialogResult.No;
                alerts.Window.MessageBoxAnswer = parameters =>
                {
                    asked.Add(parameters.Text);
                    return answer;
                };
                alerts.Window.RunAction("Delete");
                Assert.Equal(new[] { "Delete the rule \"Lockouts\"?" }, asked);
                Assert.Equal(new[] { "Deletions@1.xml", "Lockouts@1.xml" }, Files(alerts.Folder));
                answer = DialogResult.Yes;
                alerts.Window.RunAction("Delete");
                Assert.Equal(new[] { "Deletions@1.xml" }, Files(alerts.Folder));
                Assert.Equal(new[] { "Deletions" }, alerts.Window.SnapIn.RootNode.Children.Select(node => node.DisplayName).ToArray());

                alerts.Window.SelectNode("Alerts/Deletions");
                alerts.Window.Rename("Account deletions");
                Assert.Equal(new[] { "Account deletions@1.xml" }, Files(alerts.Folder));
                Assert.Equal("Account deletions", alerts.Window.SelectedNode.DisplayName);
            }
        }

        [Fact]
        public void RuleViewEnablesTheRuleEditsItsDescriptionFiltersAndAnSmsRecipientAndSavesEachChange()
        {
            using (Alerts alerts = new Alerts())
            {
                alerts.Window.SelectNode("Alerts/Lockouts");
                RuleUserControl<ChangeFilter, ChangeAlertTemplate> view = (RuleUserControl<ChangeFilter, ChangeAlertTemplate>)((FormView)alerts.Window.CurrentView).Control;
                ConsoleInstall.Screenshot("alerts-rule");
                alerts.Window.RunAction("Disable Rule");
                Assert.Equal(new[] { "Lockouts@0.xml" }, Files(alerts.Folder));
                Assert.False(ConsoleInstall.Field<CheckBox>(view, "enabledCB").Checked);
                alerts.Window.RunAction("Enable Rule");
                Assert.Equal(new[] { "Lockouts@1.xml" }, Files(alerts.Folder));

                EditFiltersUserControl<ChangeFilter, ChangeAlertTemplate> filters = ConsoleInstall.Field<EditFiltersUserControl<ChangeFilter, ChangeAlertTemplate>>(view, "editfiltersUserControl");
                List<Exception> errors = new List<Exception>();
                using (new Modals(Safely(errors, form =>
                {
                    DescriptionEditor description = form as DescriptionEditor;
                    if (description != null)
                        description.description.Text = "Locked-out accounts";
                    ChangeFilterEditor filter = form as ChangeFilterEditor;
                    if (filter != null)
                        filter.FilterName.Text = "Admins locked out";
                    SMSGateEditor sms = form as SMSGateEditor;
                    if (sms != null)
                    {
                        ConsoleInstall.Field<EmailEditBox>(sms, "phoneTextBox").Text = "(555) 123-4567";
                        ConsoleInstall.Field<ComboBox>(sms, "cbProviders").Text = "Verizon";
                    }
                    form.DialogResult = DialogResult.OK;
                })))
                {
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(view, "buttonExpandDescription"));
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(filters, "buttonChooseFilter"));
                    ConsoleInstall.Field<ContextMenu>(filters, "eoTransportMenu").MenuItems[1].PerformClick();
                }
                Assert.Empty(errors);
                TestRule saved = alerts.Saved("Lockouts");
                Assert.Equal("Locked-out accounts", saved.Description);
                Assert.Equal(new[] { "Lockouts filter", "Admins locked out" }, saved.IncludingFilters.Select(filter => filter.Name).ToArray());
                Assert.Equal(new[] { "admin@corp.example:Html", "5551234567@vtext.com:SMS" }, saved.Recipients.Select(r => r.Email + ":" + r.AlertTemplate.DeliveryType).ToArray());
                Assert.Contains("5551234567 (Verizon)", ConsoleInstall.Field<ListView>(filters, "recipientList").Items.Cast<ListViewItem>().Select(item => item.Text));
            }
        }

        [Fact]
        public void RemovingARecipientKeepsTheAlertTemplatesOfTheOthers()
        {
            using (Alerts alerts = new Alerts())
            {
                ProviderReference reference = alerts.Install.Load().Configuration.ConfigurationRoot.ManagedObjects[0].ProviderReferences[0];
                TestRule rule = NewRule("Lockouts", true);
                RecipientConfiguration<ChangeAlertTemplate> ops = new RecipientConfiguration<ChangeAlertTemplate>("ops@corp.example");
                ops.AlertTemplate.Subject = "Account locked out";
                rule.Recipients.Add(ops);
                using (Form form = new Form())
                {
                    EditFiltersUserControl<ChangeFilter, ChangeAlertTemplate> filters = new EditFiltersUserControl<ChangeFilter, ChangeAlertTemplate>();
                    form.Controls.Add(filters);
                    filters.InitializeEditFiltersUserControl(rule, reference);
                    form.Show();
                    ConsoleInstall.Field<ListView>(filters, "recipientList").Items[0].Selected = true;
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(filters, "buttonRemoveEmail"));
                }
                Assert.Equal(new[] { "ops@corp.example:Account locked out" }, rule.Recipients.Select(r => r.Email + ":" + r.AlertTemplate.Subject).ToArray());
            }
        }

        [Fact]
        public void SmsGateEditorMakesTheAddressRefusesAKnownOneAndItsVerifyStopsAtTheSmtpServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            SMTPSettings smtp = new SMTPSettings { ServerName = "localhost", Port = closedPort, FromAddress = "emc@corp.example" };
            using (SMSGateEditor editor = new SMSGateEditor(new Dictionary<string, string> { { "5551234567 (Verizon)", "5551234567@vtext.com" } }, smtp))
            using (Modals modals = new Modals())
            {
                editor.Show();
                EmailEditBox phone = ConsoleInstall.Field<EmailEditBox>(editor, "phoneTextBox");
                ConsoleInstall.Click(ConsoleInstall.Field<Button>(editor, "bVerify"));
                phone.Text = "(555) 123-4567";
                ConsoleInstall.Field<ComboBox>(editor, "cbProviders").Text = "Verizon";
                Assert.Equal("5551234567@vtext.com", editor.MailAddress);
                editor.DialogResult = DialogResult.OK;
                editor.Close();
                Assert.True(editor.Visible);
                ConsoleInstall.Click(ConsoleInstall.Field<Button>(editor, "bVerify"));
                Assert.Equal(3, modals.Messages.Count);
                Assert.Equal("Enter the phone number to verify.", modals.Messages[0]);
                Assert.Equal("This SMS already exists.", modals.Messages[1]);
                Assert.StartsWith("The test message could not be sent: ", modals.Messages[2]);
            }
        }

        [Fact]
        public void ProviderSetupRulesPageOffersTheDefaultRulesAndWritesTheCheckedOnesEnabled()
        {
            using (Alerts alerts = new Alerts())
            {
                ProviderReference reference = alerts.Install.Load().Configuration.ConfigurationRoot.ManagedObjects[0].ProviderReferences[0];
                Directory.Delete(alerts.Folder, true);
                RealTimeTestProvider provider = (RealTimeTestProvider)reference.ProviderInterfaces;
                using (WizardSheet wizard = new WizardSheet())
                {
                    RulesWizardPage<ChangeFilter, ChangeAlertTemplate> page = new RulesWizardPage<ChangeFilter, ChangeAlertTemplate>(wizard, reference, new TestNames());
                    wizard.AddPage(page);
                    wizard.Show();
                    ConsoleInstall.Pump();
                    ListView list = ConsoleInstall.Field<ListView>(page, "listViewRules");
                    Assert.Equal(new[] { "Group membership changes", "Account lockouts" }, list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());
                    ConsoleInstall.Screenshot("alerts-provider-page");
                    list.Items[1].Checked = false;
                    wizard.OnNext();
                    Assert.Equal(new[] { "Group membership changes", "Account lockouts" }, (List<string>)provider.CurrentRulesNames);
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnFinish"));
                }
                Assert.Equal(new[] { "Account lockouts@0.xml", "Group membership changes@1.xml" }, Files(alerts.Folder));
            }
        }
    }
}
