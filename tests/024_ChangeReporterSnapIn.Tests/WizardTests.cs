using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVanLib.WizardFramework;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using Xunit;

namespace EllaVan.ChangeReporterSnapIn.Tests
{
    public class WizardTests
    {
        [Fact]
        public void NewManagedObjectWizardTakesATypeOfTheProvidersRefusesEmptyOrTakenNamesAndAddsTheObject()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                install.AddProvider(typeof(TestProvider), 51);
                install.AddProvider(typeof(SecondTestProvider), 52);
                install.Configure(configurator =>
                {
                    ConsoleInstall.AddManagedObject(configurator, "lab", typeof(TestProvider));
                    configurator.Configuration.Settings.ScheduleSettings.AccountName = @"CORP\svc-reports";
                    configurator.Configuration.Settings.SMTPSettings.ServerName = "mail.corp.example";
                });
                string[] messages = null;
                ConsoleWindow window = install.Open(dialog =>
                {
                    WizardSheet wizard = dialog as WizardSheet;
                    if (wizard != null)
                        messages = Drive(wizard);
                    return DialogResult.OK;
                });

                window.SelectNode(ConsoleInstall.Root);
                window.RunAction("New Managed Object...");

                Assert.Equal("A managed object with this name already exists.", messages[0]);
                // The account the providers collect with is checked by a logon to Windows, which is not here.
                Assert.StartsWith("The account cannot be used to collect data: advapi32.dll", messages[1]);
                // Finish: the object of the chosen type, with the providers of the type, is in the tree and saved, and
                // the providers have set it up.
                ManagedObject added = install.Saved().ConfigurationRoot.ManagedObjects.Single(managedObject => managedObject.DisplayName == "lab2");
                Assert.Equal(TestProvider.TypeGuid, added.ManagedObjectTypeGUID);
                Assert.Equal(new[] { "TestProvider", "SecondTestProvider" }, added.ProviderReferences.Select(reference => reference.ProviderName).ToArray());
                Assert.Equal(new[] { "lab", "lab2" }, window.SelectNode(ConsoleInstall.Root + "/Managed Objects").Children.Select(node => node.DisplayName).ToArray());
                Assert.Contains("TestProvider UpdateScheduleTask lab2", TestProvider.Calls);
                Assert.Contains("SecondTestProvider SetAccount", TestProvider.Calls);
                Assert.Contains("TestProvider ProviderCreated", TestProvider.Calls);
            }
        }

        /// <summary>Chooses the type and names the object as a user does; returns the messages the wizard showed.</summary>
        private static string[] Drive(WizardSheet wizard)
        {
            using (Modals modals = new Modals())
            {
                wizard.Show();
                ConsoleInstall.Pump();
                Button next = ConsoleInstall.Find<Button>(wizard, "_btnNext");
                // The type page selects the first type and builds the wizard's other pages: Next, and no Finish before them.
                Assert.True(next.Enabled);
                Assert.False(ConsoleInstall.Find<Button>(wizard, "_btnFinish").Enabled);
                ListView types = ConsoleInstall.Find<ListView>(wizard, "_typesList");
                Assert.Equal(new[] { "Test System" }, types.Groups["CurrentItemsGroup"].Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());
                types.Items.Cast<ListViewItem>().Single(item => item.Text == "Computer Collection").Selected = true;
                Assert.False(next.Enabled);
                types.Items.Cast<ListViewItem>().Single(item => item.Text == "Test System").Selected = true;
                Assert.True(next.Enabled);
                ConsoleInstall.Screenshot("wizard-type");
                ConsoleInstall.Click(next);

                TextBox name = ConsoleInstall.Field<TextBox>(wizard.ActivePage, "textManagedObject");
                Assert.Equal("Specify Test System", wizard.ActivePage.Headline);
                name.Text = " ";
                Assert.False(next.Enabled);
                name.Text = "LAB";
                ConsoleInstall.Click(next);
                name.Text = "lab2";
                ConsoleInstall.Click(next);
                ConsoleInstall.Screenshot("wizard");
                wizard.Dispose();
                return modals.Messages.ToArray();
            }
        }
    }
}
