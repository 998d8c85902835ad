using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterConfigurator.Tests;
using Xunit;

namespace WSCRSetupActions.Tests
{
    public class DatabaseLoaderTests
    {
        /// <summary>
        /// Restoring a provider's report structure: with no reporting database it stops before the report server;
        /// with one it connects to the provider's report server, which is not here, and that call's error comes back.
        /// </summary>
        [Fact]
        public void RestoringTheReportStructureGoesToTheProvidersReportServer()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                File.WriteAllText(Path.Combine(install.Folder, "Providers", "LegacyTestProvider.xml"),
                    "<Provider><ProviderName>LegacyTestProvider</ProviderName><ProviderType>" + typeof(LegacyTestProvider).FullName + "</ProviderType>" +
                    "<AssemblyName>040_WSCR.Tests</AssemblyName><AssemblyPath>040_WSCR.Tests.dll</AssemblyPath><ProviderDisplayName>Test</ProviderDisplayName>" +
                    "<ProviderOrder>1</ProviderOrder><RegistryName>Test Provider</RegistryName></Provider>");
                ChangeReporterConfigurator configurator = install.Load();
                ProviderReference reference = ConsoleInstall.AddManagedObject(configurator, "lab", "LegacyTestProvider").ProviderReferences[0];
                reference.SQLReportingSettings.SRSReportServer = "http://127.0.0.1:9/ReportServer";

                Type loaderType = typeof(Settings).Assembly.GetType("DatabaseLoader");
                object loader = Activator.CreateInstance(loaderType, new Settings());
                MethodInfo restore = loaderType.GetMethod("RestoreSRSStructureFromProvider");
                StringWriter log = new StringWriter();
                TextWriterTraceListener listener = new TextWriterTraceListener(log);
                Trace.Listeners.Add(listener);
                try
                {
                    reference.SQLReportingSettings.DataBase = string.Empty;
                    restore.Invoke(loader, new object[] { reference });
                    Assert.Contains("database name is empty", log.ToString());

                    reference.SQLReportingSettings.DataBase = "SCCR_lab";
                    TargetInvocationException error = Assert.Throws<TargetInvocationException>(() => restore.Invoke(loader, new object[] { reference }));
                    Assert.IsType<WebException>(error.InnerException);
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }
            }
        }
    }
}
