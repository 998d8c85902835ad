using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVanLib.WizardFramework;
using Microsoft.ManagementConsole.Host;
using sessioninterfaces;
using Xunit;

namespace EllaVan.OrgUnitCRProviderType.Tests
{
    /// <summary>
    /// 015's provider installed in the console as README says (its meta file in Providers, its assembly in the console's
    /// folder); the new managed object wizard is driven to the Organizational Unit page.
    /// </summary>
    public class OrgUnitWizardTests
    {
        private static readonly Guid OrgUnitType = new Guid("{ADDD592A-7F1F-4ef6-A950-17B370E71B74}");

        [Fact]
        public void WizardOffersTheOrgUnitTypeItsPageShowsTheDefaultsAndTheNewObjectIsSaved()
        {
            using (ConsoleInstall install = Install())
            {
                Exception logon = null;
                string[] messages = Run(install, (wizard, page, path, next) =>
                {
                    Assert.Equal("Specify Organizational Unit", page.Headline);
                    Assert.Equal("<domain DN>", path.Text);
                    Assert.Equal(@"CORP\svc-reports", ConsoleInstall.Field<SpecifyCredentialsWizardUserControl>(page, "specifyCredentialsUserControl").DefaultAccountName);
                    ConsoleInstall.Screenshot("orgunit-page");

                    path.Text = "corp.example/Audit";
                    SpecifyCredentialsWizardUserControl credentials = ConsoleInstall.Field<SpecifyCredentialsWizardUserControl>(page, "specifyCredentialsUserControl");
                    ConsoleInstall.Descendants(credentials).OfType<RadioButton>().ElementAt(1).Checked = true;
                    ConsoleInstall.Descendants(credentials).OfType<TextBox>().ElementAt(0).Text = @"CORP\auditor";
                    logon = Record.Exception(() => ConsoleInstall.Click(next));
                    ConsoleInstall.Descendants(credentials).OfType<RadioButton>().ElementAt(0).Checked = true;
                    Assert.True(page.OnNext());
                    return true;
                });

                Assert.Equal(new[] { "The managed object has been created. Data collection will start as scheduled." }, messages);
                // The account is checked by a batch logon to Windows, which is not here.
                Assert.Contains("advapi32.dll", logon.ToString());
                ManagedObject added = install.Saved().ConfigurationRoot.ManagedObjects.Single(managedObject => managedObject.DisplayName == "corp.example/Audit");
                Assert.Equal(OrgUnitType, added.ManagedObjectTypeGUID);
                Assert.True(added.UseDefaultAccount);
                Assert.Equal(new[] { "OrgUnitCRProvider" }, added.ProviderReferences.Select(reference => reference.ProviderName).ToArray());
            }
        }

        [Fact]
        public void PageRefusesAnEmptyPathPartAndANameAlreadyInTheTree()
        {
            using (ConsoleInstall install = Install())
            {
                install.Configure(configurator =>
                {
                    Folder folder = new Folder { Name = "Domains" };
                    folder.ManagedObjects.Add(new ManagedObject { Name = ManagedObjectNameConvertor.InternalName("corp.example/Sales"), TypeGUID = OrgUnitType.ToString() });
                    configurator.Configuration.ConfigurationRoot.Folders.Add(folder);
                });
                string[] messages = Run(install, (wizard, page, path, next) =>
                {
                    path.Text = "corp.example//Sales";
                    ConsoleInstall.Click(next);
                    path.Text = "corp.example/Sales";
                    ConsoleInstall.Click(next);
                    Assert.Same(page, wizard.ActivePage);
                    return false;
                });

                Assert.Equal(new[] { "Specify the organizational unit as domain/OU/OU: no part of the path may be empty.", "A managed object with this name already exists." }, messages);
                Assert.Single(install.Saved().ConfigurationRoot.ManagedObjects.Concat(install.Saved().ConfigurationRoot.Folders.SelectMany(folder => folder.ManagedObjects)));
            }
        }

        [Fact]
        public void BrowseStopsAtTheNativePickerTracesTheErrorAndLeavesThePath()
        {
            using (ConsoleInstall install = Install())
            using (StringWriter trace = new StringWriter())
            using (TextWriterTraceListener listener = new TextWriterTraceListener(trace))
            {
                Trace.Listeners.Add(listener);
                try
                {
                    Run(install, (wizard, page, path, next) =>
                    {
                        path.Text = "corp.example/Audit";
                        ConsoleInstall.Click(ConsoleInstall.Find<Button>(page, "btnBrowse"));
                        Assert.Equal("corp.example/Audit", path.Text);
                        return false;
                    });
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }
                Assert.Contains("[CommonFunctionsCSharp.CommonFuncs.SelectOU] Exception occured: dsuiext.dll", trace.ToString());
            }
        }

        /// <summary>The console with 015's provider installed as README says; the console's default account is set.</summary>
        private static ConsoleInstall Install()
        {
            ConsoleInstall install = new ConsoleInstall();
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(bin, "OrgUnitCRProvider.xml"), Path.Combine(install.Folder, "Providers", "OrgUnitCRProvider.xml"));
            File.Copy(Path.Combine(bin, "EllaVan.OrgUnitCRProviderType.dll"), Path.Combine(install.Folder, "EllaVan.OrgUnitCRProviderType.dll"));
            install.Configure(configurator =>
            {
                configurator.Configuration.Settings.ScheduleSettings.AccountName = @"CORP\svc-reports";
                configurator.Configuration.Settings.SMTPSettings.ServerName = "mail.corp.example";
            });
            return install;
        }

        /// <summary>
        /// Opens the console's new managed object wizard, chooses the Organizational Unit type, hands its page to the
        /// action, then ends the wizard as Finish does when the action says so (else as Cancel); returns the messages the wizard showed, then the console's.
        /// </summary>
        private static string[] Run(ConsoleInstall install, Func<WizardSheet, WizardPage, TextBox, Button, bool> action)
        {
            ConsoleWindow window = install.Open(dialog =>
            {
                WizardSheet wizard = dialog as WizardSheet;
                if (wizard == null)
                    return DialogResult.OK;
                wizard.Show();
                ConsoleInstall.Pump();
                Button next = ConsoleInstall.Find<Button>(wizard, "_btnNext");
                ListView types = ConsoleInstall.Find<ListView>(wizard, "_typesList");
                types.Items.Cast<ListViewItem>().Single(item => item.Text == "Organizational Unit").Selected = true;
                ConsoleInstall.Click(next);
                WizardPage page = wizard.ActivePage;
                Assert.Equal("SpecifyObjectWizardPage", page.Name);
                bool finish = action(wizard, page, ConsoleInstall.Find<TextBox>(page, "managedObjectName"), next);
                wizard.Dispose();
                return finish ? DialogResult.OK : DialogResult.Cancel;
            });
            using (Modals modals = new Modals())
            {
                window.MessageBoxAnswer = parameters =>
                {
                    modals.Messages.Add(parameters.Text);
                    return DialogResult.OK;
                };
                window.SelectNode(ConsoleInstall.Root);
                window.RunAction("New Managed Object...");
                return modals.Messages.ToArray();
            }
        }
    }
}
