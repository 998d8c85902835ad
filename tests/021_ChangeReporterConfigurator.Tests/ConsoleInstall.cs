using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.Tests;
using EllaVanLib.TaskScheduler;
using EllaVanLib.WizardFramework;
using Microsoft.Win32;
using sessioninterfaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EllaVan.ChangeReporterConfigurator.Tests
{
    /// <summary>
    /// A console installed in a temporary folder: its product key points there, the fresh-install configuration
    /// file is in place, and the provider meta files the test writes name providers of this test assembly.
    /// </summary>
    internal sealed class ConsoleInstall : ProductInstall
    {
        public const string ConsoleKey = @"SOFTWARE\EllaVan\Management Console";
        public const string ProviderProductKey = @"SOFTWARE\EllaVan\Test Provider";

        public string ConfigFile
        {
            get { return Path.Combine(Folder, "ChangeReporterConfiguration.xml"); }
        }

        public ConsoleInstall() : base(ConsoleKey, "emc")
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Providers"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChangeReporterConfiguration.xml"), ConfigFile);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProviderProductKey))
                key.SetValue("InstallPath", AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>Writes the meta file of a provider whose class is in this test assembly.</summary>
        public void AddProvider(string name, string type, int order)
        {
            File.WriteAllText(Path.Combine(Folder, "Providers", name + ".xml"),
                "<Provider><ProviderName>" + name + "</ProviderName><ProviderType>" + type + "</ProviderType>" +
                "<AssemblyName>021_ChangeReporterConfigurator.Tests</AssemblyName><AssemblyPath>021_ChangeReporterConfigurator.Tests.dll</AssemblyPath>" +
                "<ProviderDisplayName>" + name + "</ProviderDisplayName><ProviderOrder>" + order + "</ProviderOrder>" +
                "<RegistryName>Test Provider</RegistryName></Provider>");
        }

        /// <summary>A managed object of the computer collection type, in the root folder.</summary>
        public static ManagedObject AddManagedObject(ChangeReporterConfigurator configurator, string displayName, params string[] providers)
        {
            ManagedObject managedObject = new ManagedObject
            {
                Name = ManagedObjectNameConvertor.InternalName(displayName),
                TypeGUID = "cf8c0002-b548-48ab-97d1-029bd6e4d6b4",
                TypeName = "Computer Collection"
            };
            foreach (string provider in providers)
                managedObject.ProviderReferences.Add(new ProviderReference { ProviderName = provider, ManagedObjectName = managedObject.Name, ManagedObject = managedObject });
            configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(managedObject);
            return managedObject;
        }

        public ChangeReporterConfigurator Load()
        {
            ChangeReporterConfigurator configurator = new ChangeReporterConfigurator();
            configurator.Load();
            return configurator;
        }

        public override void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(ProviderProductKey, false);
            base.Dispose();
        }
    }

    /// <summary>A provider of the older kind: no property/command protocol; the console updates its task instead.</summary>
    public class LegacyTestProvider : IChangeReporterProviderInterfaces, IChangeReporterProvider, IChangeReporterProviderType
    {
        public readonly List<IChangeReporterProviderClientProxy> TaskUpdates = new List<IChangeReporterProviderClientProxy>();
        public readonly List<EventArgs> Updates = new List<EventArgs>();

        public IChangeReporterProvider Provider { get { return this; } }
        public IChangeReporterProviderType ProviderType { get { return this; } }
        public string ProviderName { get { return GetType().Name; } }
        public string ProviderDescription { get { return "Audits the test system"; } }
        public string ProviderDisplayName { get { return "Test Change Reporter"; } }
        public Icon ProviderIcon { get { return SystemIcons.Application; } }

        public string[] ProductCodes { get { return new[] { ProductCode }; } }
        public string ProductName { get { return "EllaVan Test Change Reporter"; } }
        public int DB_productCode { get { return 77; } }
        public string ProductCode { get { return "TCR"; } }
        public int DBversion { get { return 1; } }
        public object ExternalValue { get { return null; } }
        public string DBScriptName { get { return "tcr_db.sql"; } }

        public void UpdateScheduleTask(IChangeReporterProviderClientProxy clientProxy) { TaskUpdates.Add(clientProxy); }
        public void Update(IChangeReporterProviderClientProxy clientProxy, EventArgs e) { Updates.Add(e); }
        public void Release(IChangeReporterProviderClientProxy clientProxy) { }

        public string[] ProviderTaskDescription { get { throw new NotSupportedException(); } }
        public List<WizardPage> WizardPages(WizardSheet wizard, IChangeReporterProviderClientProxy clientProxy) { throw new NotSupportedException(); }
        public string ProviderConfigStringRepresentation(IChangeReporterProviderClientProxy clientProxy) { throw new NotSupportedException(); }
        public Task ScheduleTask(IChangeReporterProviderClientProxy clientProxy) { throw new NotSupportedException(); }
        public IChangeReporterSessionProvider InitializeSessionProvider(IChangeReporterProviderClientProxy clientProxy) { throw new NotSupportedException(); }
        public void DeleteSession(IChangeReporterProviderClientProxy clientProxy, IChangeReporterSession session) { throw new NotSupportedException(); }
        public IChangeReporterSessionReportRunner InitializeSessionReportRunner(IChangeReporterProviderClientProxy clientProxy) { throw new NotSupportedException(); }
        public string ProviderTaskPanelCaption { get { throw new NotSupportedException(); } }
        public Type FormType { get { throw new NotSupportedException(); } }
        public Type ViewType { get { throw new NotSupportedException(); } }
        public List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors { get { throw new NotSupportedException(); } }
        public UserControl SessionControl { get { throw new NotSupportedException(); } }
        public UserControl QuickReportControl { get { throw new NotSupportedException(); } }
    }

    /// <summary>A provider that answers the console's commands (as 034 does) and records them.</summary>
    public class TestProvider : LegacyTestProvider, IChangeReporterProviderProperties, IProductVersion
    {
        public readonly List<ICommandInputParameter> Commands = new List<ICommandInputParameter>();

        public int MajorVersion { get { return 7; } }
        public int MinorVersion { get { return 1; } }
        public int EMCMajorVersion { get { return 7; } }
        public int EMCMinorVersion { get { return 0; } }

        public bool TryGetPropertyValue<T>(SupportedPropertiesType property, out T value)
        {
            value = default(T);
            return false;
        }

        public bool TryExecuteCommand<T>(SupportedCommandsType type, T parameters) where T : ICommandInputParameter
        {
            if (type != SupportedCommandsType.SMTPSettingsChanged && type != SupportedCommandsType.AuditArchiveSettingsChanged)
                return false;
            Commands.Add(parameters);
            return true;
        }
    }
}
