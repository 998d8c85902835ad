using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterConfigurator.Tests;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;
using Microsoft.Win32;
using sessioninterfaces;
using sessioninterfaces.Tests;
using Xunit;

namespace SetupActions.Tests
{
    /// <summary>The console's Password Expiration Notifier provider: it keeps the managed objects of the PEN domain type.</summary>
    public class PenTestProvider : LegacyTestProvider, IChangeReporterProvider
    {
        public const string TypeGuid = "{0254941E-2DE9-4a09-8C2A-108D0323629A}";

        public new List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
        {
            get { return new List<IManagedObjectTypeDescriptor> { new IManagedObjectTypeDescriptor(new Guid(TypeGuid), "Domain", SystemIcons.Application, "PEN domain") }; }
        }
    }

    /// <summary>The console's VMware provider, as 007's plug-in finds it.</summary>
    public class VmwareTestProvider : LegacyTestProvider, IChangeReporterProvider
    {
        public new List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
        {
            get { return new List<IManagedObjectTypeDescriptor> { new IManagedObjectTypeDescriptor(EllaVan.ManagedObjectTypes.ManagedObjectGUID.VirtualServerGuid, "Virtual Server", SystemIcons.Application, "VMware server") }; }
        }
    }

    /// <summary>
    /// Runs the upgrade runner from its start (UpgradeRunner.Main with the setup's verb and provider id) against a
    /// console installed in a temporary folder; the console's invoker is a script that records how it was started.
    /// </summary>
    public class UpgradeRunnerTests : IDisposable
    {
        private const string ProductsKey = @"SOFTWARE\EllaVan\";

        /// <summary>ETP, then the products whose console synchronization plug-in is built.</summary>
        private static readonly eSessionProvider[] Products = { eSessionProvider.ETP, eSessionProvider.Active_Directory, eSessionProvider.VM, eSessionProvider.ELM, eSessionProvider.FS, eSessionProvider.MetaPENProvider };
        private static readonly Assembly Program = Assembly.Load("SetupActions");
        private readonly ConsoleInstall install = new ConsoleInstall();
        private readonly string shared;
        private readonly List<string> trace = new List<string>();
        private readonly TraceListener listener;

