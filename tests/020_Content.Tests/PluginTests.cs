using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterConfigurator.Tests;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ComputerCollectionCRProviderType;
using EllaVan.FSChangeReporterProvider;
using Microsoft.Win32;
using sessioninterfaces;
using Xunit;

namespace FSCRLib.Tests
{
    /// <summary>The console's file server provider: it keeps the managed objects of the file server type.</summary>
    public class FileServerTestProvider : LegacyTestProvider, IChangeReporterProvider
    {
        public static readonly Guid TypeGuid = new Guid("{5C70E64C-50D4-4255-A51C-32D9A9170125}");

        public new List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
        {
            get { return new List<IManagedObjectTypeDescriptor> { new IManagedObjectTypeDescriptor(TypeGuid, "File Servers", SystemIcons.Application, "File servers and shares") }; }
        }
    }

    public class PluginTests
    {
        [Fact]
        public void TheUpgradeActionsLoadedAsSetupLoadsThemTakeTheOldRepositoryAndStoreTheNewOne()
        {
            using (FscrInstall install = new FscrInstall())
            {
                string installPath = Shared_Methods.GetProviderIntallPath(eSessionProvider.FS);
                Assert.Equal(install.Folder + Path.DirectorySeparatorChar, installPath);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FSCRLib.dll"), Path.Combine(installPath, "FSCRLib.dll"));
                ObjectHandle handle = Activator.CreateInstanceFrom(Path.Combine(installPath, "FSCRLib.dll"), "NCM_Setup_Actions.NCM_Setup_Actions_Class");
                INCMProductUpgrageActions upgrade = (INCMProductUpgrageActions)handle.Unwrap();

                // the old version keeps its task settings in [application path].config
                string oldApp = install.Combine("FSCR6");
                CTaskInfo old = new CTaskInfo();
                old.strLocalSavePath = "/srv/fscr6-repository";
                old.ServerList.Add(new CTaskInfo.ServerShare("fs01", "finance"));
                File.WriteAllText(oldApp + Globals.gsConfigFileName, EllaVanLib.XmlUtility.Obj2XmlStr(old));
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(FscrInstall.ProductKey))
                    key.SetValue("EventLogOnly", "True");

                upgrade.Init("Finance", oldApp + @"\");
                Assert.False(upgrade.NeedToAskUserAboutDumpCopying);
                upgrade.PerformCopyDumpsAndExtensions("-l N", null);
                Assert.Equal("/srv/fscr6-repository", upgrade.OldRepositaryPath);
                upgrade.StoreNewRepositoryPathAndMoveProfile("/srv/repository");

                CTaskInfo stored = new CTaskInfo();
                Assert.True(CmdLineParser.ParseParams("/profile=Finance", ref stored));
                Assert.Equal("/srv/repository", stored.strLocalSavePath);
                Assert.Equal(@"fs01\finance", stored.ServerList.Single().enterName);
                Assert.Equal(CTaskInfo.ProcessingMode.EventLogOnly, stored.ProcMode);
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(FscrInstall.ProductKey))
                    Assert.Null(key.GetValue("EventLogOnly"));

                // an old task given by its command line
                upgrade.Init("Payroll", oldApp);
                upgrade.PerformCopyDumpsAndExtensions("-servers=fs02 -savepath=%2Fsrv%2Fold", null);
                Assert.Equal("/srv/old", upgrade.OldRepositaryPath);
                upgrade.StoreNewRepositoryPathAndMoveProfile("/srv/repository");
                Assert.True(CmdLineParser.ParseParams("/profile=Payroll", ref stored));
                Assert.Equal(CTaskInfo.ProcessingMode.Snapshots, stored.ProcMode);
                Assert.Equal("fs02", stored.ServerList.Single().serverName);
            }
        }

