using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.UAVRProvider.Forms.Controls;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using Microsoft.Win32;
using UAVR.AgentStatuses;
using UAVR.Common;
using UAVR.Common.Helpers;
using UAVR.ServerLib;
using UAVR.ServerLib.AgentStatuses;
using Xunit;

namespace EllaVan.UAVRProvider.Tests
{
    /// <summary>
    /// A host for the provider's two views that nothing in the console opens, as README's example does: a node for each,
    /// whose Tag is the provider reference of "lab" (free edition).
    /// </summary>
    [SnapInSettings("{5B8E2C11-7A4D-4E0F-9C3B-2D6A1F034E77}", DisplayName = "UAVR views")]
    public class UavrViewsSnapIn : SnapIn
    {
        public static ProviderReference Reference;

        public UavrViewsSnapIn()
        {
            RootNode = new ScopeNode(false) { DisplayName = "UAVR" };
            foreach (var view in new[] { Tuple.Create("Agents", typeof(AgentsNodeControl)), Tuple.Create("Activity Records", typeof(ActivityRecordsControl)) })
            {
                var node = new ScopeNode(true) { DisplayName = view.Item1, Tag = Reference };
                node.ViewDescriptions.Add(new FormViewDescription { DisplayName = view.Item1, ViewType = typeof(ShowingFormView), ControlType = view.Item2 });
                RootNode.Children.Add(node);
            }
        }
    }

    /// <summary>The host's form view: it tells its control when it is shown.</summary>
    public class ShowingFormView : FormView
    {
        protected override void OnShow()
        {
            var agents = Control as AgentsNodeControl;
            if (agents != null)
                agents.OnShow();
            var records = Control as ActivityRecordsControl;
            if (records != null)
                records.OnShow();
        }
    }

    /// <summary>The UAVR server's part (016): its agents of "lab" and the commands it was sent.</summary>
    public class AgentsServer : MarshalByRefObject, IManagedAgents, IServerToolboxFacade
    {
        public static readonly List<string> Commands = new List<string>();

        public IEnumerable<AgentStatusDto> GetAgentCollection(string managedObjectName)
        {
            var running = new AgentState { UniqID = "ws01", ComputerName = "WS01", CurrentOwner = managedObjectName, LastConnectionTime = DateTime.UtcNow };
            var failed = new AgentState { UniqID = "ws02", ComputerName = "WS02", CurrentOwner = managedObjectName, InstallationState = new InstallationState { Type = InstallationOperationType.Install, Status = InstallationStatus.Failed, Messages = new[] { "Access is denied." } } };
            return new[]
            {
                new AgentStatusDto("ws01", "WS01", new Status(new ComputerState { UniqID = "ws01", InitialName = "WS01" }, running)),
                new AgentStatusDto("ws02", "WS02", new Status(new ComputerState { UniqID = "ws02", InitialName = "WS02" }, failed)),
            }.ToArray();
        }

        public void RetryInstallation(string managedObjectName, string uniqID) { lock (Commands) Commands.Add("retry " + managedObjectName + " " + uniqID); }

        public void ForceRemoveAgent(string managedObjectName, string uniqID) { lock (Commands) Commands.Add("remove " + managedObjectName + " " + uniqID); }
    }

    public class ViewsTests
    {
        private static ConsoleWindow Open(UavrInstall install)
        {
            ChangeReporterConfigurator.ChangeReporterConfigurator configurator = install.Console.Load();
            ProviderReference reference = configurator.Configuration.ConfigurationRoot.ManagedObjects.Single().ProviderReferences.Single();
            ProviderInteropController.ProviderInteropController.SetLicense(reference.ProviderInterfaces, reference, 30, new ProductLicenseType(false, false, false, true, false));
            UavrViewsSnapIn.Reference = reference;
            var window = new ConsoleWindow(new UavrViewsSnapIn());
            window.Show();
            return window;
        }

