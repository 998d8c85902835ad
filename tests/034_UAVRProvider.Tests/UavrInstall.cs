using System;
using System.IO;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.ManagedObjectTypes;
using Microsoft.Win32;

namespace EllaVan.UAVRProvider.Tests
{
    /// <summary>
    /// The console installed in a temporary folder with the UAVR provider installed as README says: its meta file in the
    /// console's Providers folder and its product key naming the folder of its assembly.
    /// </summary>
    internal sealed class UavrInstall : IDisposable
    {
        public const string ProductKey = @"SOFTWARE\EllaVan\User Activity Video Reporter";
        public const string Provider = "User Activity Video Reporter";
        public const string Lab = ConsoleInstall.Root + "/Managed Objects/lab";
        public readonly ConsoleInstall Console = new ConsoleInstall();

        public UavrInstall(bool withManagedObject = true)
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UAVRProvider.xml"), Path.Combine(Console.Folder, "Providers", "UAVRProvider.xml"));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                key.SetValue("InstallPath", AppDomain.CurrentDomain.BaseDirectory);
                key.SetValue("InstallDate", "2026-12-01");
            }
            if (withManagedObject)
                Console.Configure(configurator =>
                {
                    var managedObject = new ManagedObject { Name = "lab", TypeGUID = ManagedObjectGUID.ComputerCollectionGuid.ToString(), TypeName = "Computer Collection" };
                    managedObject.ProviderReferences.Add(new ProviderReference { ProviderName = Provider, ManagedObjectName = "lab", ManagedObject = managedObject });
                    configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(managedObject);
                });
        }

        public ProviderReference SavedReference()
        {
            foreach (ManagedObject managedObject in Console.Saved().ConfigurationRoot.ManagedObjects)
                foreach (ProviderReference reference in managedObject.ProviderReferences)
                    if (reference.ProviderName == Provider)
                        return reference;
            return null;
        }

        public void Dispose()
        {
            Console.Dispose();
            Registry.LocalMachine.DeleteSubKeyTree(ProductKey, false);
            // The SQL retention settings of "lab" (045's DbSettings keeps them under the product's database key).
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node\EllaVan\User Activity Video Reporter", false);
        }
    }
}
