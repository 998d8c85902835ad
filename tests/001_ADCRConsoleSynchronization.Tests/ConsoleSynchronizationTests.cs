using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ADCRLib;
using EllaVan.ADChangeReporterProvider;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterConfigurator.Tests;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ExchangeChangeReporterProvider;
using EllaVan.GPChangeReporterProvider;
using EllaVan.NMCSynchronizationClass;
using Microsoft.Win32;
using sessioninterfaces;
using Xunit;

namespace ADCRConsoleSynchronization.Tests
{
    /// <summary>The console's AD provider: it keeps the managed objects of the domain type.</summary>
    public class DomainTestProvider : LegacyTestProvider, IChangeReporterProvider
    {
        public new List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
        {
            get { return new List<IManagedObjectTypeDescriptor> { new IManagedObjectTypeDescriptor(Guid.Empty, "Domain", SystemIcons.Application, "Active Directory domain") }; }
        }
    }

    /// <summary>
    /// A console install with the AD change reporter's three providers (and another product's), and the AD change
    /// reporter installed in this folder: its synchronization plug-in is loaded as the upgrade runner (039) loads it.
    /// </summary>
    internal sealed class AdcrConsole : IDisposable
    {
        private const string AdcrKey = @"SOFTWARE\EllaVan\Active Directory Change Reporter";
        public const string TaskName = "EllaVan Management Console - Active Directory Change Reporter - example.local.job";
        public readonly ConsoleInstall Install = new ConsoleInstall();