        [Fact]
        public void AgentsViewListsTheServersAgentsAndSendsItsCommands()
        {
            var channel = new TcpChannel(0);
            ChannelServices.RegisterChannel(channel, false);
            var server = new AgentsServer();
            RemotingServices.Marshal(server, "ManagedAgents");
            RemotingServices.Marshal(server, "IServerToolboxFacade");
            int port = new Uri(((ChannelDataStore)channel.ChannelData).ChannelUris[0]).Port;
            try
            {
                using (UavrInstall install = new UavrInstall())
                {
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UavrInstall.ProductKey))
                        key.SetValue("ServerPort", port);
                    using (ConsoleWindow window = Open(install))
                    {
                        window.SelectNode("UAVR/Agents");
                        ConsoleInstall.Pump();
                        var view = (AgentsNodeControl)((FormView)window.CurrentView).Control;
                        ConsoleInstall.Screenshot("uavr-agents");
                        ListView agents = ConsoleInstall.Field<ListView>(view, "agentList");
                        Assert.Equal(new[] { "WS01|Running", "WS02|Installation failed" },
                            agents.Items.Cast<ListViewItem>().Select(item => item.Text + "|" + item.SubItems[1].Text).ToArray());
                        Assert.Equal("1 of 2 agents are running.", ConsoleInstall.Field<Label>(view, "runningAgents").Text);

                        agents.Items[1].Selected = true;
                        ConsoleInstall.Pump();
                        Assert.Contains("Access is denied.", ConsoleInstall.Field<TextBox>(view, "detailBox").Text);
                        ConsoleInstall.Click(ConsoleInstall.Field<Button>(view, "reinstallButton"));
                        ConsoleInstall.Click(ConsoleInstall.Field<Button>(view, "uninstallButton"));
                        // The toolbox commands are one-way calls: they reach the server a little later.
                        for (int i = 0; i < 100 && AgentsServer.Commands.Count < 2; i++)
                            System.Threading.Thread.Sleep(50);
                        Assert.Equal(new[] { "remove lab ws02", "retry lab ws02" }, AgentsServer.Commands.OrderBy(c => c).ToArray());
                    }
                }
            }
            finally
            {
                RemotingServices.Disconnect(server);
                ChannelServices.UnregisterChannel(channel);
            }
        }

        [Fact]
        public void ActivityRecordsReadTheSessionStoreAndWriteTheReport()
        {
            using (UavrInstall install = new UavrInstall())
            {
                string archive = Path.Combine(install.Console.Folder, "Archive");
                install.Console.Configure(configurator => configurator.Configuration.Settings.RepositorySettings.StoreDataPath = archive);
                string store = Path.Combine(Path.Combine(archive, "MonitoredObjects"), "lab");
                var start = new DateTime(2026, 12, 9, 8, 0, 0, DateTimeKind.Utc);
                var session = new SessionInfo { id = Guid.NewGuid(), server = "WS01", domain = "CORP", user = "jdoe", startTime = start, EndTime = start.AddHours(1) };
                Directory.CreateDirectory(Path.Combine(store, session.GetServerFolder()));
                SerializationHelper.Obj2XmlFile(session, session.GetServerFilePath(store, SessionDatabase.SessionInfoSuffix));
                File.WriteAllLines(session.GetServerFilePath(store, ActionLogReader.actionLogFileName), new[]
                {
                    new LogRecord { time = start.AddMinutes(1), type = "WindowStarted", application = "notepad.exe", action = "Untitled - Notepad" }.ToString(),
                    new LogRecord { time = start.AddMinutes(5), type = "WindowStarted", application = "mstsc.exe", action = "Remote Desktop" }.ToString(),
                });

                using (ConsoleWindow window = Open(install))
                {
                    window.SelectNode("UAVR/Activity Records");
                    ConsoleInstall.Pump();
                    var view = (ActivityRecordsControl)((FormView)window.CurrentView).Control;
                    var quickReport = ConsoleInstall.Descendants(view).OfType<QuickReportControl>().Single();
                    // The free edition has no user filter.
                    Assert.False(ConsoleInstall.Field<RadioButton>(quickReport, "rbUser").Enabled);
                    ConsoleInstall.Field<DateTimePicker>(quickReport, "dtDateFrom").Value = start.ToLocalTime().Date.AddDays(-1);
                    ConsoleInstall.Field<CheckBox>(quickReport, "cbDetailed").Checked = true;
                    ConsoleInstall.Field<MultiValueListboxPopup>(quickReport, "appNameSelectPopup").SelectedValues = new List<string> { "notepad.exe" };
                    ConsoleInstall.Screenshot("uavr-activity");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(quickReport, "btnGetReport"));
                    var viewer = ConsoleInstall.Descendants(view).OfType<ReportViewerControl>().Single();
                    for (int i = 0; i < 100 && viewer.ReportFile == null; i++)
                    {
                        System.Threading.Thread.Sleep(50);
                        ConsoleInstall.Pump();
                    }
                    ConsoleInstall.Screenshot("uavr-report");
                    string html = File.ReadAllText(viewer.ReportFile);
                    Assert.Contains("<h2>notepad.exe</h2>", html);
                    Assert.Contains("Untitled - Notepad", html);
                    Assert.DoesNotContain("Remote Desktop", html);
                    Assert.Contains("Sessions: 1.", viewer.QueryText);
                    File.Delete(viewer.ReportFile);
                }
            }
        }
    }
}
