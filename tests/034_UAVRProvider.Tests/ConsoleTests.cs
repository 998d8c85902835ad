using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.UAVRProvider.Forms;
using EllaVan.UAVRProvider.Forms.Controls;
using EllaVan.UAVRProvider.Forms.Wizard;
using EllaVanLib.WizardFramework;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using Xunit;

namespace EllaVan.UAVRProvider.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void ConsoleListsTheProviderAndTheWizardCreatesAComputerCollectionWithItsPages()
        {
            using (UavrInstall install = new UavrInstall(false))
            {
                install.Console.Configure(configurator =>
                {
                    configurator.Configuration.Settings.ScheduleSettings.AccountName = @"CORP\svc-reports";
                    configurator.Configuration.Settings.SMTPSettings.ServerName = "mail.corp.example";
                });
                string[] types = null;
                ConsoleWindow window = install.Console.Open(dialog =>
                {
                    var wizard = dialog as WizardSheet;
                    if (wizard != null)
                        {
                            wizard.Show();
                            ConsoleInstall.Pump();
                            ListView list = ConsoleInstall.Find<ListView>(wizard, "_typesList");
                            types = list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
                            list.Items.Cast<ListViewItem>().Single(item => item.Text == "Computer Collection").Selected = true;
                            ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnNext"));
                            ConsoleInstall.Descendants(wizard.ActivePage).OfType<TextBox>().First().Text = "office";
                            ConsoleInstall.Screenshot("uavr-wizard");
                            ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnNext"));
                            wizard.Dispose();
                        }
                    return DialogResult.OK;
                });
                // The licensing pane lists the provider, unlicensed.
                Control licensing = install.Console.Pane<Control>(ConsoleInstall.Root + "/Settings/Licensing");
                ConsoleInstall.Screenshot("uavr-licensing");
                ListViewItem row = Assert.Single(ConsoleInstall.Field<ListView>(licensing, "licenseGrid").Items.Cast<ListViewItem>());
                Assert.Equal(new[] { "Unregistered", "User Activity Video Reporter" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(2).Select(item => item.Text).ToArray());

                window.SelectNode(ConsoleInstall.Root);
                string[] messages;
                using (Modals modals = new Modals())
                {
                    window.RunAction("New Managed Object...");
                    messages = modals.Messages.ToArray();
                }
                Assert.Contains("Computer Collection", types);
                // The account is checked by a logon to Windows, which is not here: the wizard stops there on Linux.
                Assert.StartsWith("The account cannot be used to collect data", messages[0]);
                ManagedObject added = install.Console.Saved().ConfigurationRoot.ManagedObjects.Single();
                Assert.Equal("office", added.DisplayName);
                ProviderReference saved = added.ProviderReferences.Single();
                Assert.Equal(UavrInstall.Provider, saved.ProviderName);
                ScopeNode node = window.SelectNode(ConsoleInstall.Root + "/Managed Objects/office/" + UavrInstall.Provider);
                Assert.Equal(UavrInstall.Provider, node.DisplayName);

                // The provider's own pages of the wizard: users (not in the free edition) and notification.
                ProviderReference reference = install.Console.Load().Configuration.ConfigurationRoot.ManagedObjects.Single().ProviderReferences.Single();
                var provider = (ChangeReporterProvider)reference.ProviderInterfaces;
                ProviderInteropController.ProviderInteropController.SetLicense(provider, reference, 30, new ProductLicenseType(false, false, false, true, false));
                using (var sheet = new WizardSheet())
                    Assert.Equal(new[] { typeof(ProviderWizardPageNotify) }, provider.WizardPages(sheet, reference).Select(page => page.GetType()).ToArray());
                ProviderInteropController.ProviderInteropController.SetLicense(provider, reference, 30, new ProductLicenseType(false, false, false, false, false));
                using (var sheet = new WizardSheet())
                using (Modals modals = new Modals())
                {
                    List<WizardPage> pages = provider.WizardPages(sheet, reference);
                    Assert.Equal(new[] { typeof(ProviderWizardPageUsers), typeof(ProviderWizardPageNotify) }, pages.Select(page => page.GetType()).ToArray());
                    pages.ForEach(sheet.AddPage);
                    sheet.Show();
                    ConsoleInstall.Pump();
                    UserFilterControl users = ConsoleInstall.Field<UserFilterControl>(sheet.ActivePage, "UserFilter");
                    users.FilterConfiguration = new Configuration.UserFilterConfiguration { useIncludeFilter = true };
                    sheet.OnNext();
                    Assert.Equal(new[] { "Select at least one user or group for each filter that is turned on." }, modals.Messages.ToArray());
                    users.FilterConfiguration = new Configuration.UserFilterConfiguration();
                    sheet.OnNext();
                    NotificationControl notification = ConsoleInstall.Field<NotificationControl>(sheet.ActivePage, "notificationControl");
                    ConsoleInstall.Screenshot("uavr-wizard-notification");
                    ConsoleInstall.Find<CheckBox>(notification, "enabledCheck").Checked = true;
                    ConsoleInstall.Find<TextBox>(notification, "address").Text = "auditor@corp.example";
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(notification, "add"));
                    sheet.ActivePage.OnNext();
                }
                var configurator = new UAVRConfigurator();
                configurator.Load(reference.ProviderConfiguration);
                Assert.Equal(new[] { "auditor@corp.example" }, configurator.Configuration.mailCfg.GetRecipients().ToArray());
            }
        }

        [Fact]
        public void ScopeTabOfTheObjectComesThroughTheProvider()
        {
            using (UavrInstall install = new UavrInstall())
            using (Modals modals = new Modals())
            {
                install.Console.Open();
                Control pane = install.Console.Pane<Control>(UavrInstall.Lab);
                TabControl tabs = ConsoleInstall.Field<TabControl>(pane, "tvProviders");
                ConsoleInstall.Screenshot("uavr-scope");
                // The object's pane shows the Computer Collection type's Scope tab, which the provider hands on.
                Assert.Equal(new[] { "Managed Object", "Scope" }, tabs.TabPages.Cast<TabPage>().Select(tab => tab.Text).ToArray());
                Assert.IsType<EllaVan.ComputerCollectionCRProviderType.ComputerCollectionUserControl>(tabs.TabPages[1].Controls[0]);
            }
        }
    }
}
