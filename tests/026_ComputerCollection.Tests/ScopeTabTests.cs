using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.ComputerCollectionCRProviderType.Forms;
using EllaVanLib.WizardFramework;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.Properties;
using Xunit;
using static EllaVan.ComputerCollectionCRProviderType.Tests.Collections;

namespace EllaVan.ComputerCollectionCRProviderType.Tests
{
    public class ScopeTabTests
    {
        private static ManagedObject ManagedObjectOf(ComputerCollectionUserControl scopeTab)
        {
            return (ManagedObject)((IEllaVanFormView)scopeTab).SharedTag;
        }

        private static string[] Sources(string configuration)
        {
            return Scope(configuration).DiscoverySharedObjects.Select(dso => dso.Source.ToStringEx()).ToArray();
        }

        private static void Add(Button add, params Action<WizardSheet>[] steps)
        {
            WithDialogs(() => ConsoleInstall.Click(add), form =>
            {
                WizardSheet wizard = (WizardSheet)form;
                foreach (Action<WizardSheet> step in steps)
                    step(wizard);
            });
        }

        [Fact]
        public void ScopeTabAddsThroughTheWizardOnePagePerPlatformSavesIntoTheObjectAndTellsTheProviders()
        {
            string names = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(names, "ws1\r\nws2\r\nsrv1\r\n");
            using (CollectionConsole install = Install(typeof(CollectionProvider), typeof(FileServerProvider)))
            {
                ComputerCollectionUserControl scopeTab = ScopeTab(install);
                Assert.Equal("Scope", ((TabPage)scopeTab.Parent).Text);
                Button add = ConsoleInstall.Find<Button>(scopeTab, "btnAdd");
                ListView list = ConsoleInstall.Find<ListView>(scopeTab, "lstComputers");

                Add(add, wizard =>
                {
                    ConsoleInstall.Screenshot("scope-wizard-platforms");
                    Platform(wizard, 4);
                    Type(wizard.ActivePage, "TB", "srv1");
                    ConsoleInstall.Screenshot("scope-wizard-computer");
                    Next(wizard);
                    Assert.Contains("srv1", ConsoleInstall.Field<TextBox>(wizard.ActivePage, "summaryTextBox").Text);
                    Finish(wizard);
                });
                Add(add, wizard =>
                {
                    Platform(wizard, 4);
                    ConsoleInstall.Find<RadioButton>(wizard.ActivePage, "SY").Checked = true;
                    Type(wizard.ActivePage, "fromTextBox", "10.0.0.1");
                    Type(wizard.ActivePage, "toTextBox", "10.0.0.3");
                    Next(wizard);
                    Finish(wizard);
                });
                Add(add, wizard =>
                {
                    Platform(wizard, 4);
                    ConsoleInstall.Find<RadioButton>(wizard.ActivePage, "TA").Checked = true;
                    Type(wizard.ActivePage, "m_tbFileName", names);
                    Next(wizard);
                    Finish(wizard);
                });
                Add(add, wizard =>
                {
                    Platform(wizard, 5);
                    Type(wizard.ActivePage, "nameTextBox", @"\\fs1\data");
                    Next(wizard);
                    Finish(wizard);
                });
                Add(add, wizard =>
                {
                    Platform(wizard, 10);
                    Type(wizard.ActivePage, "serverTextBox", "fs2");
                    Next(wizard);
                    Finish(wizard);
                });
                Add(add, wizard =>
                {
                    Platform(wizard, 6);
                    Type(wizard.ActivePage, "nameTextBox", @"sql1\reports");
                    Next(wizard);
                    Finish(wizard);
                });
                ConsoleInstall.Screenshot("scope-tab");

                // The names file's srv1 was in the scope already: only ws1 and ws2 came in from it. The list is read back
                // from what was saved: first the objects every provider audits, then each provider's own.
                Assert.Equal(new[]
                {
                    new[] { "Active Directory", "srv1" }, new[] { "Active Directory", "ws1" }, new[] { "Active Directory", "ws2" },
                    new[] { "SQL Server", @"sql1\reports" }, new[] { "Active Directory", "10.0.0.1-10.0.0.3" },
                    new[] { "VMware vCenter", @"\\fs1\data" }, new[] { "File Server", @"\\fs2" },
                }, Rows(list));
                ManagedObject managedObject = ManagedObjectOf(scopeTab);
                Assert.Equal(new[] { "srv1", "ws1", "ws2", @"sql1\reports" }, Sources(managedObject.SharedProviderConfiguration));
                // Each provider receives only the sources it audits.
                Assert.Equal(new[] { "srv1", "ws1", "ws2", "10.0.0.1-10.0.0.3" }, Sources(managedObject.ProviderReferences[0].SharedProviderConfigurationOverride));
                Assert.Equal(new[] { @"\\fs1\data", @"\\fs2" }, Sources(managedObject.ProviderReferences[1].SharedProviderConfigurationOverride));
                // The console's configuration file holds the scope.
                ManagedObject saved = install.Install.Saved().ConfigurationRoot.ManagedObjects.Single();
                Assert.Equal(Sources(managedObject.SharedProviderConfiguration), Sources(saved.SharedProviderConfiguration));
                Assert.Equal(Sources(managedObject.ProviderReferences[0].SharedProviderConfigurationOverride), Sources(saved.ProviderReferences[0].SharedProviderConfigurationOverride));
                Assert.Equal(6, TestProvider.Calls.Count(call => call == "CollectionProvider UpdateScheduleTask lab"));
                Assert.Equal(6, TestProvider.Calls.Count(call => call == "FileServerProvider UpdateScheduleTask lab"));
            }
            File.Delete(names);
        }

