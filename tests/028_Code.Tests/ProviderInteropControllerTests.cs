using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;
using Microsoft.Win32;
using sessioninterfaces;
using sessioninterfaces.Tests;
using Xunit;
using Controller = EllaVan.ProviderInteropController.ProviderInteropController;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EllaVan.ProviderInteropController.Tests
{
    /// <summary>A provider of the older kind: the console answers for it from its provider order.</summary>
    internal class LegacyProvider : IChangeReporterProviderInterfaces
    {
        public IChangeReporterProvider Provider { get { return null; } }
        public IChangeReporterProviderType ProviderType { get { return null; } }
    }

    /// <summary>A provider that answers through the property and command protocol.</summary>
    internal class ModernProvider : LegacyProvider, IChangeReporterProviderProperties, IChangeReporterProviderType
    {
        public readonly List<ICommandInputParameter> Commands = new List<ICommandInputParameter>();

        public string ProviderName { get { return "Modern"; } }
        public string ProviderDescription { get { return string.Empty; } }
        public string ProviderDisplayName { get { return "Modern Change Reporter"; } }
        public Icon ProviderIcon { get { return null; } }

        public bool TryGetPropertyValue<T>(SupportedPropertiesType property, out T value)
        {
            object result = property == SupportedPropertiesType.FreeVersionConstraints ? (object)false : null;
            value = result is T ? (T)result : default(T);
            return result is T;
        }

        public bool TryExecuteCommand<T>(SupportedCommandsType type, T parameters) where T : ICommandInputParameter
        {
            if (type == SupportedCommandsType.AuditArchiveSettingsChanged)
                throw new IOException("The archive is not writable.");
            Commands.Add(parameters);
            return true;
        }
    }

    public class LegacyProviderTests : IDisposable
    {
        private const int NetAuditor = (int)eSessionProvider.eSPNetAuditor;
        private const string NetAuditorKey = @"SOFTWARE\EllaVan\eSPNetAuditor";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "netauditor-" + Guid.NewGuid().ToString("N"));
        private readonly LegacyProvider legacy = new LegacyProvider();

        public LegacyProviderTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "NetAuditor.dll"), string.Empty);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NetAuditorKey))
            {
                key.SetValue("InstallPath", folder);
                key.SetValue("LibName", "NetAuditor.dll");
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(NetAuditorKey, false);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheInstallInfoOfALegacyProviderComesFromItsProductKeyAndLibrary()
        {
            Assert.Equal(folder, Controller.InstallPath(string.Empty, NetAuditor));
            Assert.Equal(File.GetCreationTime(Path.Combine(folder, "NetAuditor.dll")), Controller.InstallDate(legacy, NetAuditor));
            Assert.Equal(DateTime.MinValue, Controller.InstallDate(legacy, (int)eSessionProvider.espPen));
        }

        [Fact]
        public void TheFeaturesOfLegacyProvidersFollowTheirKind()
        {
            int tracker = (int)eSessionProvider.eSPOrigLogonLogoffTracker;
            Assert.Equal(new[] { false, true, false, true }, new[] { Controller.HasSQLReports(legacy, tracker), Controller.HasAdhocReports(legacy, tracker),
                Controller.HasAuditArchive(legacy, tracker), Controller.HasScheduleTask(legacy, tracker) });
            Assert.Equal(new[] { true, false, true, true }, new[] { Controller.HasSQLReports(legacy, NetAuditor), Controller.HasAdhocReports(legacy, NetAuditor),
                Controller.HasAuditArchive(legacy, NetAuditor), Controller.HasGatheringSessions(legacy, NetAuditor) });
            // The unlicensed product: free version constraints, so no SQL database of its own.
            Assert.True(Controller.HasFreeVersionConstraints(legacy, string.Empty, NetAuditor));
            Assert.False(Controller.HasSqlDatabase(legacy, string.Empty, NetAuditor));
            Assert.False(Controller.HasFreeVersionConstraints(new ModernProvider(), string.Empty, NetAuditor));
        }

        [Fact]
        public void TheUrlPartsAreTheProviderNamesWithoutTheirPrefix()
        {
            Assert.Equal("iut", Controller.ProductOrderUrlPart(legacy, (int)eSessionProvider.espIUT));
            Assert.Equal("iutfree", Controller.ProductUpdateUrlPart(legacy, string.Empty, (int)eSessionProvider.espIUT));
            Assert.Equal("espnetauditor", Controller.ProductOrderUrlPart(legacy, NetAuditor));
        }

        [Fact]
        public void TheLicenceOfALegacyProviderIsKeptAsTheLegacyLicenceType()
        {
            Controller.SetLicense(legacy, null, NetAuditor, new ProductLicenseType(false, false, false, true, false));
            Assert.Equal(LicenseType.LIC_TYPE_FREE, LicenseHelperNMC.htLicInfoAllProducts[eSessionProvider.eSPNetAuditor]);
            Controller.SetLicense(legacy, null, NetAuditor, new ProductLicenseType(true, true, false, true, false));
            Assert.Equal(LicenseType.LIC_TYPE_EVAL_EXPIRED, LicenseHelperNMC.htLicInfoAllProducts[eSessionProvider.eSPNetAuditor]);
            Controller.SetLicense(legacy, null, NetAuditor, new ProductLicenseType(false, false, true, false, true));
            Assert.Equal(LicenseType.LIC_TYPE_EXPIRED, LicenseHelperNMC.htLicInfoAllProducts[eSessionProvider.eSPNetAuditor]);

            ModernProvider modern = new ModernProvider();
            Controller.SetLicense(modern, null, (int)eSessionProvider.espPen, new ProductLicenseType(false, false, false, true, false));
            Assert.IsType<SetProviderLicenseParameter>(modern.Commands[0]);
            Assert.False(LicenseHelperNMC.htLicInfoAllProducts.ContainsKey(eSessionProvider.espPen));
        }

        [Fact]
        public void AManagedObjectOfNetAuditorAloneTellsWhenItsAuditIsScheduled()
        {
            var netAuditorOnly = new List<Controller.ProviderInfo> { new Controller.ProviderInfo(NetAuditor, legacy, null) };
            DialogWatcher watcher = new DialogWatcher();
            bool shown = false;
            watcher.Run(() => shown = Controller.PerformAfterManagedObjectCreated(netAuditorOnly, "corp.local"), form => form.Close());
            Assert.True(shown);
            Assert.StartsWith("The audit of this managed object is scheduled", Assert.Single(watcher.Messages));

            netAuditorOnly.Add(new Controller.ProviderInfo((int)eSessionProvider.espPen, legacy, null));
            Assert.False(Controller.PerformAfterManagedObjectCreated(netAuditorOnly, "corp.local"));

            ModernProvider modern = new ModernProvider();
            Assert.True(Controller.PerformAfterManagedObjectCreated(new List<Controller.ProviderInfo> { new Controller.ProviderInfo(NetAuditor, modern, null) }, "corp.local"));
            Assert.IsType<ManagedObjectCreatedParameter>(Assert.Single(modern.Commands));
        }

        [Fact]
        public void AFailingCommandIsReportedWithTheProviderName()
        {
            ProviderCommandHandlerException error = Assert.Throws<ProviderCommandHandlerException>(() =>
                Controller.AuditArchiveSettingsChanged(new ModernProvider(), null, "/srv/archive", true, 12, 30));
            Assert.Equal("Modern", error.ProviderName);
            Assert.IsType<IOException>(error.InnerException);
        }
    }
}
