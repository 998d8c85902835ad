using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.ComputerCollectionCRProviderType.Forms;
using EllaVan.ComputerCollectionCRProviderType.Wizard;
using sessioninterfaces.ComputerCollectionTypes;
using Xunit;
using static EllaVan.ComputerCollectionCRProviderType.Tests.Collections;

namespace EllaVan.ComputerCollectionCRProviderType.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void ConfHelperConvertsComputersSharesAndInstancesToLegacyObjectsAndBack()
        {
            DiscoverySharedObject[] objects =
            {
                new DiscoverySharedObject(PlatformCollection.DefaulCollection[4], new ComputerNameSource("srv1")),
                new DiscoverySharedObject(PlatformCollection.DefaulCollection[5], new WindowsFileShareSource(@"\\fs1\data")),
                new DiscoverySharedObject(PlatformCollection.DefaulCollection[6], new SQLInstanceSource(@"sql1\reports")),
            };
            SharedObject[] legacy = objects.Select(ConfHelper.ConvertToLegacy).ToArray();

            Assert.Equal(new[] { "Computer srv1", @"File Share \\fs1\data", @"SQL Instance sql1\reports" }, legacy.Select(so => so.Type + " " + so.Name).ToArray());
            Assert.Equal(new[] { true, false, true }, legacy.Select(so => so.IsLocal()).ToArray());
            Assert.Equal(objects, legacy.Select(ConfHelper.ConvertToDiscovery).ToArray());
            // An IP range has no legacy form, nor has a legacy type that is not known.
            Assert.Null(ConfHelper.ConvertToLegacy(new DiscoverySharedObject(PlatformCollection.DefaulCollection[4], new IPRangeSource("10.0.0.1-10.0.0.9"))));
            Assert.Null(ConfHelper.ConvertToDiscovery(new SharedObject { Type = ComputerCollectionConfiguration.strTypeClusterVirtualServer, Name = "cluster1" }));
        }

        [Fact]
        public void PlatformEditorOfTheWizardSavesACustomPlatformToThePlatformCollectionAndRemovesIt()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PlatformCollection.xml");
            string saved = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                using (NewComputerWizard wizard = new NewComputerWizard(new List<Platform>(PlatformCollection.Load()), new List<DiscoverySharedObject>(), new List<EllaVan.ChangeReporterConfigurator.ProviderReference>()))
                {
                    wizard.Show();
                    ConsoleInstall.Pump();
                    ListView types = ConsoleInstall.Find<ListView>(wizard, "lstTypes");
                    ToolStripItem newPlatform = types.ContextMenuStrip.Items.Cast<ToolStripItem>().First(item => item.Text == "New platform...");
                    decimal id = 0;
                    List<string> messages = WithDialogs(newPlatform.PerformClick, form =>
                    {
                        PlatformEditor editor = (PlatformEditor)form;
                        id = ConsoleInstall.Field<NumericUpDown>(editor, "PlatformID").Value;
                        Type(editor, "PlatformName", "SQL Server");
                        ConsoleInstall.Click(ConsoleInstall.Field<Button>(editor, "okBtn"));
                        Type(editor, "PlatformName", "Cisco ASA");
                        ConsoleInstall.Click(ConsoleInstall.Field<Button>(editor, "okBtn"));
                    });

                    Assert.Equal(new[] { "The value is not unique" }, messages.ToArray());
                    Assert.DoesNotContain(PlatformCollection.DefaulCollection, platform => platform.ID == id);
                    Platform added = PlatformCollection.Load().Single(platform => platform.Name == "Cisco ASA");
                    Assert.Equal(new object[] { (int)id, true }, new object[] { added.ID, added.IsSyslog });
                    ListViewItem item = types.Items.Cast<ListViewItem>().Single(listed => listed.Text == "Cisco ASA");

                    item.Selected = true;
                    types.ContextMenuStrip.Items.Cast<ToolStripItem>().First(menu => menu.Text == "Remove platform").PerformClick();
                    Assert.DoesNotContain(PlatformCollection.Load(), platform => platform.Name == "Cisco ASA");
                    Assert.DoesNotContain(types.Items.Cast<ListViewItem>(), listed => listed.Text == "Cisco ASA");
                }
            }
            finally
            {
                if (saved == null)
                    File.Delete(file);
                else
                    File.WriteAllText(file, saved);
            }
        }
    }
}
