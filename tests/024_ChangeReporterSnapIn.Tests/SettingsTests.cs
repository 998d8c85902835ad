using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;
using Microsoft.Win32;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using Xunit;

namespace EllaVan.ChangeReporterSnapIn.Tests
{
    public class SettingsTests
    {
        private const string Settings = ConsoleInstall.Root + "/Settings";

        private static ConsoleInstall InstallWithProvider()
        {
            ConsoleInstall install = new ConsoleInstall();
            install.AddProvider(typeof(TestProvider), 51);
            TestProvider.Properties[SupportedPropertiesType.HasSQLReportsType] = true;
            TestProvider.Properties[SupportedPropertiesType.HasAuditArchiveSettings] = true;
            TestProvider.Properties[SupportedPropertiesType.HasConsoleAudit] = true;
            install.Configure(configurator => ConsoleInstall.AddManagedObject(configurator, "lab", typeof(TestProvider)));
            return install;
        }

        [Fact]
        public void SettingsNodeHoldsTheSettingsOfTheInstalledProvidersAndItsLinksSelectThem()
        {
            using (ConsoleInstall install = InstallWithProvider())
            {
                ConsoleWindow window = install.Open();
                ScopeNode settings = window.SelectNode(Settings);
                ConsoleInstall.Screenshot("settings");

                Assert.Equal(new[] { "SQL Reporting", "SMTP Settings", "Audit Archive", "Report Schedule", "Licensing", "Console Audit" },
                    settings.Children.Select(child => child.DisplayName).ToArray());
                Control pane = ((FormView)window.CurrentView).Control;
                ConsoleInstall.ClickLink(ConsoleInstall.Field<LinkLabel>(pane, "smtpLinkLabel"));
                ConsoleInstall.Pump();
                Assert.Equal("SMTP Settings", window.SelectedNode.DisplayName);

                // The SQL reporting settings are those the SQL wizard keeps for the console.
                SQLReportingSettingsRegistryManager registry = new SQLReportingSettingsRegistryManager(ConfigurationSettings.EllaVanManagamentConsoleName, "Database Settings");
                SQLReportingSettings previous = registry.Load();
                string[] namesBefore;
                using (RegistryKey key = DatabaseSettingsKey())
                    namesBefore = key?.GetValueNames();
                try
                {
                    registry.Save(new SQLReportingSettings { SQLServer = @"sql01\REPORTS", SRSReportServer = "http://sql01/ReportServer_REPORTS", SRSReportManager = "http://sql01/Reports_REPORTS" });
                    window.Close();
                    window = install.Open();
                    window.SelectNode(Settings);
                    pane = ((FormView)window.CurrentView).Control;
                    ConsoleInstall.ClickLink(ConsoleInstall.Field<LinkLabel>(pane, "sqlReportsLinkLabel"));
                    ConsoleInstall.Pump();
                    Assert.Equal("SQL Reporting", window.SelectedNode.DisplayName);
                    Label settingsLabel = ConsoleInstall.Field<Label>(((FormView)window.CurrentView).Control, "settingsLabel");
                    Assert.StartsWith(@"SQL Server: sql01\REPORTS", settingsLabel.Text);
                }
                finally
                {
                    // Save skips what had no value: remove what the test wrote where there was nothing before.
                    registry.Save(previous);
                    using (RegistryKey key = DatabaseSettingsKey())
                    {
                        if (namesBefore == null)
                            Registry.LocalMachine.DeleteSubKeyTree(key.Name.Substring(key.Name.IndexOf('\\') + 1));
                        else
                            foreach (string name in key.GetValueNames().Except(namesBefore))
                                key.DeleteValue(name);
                    }
                }
            }
        }

        private static RegistryKey DatabaseSettingsKey()
        {
            return DB_Utils.GetWorkedRegistryKey(DB_Utils.GetShortProductName(ConfigurationSettings.EllaVanManagamentConsoleName), "Database Settings", true);
        }

        [Fact]
        public void AuditArchiveSettingsAreAppliedAndAMissingDataFolderIsRefused()
        {
            using (ConsoleInstall install = InstallWithProvider())
            {
                install.Open();
                Control pane = install.Pane<Control>(Settings + "/Audit Archive");
                string dataFolder = ConsoleInstall.Field<TextBox>(pane, "dbPathTextBox").Text;
                TextBox days = ConsoleInstall.Field<TextBox>(pane, "daysStorageTextBox");
                Button apply = ConsoleInstall.Field<Button>(pane, "applyButton");

                days.Text = "30";
                Assert.True(apply.Enabled);
                ConsoleInstall.Click(apply);
                Assert.Equal(30, install.Saved().Settings.RepositorySettings.SessionRetension);
                Assert.Contains("TestProvider AuditArchiveSettingsChanged", TestProvider.Calls);

                days.Text = "5000";
                Assert.Equal("7", days.Text);
                using (Modals modals = new Modals())
                {
                    ConsoleInstall.Field<TextBox>(pane, "dbPathTextBox").Text = Path.Combine(install.Folder, "missing");
                    ConsoleInstall.Click(apply);
                    Assert.Equal(new[] { "The folder " + Path.Combine(install.Folder, "missing") + " does not exist. Specify an existing folder." }, modals.Messages.ToArray());
                }
                Assert.Equal(dataFolder, install.Saved().Settings.RepositorySettings.StoreDataPath);
            }
        }

