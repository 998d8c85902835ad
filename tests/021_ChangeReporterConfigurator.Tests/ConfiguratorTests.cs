using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterConfigurator.Validator;
using EllaVanLib;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using Xunit;
using TaskStatus = EllaVanLib.TaskScheduler.TaskStatus;

namespace EllaVan.ChangeReporterConfigurator.Tests
{
    public class ConfigurationStoreTests
    {
        [Fact]
        public void AManagedObjectAddedInAFolderIsFoundAfterSaveAndLoad()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                install.AddProvider("TestProvider", typeof(TestProvider).FullName, 22);
                ChangeReporterConfigurator configurator = install.Load();
                ManagedObject managedObject = ConsoleInstall.AddManagedObject(configurator, "corp/east", "TestProvider");
                managedObject.ProviderReferences[0].ProviderConfiguration = "<Servers>fs1</Servers>";
                configurator.Configuration.ConfigurationRoot.ManagedObjects.Remove(managedObject);
                Folder servers = new Folder { Name = "Servers" };
                servers.ManagedObjects.Add(managedObject);
                configurator.Configuration.ConfigurationRoot.Folders.Add(servers);
                configurator.Save();

                ChangeReporterConfigurator reloaded = install.Load();
                Folder root = reloaded.Configuration.ConfigurationRoot;
                Assert.IsType<RootFolder>(root);
                Assert.Equal("Managed Objects", root.Name);
                Assert.Equal("Servers", root.Folders.Single().Name);
                ManagedObject found = ConfigurationEnumerator.Find(reloaded.Configuration, mo => mo.DisplayName == "corp/east");
                Assert.Same(root.Folders[0].ManagedObjects.Single(), found);
                Assert.Equal("corp%2Feast", found.Name);

