using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.Tests;
using sessioninterfaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EllaVan.NMCSynchronizationClass.Tests
{
    /// <summary>
    /// The ELM console synchronization, loaded as the upgrade runner 039 loads it, on a console configuration (021)
    /// installed in a temporary folder that knows the ELM provider and one other provider.
    /// </summary>
    public sealed class ConsoleSynchronizationTests : IDisposable
    {
        private const string ConsoleKey = @"SOFTWARE\EllaVan\Management Console";
        private const string ComputerCollection = "cf8c0002-b548-48ab-97d1-029bd6e4d6b4";
        private readonly ProductInstall console = new ProductInstall(ConsoleKey, "emc");

        public ConsoleSynchronizationTests()
        {
            Directory.CreateDirectory(console.Combine("Providers"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChangeReporterConfiguration.xml"), console.Combine("ChangeReporterConfiguration.xml"));
            AddProvider("ELM", (int)eSessionProvider.ELM);
            AddProvider("FSCR", (int)eSessionProvider.FS);

            ChangeReporterConfigurator.ChangeReporterConfigurator configurator = Load();
            AddManagedObject(configurator, "corp/east", ComputerCollection, "ELM", "FSCR");
            AddManagedObject(configurator, "web", ComputerCollection, "ELM");
            AddManagedObject(configurator, "corp.local", "00000000-0000-0000-0000-000000000000", "ELM");
            configurator.Save();
        }

        private void AddProvider(string name, int order)
        {
            File.WriteAllText(console.Combine("Providers", name + ".xml"),
                "<Provider><ProviderName>" + name + "</ProviderName><ProviderType>Missing." + name + "</ProviderType><AssemblyName>" + name +
                "</AssemblyName><AssemblyPath>" + name + ".dll</AssemblyPath><ProviderDisplayName>" + name + "</ProviderDisplayName><ProviderOrder>" +
                order + "</ProviderOrder><RegistryName>" + name + "</RegistryName></Provider>");
        }

        private static void AddManagedObject(ChangeReporterConfigurator.ChangeReporterConfigurator configurator, string displayName, string type, params string[] providers)
        {
            ManagedObject managedObject = new ManagedObject { Name = ManagedObjectNameConvertor.InternalName(displayName), TypeGUID = type, TypeName = type };
            foreach (string provider in providers)
                managedObject.ProviderReferences.Add(new ProviderReference { ProviderName = provider, ManagedObjectName = managedObject.Name, ManagedObject = managedObject });
            configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(managedObject);
        }

        private static ChangeReporterConfigurator.ChangeReporterConfigurator Load()
        {
            ChangeReporterConfigurator.ChangeReporterConfigurator configurator = new ChangeReporterConfigurator.ChangeReporterConfigurator();
            configurator.Load();
            return configurator;
        }

        private static string[] Providers(string displayName)
        {
            ManagedObject managedObject = Load().Configuration.ConfigurationRoot.ManagedObjects.SingleOrDefault(mo => mo.DisplayName == displayName);
            return managedObject == null ? null : managedObject.ProviderReferences.Select(r => r.ProviderName).ToArray();
        }

        private static IConsoleConfigurationSetup LoadPlugIn()
        {
            string assembly = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EllaVan.NCMSynchronizationClass.dll");
            return (IConsoleConfigurationSetup)Activator.CreateInstanceFrom(assembly, "EllaVan.NMCSynchronizationClass.NCM_Synchronization").Unwrap();
        }

        [Fact]
        public void RemoveTakesTheElmProviderOffTheComputerCollectionsAndDropsTheOnesLeftEmpty()
        {
            LoadPlugIn().Remove();

            Assert.Equal(new[] { "FSCR" }, Providers("corp/east"));
            Assert.Null(Providers("web"));
            Assert.Equal(new[] { "ELM" }, Providers("corp.local"));
        }

        [Fact]
        public void DeleteManagedObjectTakesTheElmProviderOffOneComputerCollection()
        {
            // not part of the interface: the plug-in's own public method
            dynamic plugIn = LoadPlugIn();
            plugIn.DeleteManagedObject(Shared_Methods.ConvertNormalToEncodedManObjName("corp/east"));
            Assert.Equal(new[] { "FSCR" }, Providers("corp/east"));
            Assert.Equal(new[] { "ELM" }, Providers("web"));

            plugIn.DeleteManagedObject("web");
            Assert.Null(Providers("web"));
            Assert.Equal(new[] { "ELM" }, Providers("corp.local"));
        }

        [Fact]
        public void StoringTheConfigurationStopsAtTheTaskLookupWithoutTheTaskScheduler()
        {
            IConsoleConfigurationSetup plugIn = LoadPlugIn();
            string before = File.ReadAllText(console.Combine("ChangeReporterConfiguration.xml"));
            plugIn.ProcessStoringConfiguration();
            Assert.Equal(before, File.ReadAllText(console.Combine("ChangeReporterConfiguration.xml")));

            // with the account set, it looks up the ELM task for its profile: there is no task here, so no profile
            plugIn.Account_Name = "CORP\\elm";
            plugIn.Account_Password = "secret";
            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            try
            {
                plugIn.ProcessStoringConfiguration();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("ProcessStoringConfiguration - profile name is empty", trace.ToString());
            Assert.Equal(before, File.ReadAllText(console.Combine("ChangeReporterConfiguration.xml")));
        }

        public void Dispose()
        {
            console.Dispose();
        }
    }
}
