using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterConfigurator.Tests;
using EllaVanLib;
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

        /// <summary>
        /// A report server that asks for an account: the credentials dialog opens, and when it is cancelled the restore
        /// stops there and says so.
        /// </summary>
        [Fact]
        public void CancellingTheReportServersAccountStopsTheRestore()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (ConsoleInstall install = new ConsoleInstall())
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                Thread answer = new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = server.GetContext();
                            context.Response.StatusCode = 401;
                            context.Response.Close();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }) { IsBackground = true };
                answer.Start();

                File.WriteAllText(Path.Combine(install.Folder, "Providers", "LegacyTestProvider.xml"),
                    "<Provider><ProviderName>LegacyTestProvider</ProviderName><ProviderType>" + typeof(LegacyTestProvider).FullName + "</ProviderType>" +
                    "<AssemblyName>040_WSCR.Tests</AssemblyName><AssemblyPath>040_WSCR.Tests.dll</AssemblyPath><ProviderDisplayName>Test</ProviderDisplayName>" +
                    "<ProviderOrder>1</ProviderOrder><RegistryName>Test Provider</RegistryName></Provider>");
                ChangeReporterConfigurator configurator = install.Load();
                ProviderReference reference = ConsoleInstall.AddManagedObject(configurator, "lab", "LegacyTestProvider").ProviderReferences[0];
                reference.SQLReportingSettings.SRSReportServer = "http://127.0.0.1:" + port + "/ReportServer";
                reference.SQLReportingSettings.DataBase = "SCCR_lab";

                Type loaderType = typeof(Settings).Assembly.GetType("DatabaseLoader");
                object loader = Activator.CreateInstance(loaderType, new Settings());
                StringWriter log = new StringWriter();
                TextWriterTraceListener listener = new TextWriterTraceListener(log);
                int asked = 0;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
                        if (form is CredentialFormOnePass && form.Visible && form.DialogResult == DialogResult.None)
                        {
                            asked++;
                            form.DialogResult = DialogResult.Cancel;
                        }
                };
                Trace.Listeners.Add(listener);
                timer.Start();
                try
                {
                    loaderType.GetMethod("RestoreSRSStructureFromProvider").Invoke(loader, new object[] { reference });
                }
                finally
                {
                    timer.Dispose();
                    Trace.Listeners.Remove(listener);
                }
                Assert.Equal(1, asked);
                Assert.Contains("Can't establish connection to SRS for 'SCCR_lab' database", log.ToString());
            }
        }
    }
}