        [Fact]
        public void TheConsoleSynchronizationLoadedAsTheUpgradeLoadsItStoresATaskInTheConsoleAndRemovesIt()
        {
            using (FscrInstall install = new FscrInstall())
            using (ConsoleInstall console = new ConsoleInstall())
            {
                File.WriteAllText(Path.Combine(console.Folder, "Providers", "fscr.xml"),
                    "<Provider><ProviderName>File Server Change Reporter</ProviderName><ProviderType>" + typeof(FileServerTestProvider).FullName + "</ProviderType>" +
                    "<AssemblyName>020_Content.Tests</AssemblyName><AssemblyPath>020_Content.Tests.dll</AssemblyPath><ProviderDisplayName>File Server Change Reporter</ProviderDisplayName>" +
                    "<ProviderOrder>" + (int)eSessionProvider.FS + "</ProviderOrder><RegistryName>Test Provider</RegistryName></Provider>");
                string module = Path.Combine(Shared_Methods.GetProviderIntallPath(eSessionProvider.FS), "FSCR2ConsoleSynchronization.dll");
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FSCR2ConsoleSynchronization.dll"), module);
                ObjectHandle handle = Activator.CreateInstanceFrom(module, "EllaVan.NMCSynchronizationClass.NCM_Synchronization");
                IConsoleConfigurationSetup plugin = (IConsoleConfigurationSetup)handle.Unwrap();
                plugin.Account_Name = @"EXAMPLE\svc-fscr";
                plugin.Account_Password = "secret";

                CTaskInfo ti = new CTaskInfo();
                ti.profileName = "Finance";
                ti.strLocalSavePath = "/srv/repository";
                ti.strSmtpServer = "mail.example.com";
                ti.nSmtpPort = 2525;
                ti.iMonthsToSave = 6;
                ti.lstAdminAddrs.Add("it@example.com");
                ti.lstAdminAddrsAccess.Add("audit@example.com");
                ti.ProcMode = CTaskInfo.ProcessingMode.TransitionSE;
                ti.ServerList = CTaskInfo.ListServersFromString(new List<string> { @"fs01\finance|1|0|1|0", @"fs02\hr|1|0|0|0" });
                ((EllaVan.NMCSynchronizationClass.NCM_Synchronization)plugin).GetConf(ti);

                ChangeReporterConfigurator configurator = console.Load();
                Assert.Equal("/srv/repository", configurator.Configuration.Settings.RepositorySettings.StoreDataPath);
                Assert.Equal(6, configurator.Configuration.Settings.RepositorySettings.LongTermArchivingPeriod);
                Assert.Equal("mail.example.com", configurator.Configuration.Settings.SMTPSettings.ServerName);
                Assert.Equal(2525, configurator.Configuration.Settings.SMTPSettings.Port);
                ManagedObject finance = configurator.Configuration.ConfigurationRoot.ManagedObjects.Single();
                Assert.Equal("Finance", finance.Name);
                Assert.Equal(FileServerTestProvider.TypeGuid, new Guid(finance.TypeGUID));
                Assert.Equal("File Servers", finance.TypeName);
                Assert.Equal(@"EXAMPLE\svc-fscr", finance.AccountName);
                ProviderReference reference = finance.ProviderReferences.Single();
                Assert.Equal("File Server Change Reporter", reference.ProviderName);
                FSConfigurator fs = new FSConfigurator();
                fs.Load(reference.ProviderConfiguration);
                Assert.Equal(new[] { "it@example.com" }, fs.Configuration.MailAddresses.Select(m => m.Mail));
                Assert.Equal(new[] { "audit@example.com" }, fs.Configuration.MailReadsAddresses.Select(m => m.Mail));
                Assert.Equal(CTaskInfo.ProcessingMode.EventLogOnly, fs.Configuration.ProcMode);
                Assert.Equal(System.Windows.Forms.CheckState.Checked, fs.Configuration.ChangesReport);
                Assert.Equal(System.Windows.Forms.CheckState.Indeterminate, fs.Configuration.AccessReport);
                ComputerCollectionConfigurator shares = new ComputerCollectionConfigurator();
                shares.Load(finance.SharedProviderConfiguration);
                Assert.Equal(new[] { @"fs01\finance", @"fs02\hr" }, shares.Configuration.SharedObjects.Select(o => o.Name));
                Assert.All(shares.Configuration.SharedObjects, o => Assert.Equal(ComputerCollectionConfiguration.strTypeShare, o.Type));

                // a second run updates the same managed object
                ti.ServerList.RemoveAt(1);
                ((EllaVan.NMCSynchronizationClass.NCM_Synchronization)plugin).GetConf(ti);
                finance = console.Load().Configuration.ConfigurationRoot.ManagedObjects.Single();
                shares.Load(finance.SharedProviderConfiguration);
                Assert.Equal(new[] { @"fs01\finance" }, shares.Configuration.SharedObjects.Select(o => o.Name));

                plugin.Remove();
                Assert.Empty(console.Load().Configuration.ConfigurationRoot.ManagedObjects);
            }
        }