        public UpgradeRunnerTests()
        {
            shared = Path.Combine(install.Folder, "shared");
            Directory.CreateDirectory(shared);
            string invoker = Path.Combine(shared, "EMC_CMDInvoker.exe");
            File.WriteAllText(invoker, "#!/bin/sh\necho \"$PWD|$*\" >> \"" + InvokedFile + "\"\n");
            Process.Start("chmod", "+x \"" + invoker + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("EMC_SharedPath", shared);
            listener = new Recorder(trace);
            Trace.Listeners.Add(listener);
        }

        private string InvokedFile
        {
            get { return Path.Combine(install.Folder, "invoked.txt"); }
        }

        public void Dispose()
        {
            Trace.Listeners.Remove(listener);
            foreach (eSessionProvider product in Products)
                Registry.LocalMachine.DeleteSubKeyTree(ProductsKey + Shared_Methods.GetProviderProductCode(product), false);
            install.Dispose();
        }

        private static int Main(params string[] args)
        {
            return (int)Program.EntryPoint.Invoke(null, new object[] { args });
        }

        /// <summary>The product's install folder (its product key's InstallPath) is the tests' folder, which holds the plug-ins.</summary>
        private static void InstallProduct(eSessionProvider product, string libName)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductsKey + Shared_Methods.GetProviderProductCode(product)))
            {
                key.SetValue("InstallPath", AppDomain.CurrentDomain.BaseDirectory);
                if (libName != null)
                    key.SetValue("LibName", libName);
            }
        }

        private void AddMetaProvider(string name, Type type, eSessionProvider order)
        {
            File.WriteAllText(Path.Combine(install.Folder, "Providers", name + ".xml"),
                "<Provider><ProviderName>" + name + "</ProviderName><ProviderType>" + type.FullName + "</ProviderType>" +
                "<AssemblyName>039_SetupActions.Tests</AssemblyName><AssemblyPath>039_SetupActions.Tests.dll</AssemblyPath>" +
                "<ProviderDisplayName>" + name + "</ProviderDisplayName><ProviderOrder>" + (int)order + "</ProviderOrder>" +
                "<RegistryName>Test Provider</RegistryName></Provider>");
        }

        /// <summary>UpgradeRunner.InitConfigLogon: how the upgrade loads a provider's synchronization plug-in and runs it.</summary>
        private static bool InitConfigLogon(eSessionProvider provider, int action, string account, string password, bool logonAsSystem)
        {
            MethodInfo method = Program.GetType("UpgradeRunner").GetMethod("InitConfigLogon", BindingFlags.NonPublic | BindingFlags.Static);
            Type actionType = Program.GetType("UpgradeRunner+ConfigAction");
            return (bool)method.Invoke(null, new object[] { provider, Enum.ToObject(actionType, action), account, password, logonAsSystem, string.Empty });
        }

        [Fact]
        public void InstallRunsTheConsoleInvokerOnItsInstallActionsAndExits4WithoutTheConsole()
        {
            Assert.Equal(0, Main("install", "15"));
            Assert.Equal(install.Folder + "|" + Path.Combine(install.Folder, "SessionInterfaces.InstallActions.dll") + " /upgrade 1004", File.ReadAllText(InvokedFile).Trim());

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ConsoleInstall.ConsoleKey))
                key.DeleteValue("InstallPath");
            File.Delete(InvokedFile);
            Assert.Equal(4, Main("inst"));
            Assert.False(File.Exists(InvokedFile));
        }

        [Fact]
        public void OptimizeAndCheckDotnetGiveTheConsolesSecretToTheLsaAndGoOnWhenItCannotBeStored()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EllaVan.ChangeReporterConfigurator.dll"), install.Combine("EllaVan.ChangeReporterConfigurator.dll"));
            // The program as setup starts it; Mono traces the exception where the LSA call (advapi32) stops.
            ProcessStartInfo start = new ProcessStartInfo("mono", "--trace=E:System.DllNotFoundException \"" + Program.Location + "\" CheckDotnet") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process run = Process.Start(start))
            {
                Assert.Contains("at EllaVanLib.LSA_Utils.SavePrivateData", run.StandardOutput.ReadToEnd());
                run.WaitForExit();
                Assert.Equal(0, run.ExitCode);
            }
            Assert.False(File.Exists(InvokedFile));
            Assert.Equal(0, Main("optimize", "15"));
            Assert.EndsWith(" /upgrade 1004 OPTIMIZE", File.ReadAllText(InvokedFile).Trim());
        }

        [Fact]
        public void ChangeCredentialsLoadsTheSynchronizationModuleOfEtp()
        {
            Assert.Equal(0, Main("changecredentials", "15"));
            Assert.Contains("Process result False", trace);

            trace.Clear();
            InstallProduct(eSessionProvider.ETP, "PEN2ConsoleSynchronization.dll");
            Assert.Equal(0, Main("changecredentials", "15"));
            Assert.Contains("Process result True", trace);
        }

        [Fact]
        public void UpgradeWaitsForTheConsoleToolThenAsksTheAccountOfTheMainTask()
        {
            Assert.Equal(3, Main("upgrade", "12"));

            string tool = Path.Combine(install.Folder, "EMCConsole.CommonTool");
            File.Copy("/bin/sleep", tool);
            Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
            using (Process console = Process.Start(tool, "60"))
            {
                try
                {
                    string caption = null, message = null;
                    int result = 0;
                    new DialogWatcher().Run(() => result = Main("upgrade", "12"), form =>
                    {
                        CredentialFormOnePass credentials = (CredentialFormOnePass)form;
                        caption = form.Text;
                        message = form.Controls[0].Text;
                        credentials.ctrlUserName.Text = @"EXAMPLE\svc-ncm";
                        credentials.ctrlPasswd.Text = "secret";
                        form.DialogResult = DialogResult.OK;
                    });
                    Assert.Equal(0, result);
                    Assert.Equal("NCM", caption);
                    Assert.Equal("Enter the account that runs the scheduled tasks of NCM.", message);
                    Assert.Equal(@"EXAMPLE\svc-ncm", SetupActionMethods.props._accNameMainTask);
                    Assert.Equal("secret", SetupActionMethods.props._passMainTask);
                }
                finally
                {
                    console.Kill();
                }
            }
        }

        [Fact]
        public void ThePenPluginLoadedAsTheUpgradeLoadsItStoresTheDomainInTheConsoleAndRemovesIt()
        {
            InstallProduct(eSessionProvider.MetaPENProvider, null);
            AddMetaProvider(PenCommon.Consts.DefaultProviderDisplayName, typeof(PenTestProvider), eSessionProvider.MetaPENProvider);
            AddMetaProvider("PEN AD", typeof(LegacyTestProvider), eSessionProvider.MetaPENADFamiliarProvider);
            AddMetaProvider("Other", typeof(LegacyTestProvider), eSessionProvider.FS);

            Assert.True(InitConfigLogon(eSessionProvider.MetaPENProvider, 1, @"EXAMPLE\svc-pen", "secret", false));

            // No Task Scheduler here: the task found is none, and the settings are those of a new PEN task.
            ChangeReporterConfigurator configurator = install.Load();
            ManagedObject domain = configurator.Configuration.ConfigurationRoot.ManagedObjects.Single();
            Assert.Equal(Environment.UserDomainName, domain.DisplayName);
            Assert.Equal(PenTestProvider.TypeGuid, domain.TypeGUID);
            Assert.Equal("Domain", domain.TypeName);
            Assert.Equal(@"EXAMPLE\svc-pen", domain.AccountName);
            Assert.All(domain.ProviderReferences, reference => Assert.Equal(PenCommon.Consts.DefaultProviderDisplayName, reference.ProviderName));
            EllaVan.PENProvider.PENConfiguration.PENConfigurator pen = new EllaVan.PENProvider.PENConfiguration.PENConfigurator();
            pen.Load(domain.ProviderReferences[0].ProviderConfiguration);
            Assert.Equal(new PENLib.CTaskInfo().NDayExpPeriodNotify, pen.Configuration._nDayExpPeriodNotify);
            Assert.Equal(25, configurator.Configuration.Settings.SMTPSettings.Port);

            ManagedObject shared = new ManagedObject { Name = "contoso", TypeGUID = "{C30ECA13-9E2E-4a57-9CCC-6DB7749F8AAA}", TypeName = "Domain" };
            foreach (string provider in new[] { "PEN AD", "Other" })
                shared.ProviderReferences.Add(new ProviderReference { ProviderName = provider, ManagedObjectName = shared.Name, ManagedObject = shared });
            configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(shared);
            configurator.Save();

            string module = Path.Combine(Shared_Methods.GetProviderIntallPath(eSessionProvider.MetaPENProvider), Shared_Methods.GetSyncronizationModuleName(eSessionProvider.MetaPENProvider));
            ObjectHandle handle = Activator.CreateInstanceFrom(module, "EllaVan.NMCSynchronizationClass.NCM_Synchronization");
            IConsoleConfigurationSetup plugin = (IConsoleConfigurationSetup)handle.Unwrap();
            plugin.Remove();
            ManagedObject left = install.Load().Configuration.ConfigurationRoot.ManagedObjects.Single();
            Assert.Equal("contoso", left.Name);
            Assert.Equal("Other", left.ProviderReferences.Single().ProviderName);

            plugin.GetType().GetMethod("DeleteManagedObject").Invoke(plugin, new object[] { "contoso" });
            Assert.Empty(install.Load().Configuration.ConfigurationRoot.ManagedObjects);
        }

        [Fact]
        public void TheVmwarePluginLoadedAsTheUpgradeLoadsItStoresItsServerInTheConsole()
        {
            InstallProduct(eSessionProvider.VM, null);
            AddMetaProvider("Change Reporter for VI3", typeof(VmwareTestProvider), eSessionProvider.VM);

            Assert.True(InitConfigLogon(eSessionProvider.VM, 1, @"EXAMPLE\svc-crvm", "secret", false));
            ManagedObject server = install.Load().Configuration.ConfigurationRoot.ManagedObjects.Single();
            Assert.Equal(@"EXAMPLE\svc-crvm", server.AccountName);
            Assert.Equal("Change Reporter for VI3", server.ProviderReferences.Single().ProviderName);
        }

        [Fact]
        public void EachProductsSynchronizationModuleLoadsAsTheUpgradeLoadsIt()
        {
            foreach (eSessionProvider product in Products.Skip(1))
            {
                InstallProduct(product, null);
                Assert.True(InitConfigLogon(product, 2, @"EXAMPLE\svc", "secret", false), product.ToString());
            }
        }

        private sealed class Recorder : TraceListener
        {
            private readonly List<string> lines;

            public Recorder(List<string> lines)
            {
                this.lines = lines;
            }

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                lines.Add(message);
            }
        }
    }
}