        [Fact]
        public void WizardRefusesAnEmptyOrDuplicateEntryAsItsPagesCheck()
        {
            using (CollectionConsole install = Install(typeof(CollectionProvider)))
            {
                ComputerCollectionUserControl scopeTab = ScopeTab(install);
                Button add = ConsoleInstall.Find<Button>(scopeTab, "btnAdd");
                Add(add, wizard => { Platform(wizard, 6); Type(wizard.ActivePage, "nameTextBox", @"SQL1"); Next(wizard); Finish(wizard); });

                List<string> messages = WithDialogs(() => ConsoleInstall.Click(add), form =>
                {
                    WizardSheet wizard = (WizardSheet)form;
                    Platform(wizard, 4);
                    WizardPage computers = wizard.ActivePage;
                    Next(wizard);
                    Assert.Same(computers, wizard.ActivePage);
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnPrevious"));
                    Platform(wizard, 6);
                    Type(wizard.ActivePage, "nameTextBox", "sql1");
                    Next(wizard);
                    Assert.IsType<Wizard.SQLServerInstanceWizardPage>(wizard.ActivePage);
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnCancel"));
                });

                Assert.Equal(new[] { "Computer Name is empty", DiscoveryRes.STR_ERROR_CONTAINER_ALREADY_EXISTS }, messages.ToArray());
                Assert.Single(Scope(ManagedObjectOf(scopeTab).SharedProviderConfiguration).DiscoverySharedObjects);
            }
        }

        [Fact]
        public void ScopeTabEditsWithTheEditFormOrTheFileServerWizardAndRemoves()
        {
            using (CollectionConsole install = Install(typeof(CollectionProvider), typeof(FileServerProvider)))
            {
                ComputerCollectionUserControl scopeTab = ScopeTab(install);
                Button add = ConsoleInstall.Find<Button>(scopeTab, "btnAdd");
                ListView list = ConsoleInstall.Find<ListView>(scopeTab, "lstComputers");
                Add(add, wizard => { Platform(wizard, 4); Type(wizard.ActivePage, "TB", "srv1"); Next(wizard); Finish(wizard); });
                Add(add, wizard => { Platform(wizard, 4); Type(wizard.ActivePage, "TB", "srv2"); Next(wizard); Finish(wizard); });
                Add(add, wizard => { Platform(wizard, 10); Type(wizard.ActivePage, "serverTextBox", "fs1"); Next(wizard); Finish(wizard); });

                list.Items[0].Selected = true;
                List<string> messages = WithDialogs(() => ConsoleInstall.Click(ConsoleInstall.Find<Button>(scopeTab, "btnEdit")), form =>
                {
                    SharedObjectEditForm edit = (SharedObjectEditForm)form;
                    ConsoleInstall.Screenshot("scope-edit");
                    Type(edit, "nameTextBox", "SRV2");
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(edit, "btnSave"));
                    Assert.True(edit.Visible);
                    Type(edit, "nameTextBox", "srv3");
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(edit, "btnSave"));
                });
                Assert.Equal(new[] { DiscoveryRes.STR_ERROR_CONTAINER_ALREADY_EXISTS }, messages.ToArray());

                list.Items[2].Selected = true;
                WithDialogs(() => ConsoleInstall.Click(ConsoleInstall.Find<Button>(scopeTab, "btnEdit")), form =>
                {
                    WizardSheet wizard = (WizardSheet)form;
                    Type(wizard.ActivePage, "serverTextBox", "fs9");
                    Next(wizard);
                    Finish(wizard);
                });
                Assert.Equal(new[] { "srv3", "srv2", @"\\fs9" }, Rows(list).Select(row => row[1]).ToArray());

                list.Items[1].Selected = true;
                ConsoleInstall.Click(ConsoleInstall.Find<Button>(scopeTab, "btnRemove"));
                Assert.Equal(new[] { "srv3", @"\\fs9" }, Rows(list).Select(row => row[1]).ToArray());
                ManagedObject managedObject = ManagedObjectOf(scopeTab);
                Assert.Equal(new[] { "srv3" }, Scope(managedObject.SharedProviderConfiguration).DiscoverySharedObjects.Select(dso => dso.Source.ToString()).ToArray());
            }
        }
    }
}