                ProviderReference reference = found.ProviderReferences.Single();
                Assert.Equal("<Servers>fs1</Servers>", reference.ProviderConfiguration);
                Assert.Same(found, reference.ManagedObject);
                Assert.Same(reloaded, reference.ChangeReporterConfigurator);
                Assert.Same(reloaded.ChangeReporterProviders["TestProvider"], reference.ProviderInterfaces);
                List<ProviderReference> enumerated = new List<ProviderReference>();
                ConfigurationEnumerator.Enumerate(reloaded.Configuration, (ProviderReference item) => enumerated.Add(item));
                Assert.Same(reference, enumerated.Single());
            }
        }

        [Fact]
        public void EmptyAndDuplicateNamesAreRefused()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                ChangeReporterConfigurator configurator = install.Load();
                Folder servers = new Folder { Name = "Servers" };
                configurator.Configuration.ConfigurationRoot.Folders.Add(servers);
                ManagedObject managedObject = ConsoleInstall.AddManagedObject(configurator, "corp/east");
                configurator.Configuration.ConfigurationRoot.ManagedObjects.Remove(managedObject);
                servers.ManagedObjects.Add(managedObject);

                Assert.Equal("The managed object name cannot be empty.",
                    Assert.Throws<ArgumentException>(() => ManagedObjectNameValidator.ValidateName(configurator.Configuration, " ")).Message);
                Assert.Equal("A managed object with this name already exists.",
                    Assert.Throws<ArgumentException>(() => ManagedObjectNameValidator.ValidateName(configurator.Configuration, "CORP/East")).Message);
                ManagedObjectNameValidator.ValidateName(configurator.Configuration, "corp/west");

                Assert.True(configurator.Configuration.ConfigurationRoot.IsFolderExists("servers"));
                Assert.False(configurator.Configuration.ConfigurationRoot.IsFolderExists("Workstations"));
            }
        }

        [Fact]
        public void AccountPasswordsAreKeptEncryptedInTheConfigurationAndReadBack()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                install.AddProvider("TestProvider", typeof(TestProvider).FullName, 22);
                ChangeReporterConfigurator configurator = install.Load();
                ScheduleSettings schedule = configurator.Configuration.Settings.ScheduleSettings;
                schedule.AccountName = @"CORP\reports";
                // The second copy, in the LSA private data, is a Windows step.
                Assert.IsType<DllNotFoundException>(Record.Exception(() => schedule.AccountPassword = AD_Utils.EncodeString("Report-Pa55")));
                ManagedObject own = ConsoleInstall.AddManagedObject(configurator, "own account", "TestProvider");
                own.UseDefaultAccount = false;
                own.AccountName = @"CORP\auditor";
                own.AccountPassword = "Audit-Pa55";
                ConsoleInstall.AddManagedObject(configurator, "default account", "TestProvider");
                configurator.Save();

                string xml = File.ReadAllText(install.ConfigFile);
                Assert.DoesNotContain("Audit-Pa55", xml);
                Assert.DoesNotContain(AD_Utils.EncodeString("Report-Pa55"), xml);
                ChangeReporterConfigurator reloaded = install.Load();
                ManagedObject ownBack = ConfigurationEnumerator.Find(reloaded.Configuration, mo => mo.DisplayName == "own account");
                ManagedObject defaultBack = ConfigurationEnumerator.Find(reloaded.Configuration, mo => mo.DisplayName == "default account");
                Assert.Equal(@"CORP\auditor", ownBack.CurrentAccountName);
                Assert.Equal("Audit-Pa55", ownBack.CurrentAccountPassword);
                Assert.Equal(@"CORP\reports", defaultBack.CurrentAccountName);
                Assert.Equal("Report-Pa55", defaultBack.CurrentAccountPassword);
            }
        }
    }

    public class ProviderCatalogueTests
    {
        [Fact]
        public void TheProvidersOfTheMetaFilesAreLoadedAndTheirInterfacesReached()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                install.AddProvider("TestProvider", typeof(TestProvider).FullName, 22);
                install.AddProvider("LegacyTestProvider", typeof(LegacyTestProvider).FullName, 26);
                ChangeReporterConfigurator configurator = install.Load();

                Assert.Equal(22, configurator.MetaProviders["TestProvider"].ProviderOrder);
                Assert.True(((IChangeReporterConfigurator)configurator).MetaProviders.ContainsKey("LegacyTestProvider"));
                Assert.IsType<TestProvider>(configurator.ChangeReporterProviders["TestProvider"]);
                Assert.IsType<LegacyTestProvider>(configurator.Provider("LegacyTestProvider"));
                Assert.NotNull(configurator.ProviderInterfaces<IChangeReporterProviderProperties>("TestProvider"));
                Assert.Null(configurator.ProviderInterfaces<IChangeReporterProviderProperties>("LegacyTestProvider"));

                ProviderReference reference = new ProviderReference { ProviderName = "LegacyTestProvider" };
                Assert.True(ProviderChecker.IsInstalled(reference));
                Assert.Equal("Test Change Reporter", reference.ProviderDisplayName);
                Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, ProviderInstallPathAccessor.InstallPath(reference));
                Assert.True(reference.SupportsInterface<IChangeReporterProvider>());
                Assert.False(reference.SupportsInterface<IProductVersion>());
                Assert.Throws<InvalidCastException>(() => reference.SupportedInterface<IProductVersion>());
            }
        }

        [Fact]
        public void AProviderThatDoesNotLoadIsReportedAndCountsAsNotInstalled()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                install.AddProvider("TestProvider", typeof(TestProvider).FullName, 22);
                install.AddProvider("RemovedProvider", "EllaVan.RemovedProvider.ChangeReporterProvider", 7);
                ChangeReporterConfigurator configurator = install.Load();

                ProviderErrorException error = configurator.NoCriticalErrors.Select(item => item.Exception).OfType<ProviderErrorException>().Single();
                Assert.Equal("RemovedProvider", error.ProviderName);
                Assert.True(configurator.MetaProviders.ContainsKey("RemovedProvider"));
                Assert.Null(configurator.ProviderInterfaces("RemovedProvider"));

                ManagedObject managedObject = ConsoleInstall.AddManagedObject(configurator, "corp.local", "RemovedProvider", "TestProvider", "UnknownProvider");
                Assert.Equal(new[] { "TestProvider" }, ProviderChecker.GetInstalledProviderReferences(managedObject.ProviderReferences).Select(item => item.ProviderName));
                List<string> enumerated = new List<string>();
                ConfigurationEnumerator.Enumerate(configurator.Configuration, (ProviderReference item) => enumerated.Add(item.ProviderName));
                Assert.Equal(new[] { "TestProvider" }, enumerated);
            }
        }

        [Fact]
        public void WithoutTheProvidersFolderTheConfigurationDoesNotLoad()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                Directory.Delete(Path.Combine(install.Folder, "Providers"));
                ProvidersNotFoundException error = Assert.Throws<ProvidersNotFoundException>(() => install.Load());
                Assert.Equal("Cannot find the data providers of the console: the providers folder does not exist.", error.Message);
                Assert.IsType<DirectoryNotFoundException>(error.InnerException);
            }
        }
    }

    public class CommonSettingsTests
    {
        [Fact]
        public void SmtpAndAuditArchiveSettingsArePushedToTheProviders()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                install.AddProvider("TestProvider", typeof(TestProvider).FullName, 22);
                install.AddProvider("LegacyTestProvider", typeof(LegacyTestProvider).FullName, 26);
                ChangeReporterConfigurator configurator = install.Load();
                ManagedObject managedObject = ConsoleInstall.AddManagedObject(configurator, "corp.local", "TestProvider", "LegacyTestProvider");
                SMTPSettings smtp = configurator.Configuration.Settings.SMTPSettings;
                smtp.ServerName = "mail.corp.local";
                smtp.Port = 587;
                smtp.FromAddress = "emc@corp.local";
                smtp.UseSmtpAuthChecked = true;
                smtp.UserName = "emc";
                smtp.FIPSUnencryptedUserPassword = "Smtp-Pa55";
                smtp.UseSSL = true;
                RepositorySettings archive = configurator.Configuration.Settings.RepositorySettings;
                archive.StoreDataPath = "/srv/archive";
                archive.LongTermArchivingPeriod = 12;
                archive.SessionRetension = 30;

                UpdateCommonSettingsEventPublisher.UpdateSMTPSettings(configurator);
                UpdateCommonSettingsEventPublisher.UpdateAuditArchiveSettings(configurator);

                TestProvider provider = (TestProvider)configurator.ChangeReporterProviders["TestProvider"];
                SMTPSettingsChangedParameter sent = (SMTPSettingsChangedParameter)provider.Commands[0];
                Assert.Same(managedObject.ProviderReferences[0], sent.ProviderProxy);
                Assert.Equal(new object[] { "mail.corp.local", 587, "emc@corp.local", true, true, false, "emc", "Smtp-Pa55" },
                    new object[] { sent.Server, sent.Port, sent.SenderAddress, sent.UseAuthentication, sent.UseSSL, sent.UseSSLImplicit, sent.UserName, sent.Password });
                AuditArchiveSettingsChangedParameter archived = (AuditArchiveSettingsChangedParameter)provider.Commands[1];
                Assert.Equal(new object[] { "/srv/archive", true, 12, 30 },
                    new object[] { archived.Path, archived.Enabled, archived.AuditDataRetentionPeriod, archived.SessionRetentionPeriod });

                // A provider without the command protocol re-saves its task, and is given the archive settings.
                LegacyTestProvider legacy = (LegacyTestProvider)configurator.ChangeReporterProviders["LegacyTestProvider"];
                Assert.Equal(new[] { managedObject.ProviderReferences[1], managedObject.ProviderReferences[1] }, legacy.TaskUpdates);
                UpdateEventArgs update = (UpdateEventArgs)legacy.Updates.Single();
                Assert.Equal(UpdateActionReference.Repository, update.UpdateActionReference);
                Assert.Same(archive, update.Tag);
            }
        }
    }

    public class RegistrySettingsTests
    {
        private const string DatabaseSettings = "Database Settings";

        [Fact]
        public void SqlReportingSettingsAreKeptInTheRegistryAndReadBack()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                install.AddProvider("TestProvider", typeof(TestProvider).FullName, 22);
                try
                {
                    SQLReportingSettingsRegistryManager console = new SQLReportingSettingsRegistryManager(ConfigurationSettings.EllaVanManagamentConsoleName, DatabaseSettings);
                    console.Save(new SQLReportingSettings
                    {
                        SQLReportingEnabled = true, SQLServer = @"sql1\EV", DataBase = "EllaVan_Console", SRSReportServer = "http://sql1/ReportServer",
                        SRSReportManager = "http://sql1/Reports", IsIntegratedSecurityEnabled = false, User = "sa", Password = "Sql-Pa55", OverwriteDataSource = false
                    });
                    string stored = (string)DB_Utils.GetRegistryDBSetting(DatabaseSettings, ConfigurationSettings.EllaVanManagamentConsoleName, "password");
                    Assert.NotEqual("Sql-Pa55", stored);
                    Assert.Equal("Sql-Pa55", AD_Utils.DecodeString(stored));
                    Assert.False(console.Load().OverwriteDataSource);

                    ChangeReporterConfigurator configurator = install.Load();
                    SQLReportingSettings defaults = configurator.Configuration.Settings.SQLReportingSettings;
                    Assert.Equal(new object[] { true, @"sql1\EV", "http://sql1/Reports", false, "sa", "Sql-Pa55" },
                        new object[] { defaults.SQLReportingEnabled, defaults.SQLServer, defaults.SRSReportManager, defaults.IsIntegratedSecurityEnabled, defaults.User, defaults.Password });

                    // A provider reference keeps its own settings under its product code and managed object, written as they change.
                    ProviderReference reference = ConsoleInstall.AddManagedObject(configurator, "corp.local", "TestProvider").ProviderReferences[0];
                    reference.SQLReportingSettings.SQLServer = "sql2";
                    reference.SQLReportingSettings.Password = "Mo-Pa55";
                    SQLReportingSettings own = ManagedObjectDatabaseSettingsPathAccessor.RegistryController("corp.local", "TCR").Settings;
                    Assert.Equal("sql2", own.SQLServer);
                    Assert.Equal("Mo-Pa55", own.Password);
                    reference.UseDefaultSQLReportingSettings = false;
                    Assert.Equal("sql2", reference.CurrentSQLReportingSettings.SQLServer);
                    reference.UseDefaultSQLReportingSettings = true;
                    Assert.Equal(@"sql1\EV", reference.CurrentSQLReportingSettings.SQLServer);

                    SQLRetensionSettings retention = new SQLRetensionSettings(@"TCR\corp.local", DatabaseSettings);
                    Assert.Equal(new object[] { false, 5 }, new object[] { retention.RetensionEnabled, retention.StoreDays });
                    retention.RetensionEnabled = true;
                    retention.StoreDays = 9;
                    Assert.Equal(new SQLRetensionSettings(@"TCR\corp.local", DatabaseSettings), retention);
                    Assert.Equal(9, new SQLRetensionSettings(@"TCR\corp.local", DatabaseSettings).StoreDays);
                }
                finally
                {
                    string databaseKey = DB_Utils.GetWorkedRegistryKey("Management Console", DatabaseSettings, false).Name.Substring(@"HKEY_LOCAL_MACHINE\".Length);
                    string ellaVanKey = databaseKey.Substring(0, databaseKey.Length - @"\Management Console\Database Settings".Length);
                    Registry.LocalMachine.DeleteSubKeyTree(databaseKey, false);
                    Registry.LocalMachine.DeleteSubKeyTree(ellaVanKey + @"\TCR", false);
                }
            }
        }
    }

    public class ScheduledTaskTests
    {
        [Fact]
        public void LoadGoesOnWhenTheReportDeliveryTaskCannotBeReached()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                ChangeReporterConfigurator configurator = install.Load();
                Assert.Single(configurator.NoCriticalErrors.Select(item => item.Exception).OfType<TaskErrorException>());
                Assert.Equal(Path.Combine(install.Folder, "Repository"), configurator.Configuration.Settings.RepositorySettings.StoreDataPath);
            }
        }

        [Fact]
        public void TaskSchedulerStatesAndProviderTaskStatusesMapBothWays()
        {
            Assert.Equal(TaskStatus.STH_TASK_RUNNING, ProviderTaskSettings.ConvertTaskStateToStatus(TaskState.Running));
            Assert.Equal(TaskStatus.STH_TASK_DISABLED, ProviderTaskSettings.ConvertTaskStateToStatus(TaskState.Disabled));
            Assert.Equal(TaskStatus.STH_TASK_READY, ProviderTaskSettings.ConvertTaskStateToStatus(TaskState.Queued));
            Assert.Equal(TaskState.Ready, ProviderTaskSettings.ConvertTaskStatusToState(TaskStatus.STH_TASK_COMPLETED));
            Assert.Equal(TaskState.Running, ProviderTaskSettings.ConvertTaskStatusToState(TaskStatus.STH_TASK_RUNNING));
            Assert.Equal(TaskState.Unknown, ProviderTaskSettings.ConvertTaskStatusToState(TaskStatus.STH_TASK_NOT_READY));
        }
    }
}
