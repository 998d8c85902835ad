using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.UAVRProvider.Forms.Controls;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using UAVR.Common;
using UAVR.Common.Helpers;
using UAVR.ServerLib;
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
        public void AgentsViewAsksTheServersNamedPipeWhereMonosWcfStops()
        {
            using (UavrInstall install = new UavrInstall())
            using (ConsoleWindow window = Open(install))
            {
                window.SelectNode("UAVR/Agents");
                ConsoleInstall.Pump();
                var view = (AgentsNodeControl)((FormView)window.CurrentView).Control;
                Assert.Contains("Channel type IDuplexSessionChannel is not supported", ConsoleInstall.Field<TextBox>(view, "detailBox").Text);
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