        [Fact]
        public void AuditArchiveKeepsTheDataFolderWhoseDataCouldNotBeMoved()
        {
            using (ConsoleInstall install = InstallWithProvider())
            {
                install.Open();
                Control pane = install.Pane<Control>(Settings + "/Audit Archive");
                TextBox path = ConsoleInstall.Field<TextBox>(pane, "dbPathTextBox");
                string dataFolder = path.Text;
                string inside = Path.Combine(dataFolder, "Moved");
                Directory.CreateDirectory(inside);
                using (Modals modals = new Modals { Answer = DialogResult.Yes })
                {
                    path.Text = inside;
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(pane, "applyButton"));
                    Assert.Equal(2, modals.Messages.Count);
                }
                Assert.Equal(dataFolder, install.Saved().Settings.RepositorySettings.StoreDataPath);
                Assert.True(Directory.Exists(dataFolder));
            }
        }

        [Fact]
        public void ScheduleShowsThatTheReportDeliveryTaskCannotBeReached()
        {
            using (ConsoleInstall install = InstallWithProvider())
            {
                install.Open();
                Control pane = install.Pane<Control>(Settings + "/Report Schedule");

                Assert.True(ConsoleInstall.Field<Panel>(pane, "pnlError").Visible);
                Assert.Equal("Error details: The Task Scheduler is a service of Windows.", ConsoleInstall.Field<Label>(pane, "lbError").Text);
            }
        }

        [Fact]
        public void LicensingListsTheProvidersUnlicensedAndRefusesACodeItCannotCheck()
        {
            using (ConsoleInstall install = InstallWithProvider())
            {
                install.Open();
                Control pane = install.Pane<Control>(Settings + "/Licensing");
                ConsoleInstall.Screenshot("licensing");
                ListViewItem row = Assert.Single(ConsoleInstall.Field<ListView>(pane, "licenseGrid").Items.Cast<ListViewItem>());
                Assert.Equal(new[] { "Unregistered", "Test Change Reporter" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(2).Select(item => item.Text).ToArray());
                Assert.Equal("Error", row.ImageKey);

                using (Modals modals = new Modals(dialog =>
                {
                    ConsoleInstall.Field<TextBox>(dialog, "textBox2").Text = "Corp";
                    ConsoleInstall.Field<TextBox>(dialog, "textBox1").Text = "TCR-1234-5678";
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(dialog, "OK_Button"));
                }))
                {
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(pane, "registerButton"));
                    Assert.Contains("TCR-1234-5678", Assert.Single(modals.Messages));
                }
                Assert.Equal("Unregistered", Assert.Single(ConsoleInstall.Field<ListView>(pane, "licenseGrid").Items.Cast<ListViewItem>()).Text);
            }
        }

        [Fact]
        public void ConsoleAuditListsTheAuditingProvidersAndVerifiesTheConsole()
        {
            using (ConsoleInstall install = InstallWithProvider())
            {
                install.Open();
                Control pane = install.Pane<Control>(Settings + "/Console Audit");
                ListView providers = ConsoleInstall.Field<ListView>(pane, "providers");
                Assert.Equal(new[] { "lab", "Test Change Reporter", "Yes" }, providers.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(item => item.Text).ToArray());

                using (Modals modals = new Modals())
                {
                    Control notice = pane.Controls.Find("VerifyMessageUserControl", true).Single();
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(notice, "m_verifyButton"));
                    Assert.Equal(new[] { "The console configuration has been verified. Further changes will be reported again." }, modals.Messages.ToArray());
                }
                Assert.Contains("TestProvider ProviderConsoleAuditConfigured", TestProvider.Calls);
            }
        }

        [Fact]
        public void SmtpSettingsAreEditedSavedAndSentToTheProviders()
        {
            using (ConsoleInstall install = InstallWithProvider())
            {
                install.Open();
                Control pane = install.Pane<Control>(Settings + "/SMTP Settings");
                using (Modals modals = new Modals(dialog =>
                {
                    // Without a from address the settings are refused; with it they are taken.
                    TextBox[] fields = dialog.Controls.OfType<TextBox>().ToArray();
                    Button ok = dialog.Controls.OfType<Button>().First(button => button.Text == "OK");
                    fields[0].Text = "mail.corp.example";
                    fields[1].Text = string.Empty;
                    ConsoleInstall.Click(ok);
                    fields[1].Text = "reports@corp.example";
                    ConsoleInstall.Click(ok);
                }))
                {
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(pane, "_editSMTPSettingsBtn"));
                    Assert.Equal(new[] { "Specify the SMTP server and the address the reports are sent from." }, modals.Messages.ToArray());
                }

                SMTPSettings saved = install.Saved().Settings.SMTPSettings;
                Assert.Equal("mail.corp.example", saved.ServerName);
                Assert.Equal("reports@corp.example", saved.FromAddress);
                Assert.Equal("mail.corp.example", ConsoleInstall.Field<Label>(pane, "lblServerName").Text);
                Assert.Contains("TestProvider SMTPSettingsChangedType", TestProvider.Calls);
            }
        }
    }
}