        public AdcrConsole()
        {
            AddProvider(ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCharReportName, typeof(DomainTestProvider), 1);
            AddProvider(ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCRGPProviderName, typeof(LegacyTestProvider), 2);
            AddProvider(ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCRExchProviderName, typeof(LegacyTestProvider), 3);
            AddProvider("File Server Reporter", typeof(LegacyTestProvider), 7);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AdcrKey))
                key.SetValue("InstallPath", AppDomain.CurrentDomain.BaseDirectory);
        }

        private void AddProvider(string name, Type type, int order)
        {
            File.WriteAllText(Path.Combine(Install.Folder, "Providers", order + ".xml"),
                "<Provider><ProviderName>" + name + "</ProviderName><ProviderType>" + type.FullName + "</ProviderType>" +
                "<AssemblyName>001_ADCRConsoleSynchronization.Tests</AssemblyName><AssemblyPath>001_ADCRConsoleSynchronization.Tests.dll</AssemblyPath>" +
                "<ProviderDisplayName>" + name + "</ProviderDisplayName><ProviderOrder>" + order + "</ProviderOrder><RegistryName>Test Provider</RegistryName></Provider>");
        }

        /// <summary>The plug-in, created as 039 creates it: from the module in the product's install folder, by class name.</summary>
        public IConsoleConfigurationSetup LoadPlugIn()
        {
            string module = Path.Combine(Shared_Methods.GetProviderIntallPath(eSessionProvider.Active_Directory), "ADCRConsoleSynchronization.dll");
            return (IConsoleConfigurationSetup)Activator.CreateInstanceFrom(module, "EllaVan.NMCSynchronizationClass.NCM_Synchronization").Unwrap();
        }

        /// <summary>A managed object of the domain type with references to the providers named.</summary>
        public static ManagedObject AddDomain(Folder folder, string domain, params string[] providers)
        {
            ManagedObject managedObject = new ManagedObject { Name = Shared_Methods.ConvertNormalToEncodedManObjName(domain), TypeGUID = Guid.Empty.ToString("B"), TypeName = "Domain" };
            foreach (string provider in providers)
                managedObject.ProviderReferences.Add(new ProviderReference { ProviderName = provider, ManagedObjectName = managedObject.Name, ManagedObject = managedObject });
            folder.ManagedObjects.Add(managedObject);
            return managedObject;
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(AdcrKey, false);
            string alerts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, EllaVanFolders.Alerts_Repository.ToString());
            if (Directory.Exists(alerts))
                Directory.Delete(alerts, true);
            Install.Dispose();
        }
    }

    public class ConsoleSynchronizationTests
    {
        private const string AD = ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCharReportName;
        private const string GP = ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCRGPProviderName;
        private const string EX = ADCRLib.ChangeReporterProviderLib.Constants.ST_ProdNames.strADCRExchProviderName;

        [Fact]
        public void StoringTheConfigurationStopsAtTheTaskLookupWhenNoAdcrTaskIsFound()
        {
            using (AdcrConsole console = new AdcrConsole())
            {
                string before = File.ReadAllText(console.Install.ConfigFile);
                IConsoleConfigurationSetup plugIn = console.LoadPlugIn();
                plugIn.Account_Name = @"EXAMPLE\svc-adcr";
                Exception error = Assert.Throws<Exception>(() => plugIn.ProcessStoringConfiguration());
                Assert.Equal("Cannot determine the managed object from the task name ''", error.Message);
                error = Assert.Throws<Exception>(() => ((IConsoleConfigurationSetup2)plugIn).ProcessStoringConfiguration2("EllaVan Management Console - VMware Change Reporter - vc01.job"));
                Assert.Contains("VMware", error.Message);
                Assert.Equal(before, File.ReadAllText(console.Install.ConfigFile));
            }
        }

        [Fact]
        public void TheNamedTaskAddsItsDomainAndUpdateMORewritesTheProviderConfigurationsFromATaskInfo()
        {
            using (AdcrConsole console = new AdcrConsole())
            {
                IConsoleConfigurationSetup2 plugIn = (IConsoleConfigurationSetup2)console.LoadPlugIn();
                plugIn.Account_Name = @"EXAMPLE\svc-adcr";
                plugIn.Account_Password = "secret";
                plugIn.ProcessStoringConfiguration2(AdcrConsole.TaskName);

                // No Task Scheduler here: the task's command line is empty, so its settings are the defaults.
                ChangeReporterConfigurator configurator = console.Install.Load();
                ManagedObject domain = configurator.Configuration.ConfigurationRoot.ManagedObjects.Single();
                Assert.Equal("example.local", domain.DisplayName);
                Assert.Equal(new[] { AD, GP, EX }, domain.ProviderReferences.Select(r => r.ProviderName));
                Assert.Equal(@"EXAMPLE\svc-adcr", domain.AccountName);
                Assert.True(Directory.Exists(Shared_Methods.GetDataFolderForManagedObject(eSessionProvider.Active_Directory, EllaVanFolders.Alerts_Repository, "example.local", false)));

                // A domain kept in a folder, with none of ADCR's providers yet.
                Folder folder = new Folder { Name = "Domains" };
                configurator.Configuration.ConfigurationRoot.Folders.Add(folder);
                ManagedObject corp = AdcrConsole.AddDomain(folder, "corp.example.local", "File Server Reporter");
                CTaskInfo task = new CTaskInfo
                {
                    strDomainName = "corp.example.local",
                    bUseAgents = true,
                    dReportingTime = new DateTime(2026, 1, 1, 6, 30, 0),
                    bCollectGP = false,
                    bCollectExchange = true,
                    lstAdminAddrs = new ArrayList { "ad@example.local" },
                    lstPolicyAdminAddrs = new ArrayList { "gp@example.local", " " },
                    lstExchangeAdminAddrs = new ArrayList { "", "mail@example.local" }
                };
                ((NCM_Synchronization)plugIn).UpdateMO(task, configurator.Configuration.ConfigurationRoot);

                Assert.Equal(new[] { "File Server Reporter", AD, GP, EX }, corp.ProviderReferences.Select(r => r.ProviderName));
                ADCRConfigurator ad = new ADCRConfigurator();
                ad.Load(corp.ProviderReferences[1].ProviderConfiguration);
                Assert.True(ad.Configuration.UseAgents);
                Assert.Equal(task.dReportingTime, ad.Configuration.ReportingTime);
                Assert.Empty(ad.Configuration.MailAddresses);
                GPCRConfigurator gp = new GPCRConfigurator();
                gp.Load(corp.ProviderReferences[2].ProviderConfiguration);
                Assert.False(gp.Configuration.EnableProvider);
                Assert.Equal(new[] { "gp@example.local" }, gp.Configuration.MailAddresses.Select(m => m.Mail));
                EXCRConfigurator ex = new EXCRConfigurator();
                ex.Load(corp.ProviderReferences[3].ProviderConfiguration);
                Assert.True(ex.Configuration.EnableProvider && ex.Configuration.UseAgents);
                Assert.Equal(new[] { "mail@example.local" }, ex.Configuration.MailAddresses.Select(m => m.Mail));
                Assert.Equal("secret", corp.AccountPassword);
                // The domain of another task keeps its configuration.
                gp.Load(domain.ProviderReferences[1].ProviderConfiguration);
                Assert.True(gp.Configuration.EnableProvider);
            }
        }

        [Fact]
        public void DeletingADomainAndRemovingTheProductStripAdcrsReferencesAndDropEmptyObjects()
        {
            using (AdcrConsole console = new AdcrConsole())
            {
                ChangeReporterConfigurator configurator = console.Install.Load();
                Folder root = configurator.Configuration.ConfigurationRoot;
                AdcrConsole.AddDomain(root, "example.local", AD, GP, EX);
                AdcrConsole.AddDomain(root, "shared.example.local", AD, "File Server Reporter", EX);
                AdcrConsole.AddDomain(root, "corp.example.local", AD, GP);
                ConsoleInstall.AddManagedObject(configurator, "Servers", GP);
                configurator.Save();

                IConsoleConfigurationSetup plugIn = console.LoadPlugIn();
                ((NCM_Synchronization)plugIn).DeleteManagedObject("example.local");
                Assert.Equal(new[] { "shared.example.local", "corp.example.local", "Servers" },
                    console.Install.Load().Configuration.ConfigurationRoot.ManagedObjects.Select(m => m.DisplayName));

                plugIn.Remove();
                List<ManagedObject> left = console.Install.Load().Configuration.ConfigurationRoot.ManagedObjects;
                Assert.Equal(new[] { "shared.example.local", "Servers" }, left.Select(m => m.DisplayName));
                Assert.Equal(new[] { "File Server Reporter" }, left[0].ProviderReferences.Select(r => r.ProviderName));
                Assert.Equal(new[] { GP }, left[1].ProviderReferences.Select(r => r.ProviderName));
            }
        }
    }
}
