using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using CRVMLib;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterConfigurator.Tests;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.NMCSynchronizationClass;
using EllaVan.VMI3ChangeReporterProvider;
using EllaVanLib.DataBase.CRVM;
using Xunit;

namespace CRVM.Tests
{
    /// <summary>The console's VMware provider: it keeps the managed objects of the virtual server type.</summary>
    public class VmwareTestProvider : LegacyTestProvider, IChangeReporterProvider
    {
        public new List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
        {
            get { return new List<IManagedObjectTypeDescriptor> { new IManagedObjectTypeDescriptor(EllaVan.ManagedObjectTypes.ManagedObjectGUID.VirtualServerGuid, "Virtual Server", SystemIcons.Application, "VMware server") }; }
        }
    }

    public class SynchronizationAndRulesTests
    {
        [Fact]
        public void TheTaskSettingsGoIntoTheConsoleAsAVirtualServerWithTheVmwareProviderAndLeaveAgain()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                File.WriteAllText(Path.Combine(install.Folder, "Providers", "vmware.xml"),
                    "<Provider><ProviderName>Change Reporter for VI3</ProviderName><ProviderType>" + typeof(VmwareTestProvider).FullName + "</ProviderType>" +
                    "<AssemblyName>006_CRVM.Tests</AssemblyName><AssemblyPath>006_CRVM.Tests.dll</AssemblyPath><ProviderDisplayName>VMware Change Reporter</ProviderDisplayName>" +
                    "<ProviderOrder>10</ProviderOrder><RegistryName>Test Provider</RegistryName></Provider>");
                NCM_Synchronization synchronization = new NCM_Synchronization { AccountName = @"EXAMPLE\svc-crvm", Accpass = "secret" };
                synchronization.ProcessStoringConfiguration();

                ChangeReporterConfigurator configurator = install.Load();
                ManagedObject server = configurator.Configuration.ConfigurationRoot.ManagedObjects.Single();
                Assert.Equal(EllaVan.ManagedObjectTypes.ManagedObjectGUID.VirtualServerGuid.ToString(), server.TypeGUID);
                Assert.Equal(@"EXAMPLE\svc-crvm", server.AccountName);
                ProviderReference reference = server.ProviderReferences.Single();
                Assert.Equal("Change Reporter for VI3", reference.ProviderName);
                VMICRConfigurator provider = new VMICRConfigurator();
                provider.Load(reference.ProviderConfiguration);
                // No Task Scheduler here: the settings are those of the default task.
                CTaskInfo task = new CTaskInfo();
                Assert.Equal(task.strDomainName, provider.Configuration.VM_URL);
                Assert.Equal(task.strSavePath, configurator.Configuration.Settings.RepositorySettings.StoreDataPath);
                Assert.Equal(task.iMonthsToSave, configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod);
                Assert.Equal(task.nSmtpPort, configurator.Configuration.Settings.SMTPSettings.Port);

                synchronization.DeleteManagedObject(server.Name);
                Assert.Empty(install.Load().Configuration.ConfigurationRoot.ManagedObjects);
            }
        }

        [Fact]
        public void TheComparisonReportsTrackedPropertiesByTheirNamesAndSkipsThoseThatDependOnATemplate()
        {
            using (Crvm crvm = new Crvm())
            {
                Crvm.WriteSnapshot(crvm.Folder, Crvm.First,
                    @"\group-v3\vm-10;\vm\web01;name=web01;parent=group-v3;config.template=False;config.hardware.numCPU=2;objectType=VirtualMachine;",
                    @"\group-v3\vm-11;\vm\gold;name=gold;config.template=True;config.hardware.device[Hard disk 1 VirtualDisk].capacityInKB=1024;objectType=VirtualMachine;",
                    @"\group-v3\vm-13;\vm\old;name=old;objectType=VirtualMachine;");
                Crvm.WriteSnapshot(crvm.Folder, Crvm.Second,
                    @"\group-v3\vm-10;\vm\web01;name=web01;parent=group-v9;config.template=True;config.hardware.numCPU=4;objectType=VirtualMachine;",
                    @"\group-v3\vm-11;\vm\gold;name=gold;config.template=True;config.hardware.device[Hard disk 1 VirtualDisk].capacityInKB=2048;objectType=VirtualMachine;");
                string first = Path.Combine(crvm.Folder, Crvm.SnapshotFileName(Crvm.First));
                string second = Path.Combine(crvm.Folder, Crvm.SnapshotFileName(Crvm.Second));

                CRVMChanges changes = new CRVMChanges();
                new global::CRVM.CRVMChangeBuilder().BuildConfigurationInfo(second, changes);
                Assert.Equal(2, ((Dictionary<string, CRVMObject>)changes.conf_info["VirtualMachine"]).Count);
                new global::CRVM.CRVMChangeBuilder().Compare(first, second, changes);

                Assert.Equal(new[] { @"Changed \vm\web01", @"Removed \vm\old" },
                    changes.changes.Cast<CRVMChangeElem>().Select(c => c.ctChangeType + " " + c.strObjectPath).OrderBy(c => c));
                CRVMChangeElem web = changes.changes.Cast<CRVMChangeElem>().First(c => c.strObjectPath == @"\vm\web01");
                Assert.Equal(new[] { "CPUs 2 4", "Template False True" },
                    web.arrDetails.Cast<CRVMChangeDetails>().Select(d => d.strPropName + " " + d.strOldVal + " " + d.strNewVal).OrderBy(d => d));
                Assert.Equal(1, changes.modified);
                Assert.Equal(1, changes.removed);
            }
        }

        [Fact]
        public void TheCommandLineKeepsValuesWithSpacesAndThePasswordEncodedAndRefusesUnknownOrBadOptions()
        {
            CTaskInfo task = new CTaskInfo { strDomainName = "vc.example.local", upass = "p@ss word", strSavePath = @"C:\Change Reports" };
            string commandLine = CmdLineParser.GenerateCmdLine(task);
            Assert.DoesNotContain("p@ss", commandLine);
            Assert.Equal(11, commandLine.Split(' ').Length);
            CTaskInfo parsed = new CTaskInfo();
            Assert.True(CmdLineParser.ParseParams(commandLine, parsed));
            Assert.Equal("p@ss word", parsed.upass);
            Assert.Equal(@"C:\Change Reports", parsed.strSavePath);

            Assert.False(CmdLineParser.ParseParams("-smtpport=twenty", new CTaskInfo()));
            Assert.False(CmdLineParser.ParseParams("-vcserver=x -colour=blue", new CTaskInfo()));
            Assert.False(CmdLineParser.ParseParams("vcserver=x", new CTaskInfo()));
        }
    }
}