        [Fact]
        public void TheConsoleSynchronizationKeepsTheComputersOfTheManagedObjectsScope()
        {
            using (FscrInstall install = new FscrInstall())
            using (ConsoleInstall console = new ConsoleInstall())
            {
                File.WriteAllText(Path.Combine(console.Folder, "Providers", "fscr.xml"),
                    "<Provider><ProviderName>File Server Change Reporter</ProviderName><ProviderType>" + typeof(FileServerTestProvider).FullName + "</ProviderType>" +
                    "<AssemblyName>020_Content.Tests</AssemblyName><AssemblyPath>020_Content.Tests.dll</AssemblyPath><ProviderDisplayName>File Server Change Reporter</ProviderDisplayName>" +
                    "<ProviderOrder>" + (int)eSessionProvider.FS + "</ProviderOrder><RegistryName>Test Provider</RegistryName></Provider>");
                string module = Path.Combine(Shared_Methods.GetProviderIntallPath(eSessionProvider.FS), "FSCR2ConsoleSynchronization.dll");
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FSCR2ConsoleSynchronization.dll"), module);
                ObjectHandle handle = Activator.CreateInstanceFrom(module, "EllaVan.NMCSynchronizationClass.NCM_Synchronization");
                IConsoleConfigurationSetup plugin = (IConsoleConfigurationSetup)handle.Unwrap();
                plugin.Account_Name = @"EXAMPLE\svc-fscr";
                plugin.Account_Password = "secret";

                CTaskInfo ti = new CTaskInfo();
                ti.profileName = "Finance";
                ti.strLocalSavePath = "/srv/repository";
                ti.ServerList = CTaskInfo.ListServersFromString(new List<string> { @"fs01\finance|1|0|1|0" });
                ((EllaVan.NMCSynchronizationClass.NCM_Synchronization)plugin).GetConf(ti);

                // the console's user adds a computer to the managed object's scope
                ChangeReporterConfigurator configurator = console.Load();
                ManagedObject finance = configurator.Configuration.ConfigurationRoot.ManagedObjects.Single();
                ComputerCollectionConfigurator shares = new ComputerCollectionConfigurator();
                shares.Load(finance.SharedProviderConfiguration);
                shares.Configuration.SharedObjects.Add(new SharedObject { Name = "ws01", Type = "Computer" });
                finance.SharedProviderConfiguration = shares.Save();
                configurator.Save();

                // the next run updates the shares and keeps the computer
                ti.ServerList = CTaskInfo.ListServersFromString(new List<string> { @"fs02\hr|1|0|0|0" });
                ((EllaVan.NMCSynchronizationClass.NCM_Synchronization)plugin).GetConf(ti);
                finance = console.Load().Configuration.ConfigurationRoot.ManagedObjects.Single();
                shares.Load(finance.SharedProviderConfiguration);
                Assert.Equal(new[] { "ws01", @"fs02\hr" }, shares.Configuration.SharedObjects.Select(o => o.Name));
                Assert.Equal(new[] { "Computer", ComputerCollectionConfiguration.strTypeShare }, shares.Configuration.SharedObjects.Select(o => o.Type));
            }
        }
    }
}
