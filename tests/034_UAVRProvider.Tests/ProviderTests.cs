using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.ProviderInteropController;
using EllaVan.UAVRProvider.Forms.Controls;
using Xunit;

namespace EllaVan.UAVRProvider.Tests
{
    public class ProviderTests
    {
        /// <summary>The provider reference of "lab" as the console loads it, with the provider the meta file names.</summary>
        private static ProviderReference Reference(UavrInstall install)
        {
            ChangeReporterConfigurator.ChangeReporterConfigurator configurator = install.Console.Load();
            return configurator.Configuration.ConfigurationRoot.ManagedObjects.Single().ProviderReferences.Single();
        }

        [Fact]
        public void PropertiesAndCommandsThroughTheInteropController()
        {
            using (UavrInstall install = new UavrInstall(true))
            {
                ProviderReference reference = Reference(install);
                IChangeReporterProviderInterfaces provider = reference.ProviderInterfaces;
                Assert.IsType<ChangeReporterProvider>(provider);

                Assert.Equal(new DateTime(2026, 12, 1), ProviderInteropController.ProviderInteropController.InstallDate(provider, 30));
                Assert.True(ProviderInteropController.ProviderInteropController.HasConsoleAudit(provider));
                Assert.Equal(ReadProviderConsoleAuditInfoParameter.ConsoleAuditStatus.Off, ProviderInteropController.ProviderInteropController.GetProviderConsoleAuditInfo(provider, reference).AuditStatus);
                ProviderInteropController.ProviderInteropController.ProviderConsoleAuditConfigured(provider, reference);
                Assert.Equal(ReadProviderConsoleAuditInfoParameter.ConsoleAuditStatus.On, ProviderInteropController.ProviderInteropController.GetProviderConsoleAuditInfo(provider, reference).AuditStatus);

                string subscriptions = ((IChangeReporterSubscriptionProvider)provider).GetSubscriptionDataPath(reference);
                Assert.True(Directory.Exists(subscriptions));
                Assert.EndsWith(Path.Combine("lab", "UAVR"), subscriptions);

                var retention = ((IChangeReporterSQLRetensionProvider<SQLRetensionSettings>)provider).RetensionSettings(reference);
                Assert.False(retention.RetensionEnabled);
                Assert.Equal(30, retention.StoreDays);
                retention.StoreDays = 90;
                Assert.Equal(90, ((IChangeReporterSQLRetensionProvider<SQLRetensionSettings>)provider).RetensionSettings(reference).StoreDays);

                // The audit archive's session share: the folder is made, the share itself is a Windows call (WMI).
                string archive = Path.Combine(install.Console.Folder, "Archive");
                Assert.True(ProviderInteropController.ProviderInteropController.AuditArchiveSettingsChanged(provider, reference, archive, true, 30, 30));
                Assert.True(Directory.Exists(Path.Combine(archive, "LogSession")));

                // The UAVR service's state is asked of the Windows service control manager, which is not here.
                string status;
                Assert.Throws<NotImplementedException>(() => ((IChangeReporterProviderProperties)provider).TryGetPropertyValue(SupportedPropertiesType.ProviderServiceStatus, out status));
            }
        }

        [Fact]
        public void SummaryTextAndVideoLinksOpenThePlayerAtThePosition()
        {
            using (UavrInstall install = new UavrInstall(true))
            {
                ProviderReference reference = Reference(install);
                var provider = (ChangeReporterProvider)reference.ProviderInterfaces;
                Assert.Equal("User activity e-mail reports:" + Environment.NewLine + "E-mail reports are turned off." + Environment.NewLine + Environment.NewLine,
                    provider.ProviderConfigStringRepresentation(reference));
                var configurator = new UAVRConfigurator();
                configurator.Configuration.mailCfg.ConfigStringRepresentation = "Every 24 hour(s) from 07:00 to auditor@corp.example";
                reference.ProviderConfiguration = configurator.Save();
                Assert.Contains("Every 24 hour(s) from 07:00 to auditor@corp.example", provider.ProviderConfigStringRepresentation(reference));

                string video = Path.Combine(install.Console.Folder, "session.avi");
                File.WriteAllText(video, "video");
                // The bookmark type of the provider's video links (ProviderSettingsStrings.UriBookmban).
                string type = "3c6d2a4e-8f1b-4b7a-9e5d-1a2b3c4d5e6f";
                var link = new UAVRParsedLink(new Uri(video).AbsoluteUri + "?type=" + type + "&pos=42");
                Assert.True(link.IsValid);
                Assert.Equal(42, link.Position);
                Assert.False(new UAVRParsedLink(new Uri(video).AbsoluteUri + "?type=" + Guid.NewGuid() + "&pos=42").IsValid);

                using (var owner = new Form())
                {
                    owner.Show();
                    Assert.True(ProviderInteropController.ProviderInteropController.ProviderReportLinkClicked(provider, reference, reference.ProviderName, "lab",
                        new Uri(video).AbsoluteUri + "?type=" + type + "&pos=42", owner));
                    WMPForm player = Application.OpenForms.OfType<WMPForm>().Single();
                    MediaPlayer media = ConsoleInstall.Field<MediaPlayer>(player, "mediaPlayer");
                    ConsoleInstall.Screenshot("uavr-video");
                    Assert.Equal(video, media.Url);
                    Assert.Equal(42, media.Position);
                    player.Close();
                }
            }
        }
    }
}
