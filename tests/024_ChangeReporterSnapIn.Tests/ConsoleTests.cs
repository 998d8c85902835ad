using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using Xunit;
using Action = Microsoft.ManagementConsole.Action;

namespace EllaVan.ChangeReporterSnapIn.Tests
{
    public class ConsoleTests
    {
        private static string[] Children(ScopeNode node)
        {
            return node.Children.Select(child => child.DisplayName).ToArray();
        }

        private static string[] Actions(ConsoleWindow window)
        {
            return window.SelectedNode.ActionsPaneItems.Concat(window.CurrentView.ActionsPaneItems).OfType<Action>().Select(action => action.DisplayName).ToArray();
        }

        /// <summary>The title and the text of the start-up error view.</summary>
        private static string[] ErrorTexts(ConsoleWindow window)
        {
            Control pane = ((FormView)window.CurrentView).Control;
            return pane.Controls.Cast<Control>().Single(control => control is Panel).Controls.OfType<Label>()
                .OrderBy(label => label.Top).Select(label => label.Text).ToArray();
        }

        [Fact]
        public void RootLoadsTheConfigurationBuildsTheTreeAndReportsTheLesserStartUpErrors()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                ConsoleWindow window = install.Open();

                // No Task Scheduler here: the report delivery task is the lesser error of the start; the console shows it
                // and goes to the schedule settings.
                ShowNoCriticalErrorsForm errors = Assert.IsType<ShowNoCriticalErrorsForm>(Assert.Single(install.Dialogs));
                Assert.Equal("The report delivery scheduled task has failed", ConsoleInstall.Find<ListView>(errors, "_errorsList").Items[0].Text);
                Assert.Equal("Report Schedule", window.SelectedNode.DisplayName);

                window.SelectNode(ConsoleInstall.Root);
                ConsoleInstall.Screenshot("root");
                Assert.Equal(new[] { "Managed Objects", "Settings" }, Children(window.SnapIn.RootNode));
                Assert.Equal("RootScopeNode", window.CurrentView.GetType().Name);
                Assert.Equal(new[] { "New Folder", "New Managed Object..." }, Actions(window));
            }
        }

        [Fact]
        public void StartUpWithAMissingOrBrokenConfigurationShowsTheErrorInPlaceOfTheTree()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                File.WriteAllText(install.ConfigFile, "<ChangeReporterConfiguration><ManagedObjectsConfiguration>");
                ConsoleWindow window = install.Open();

                Assert.Empty(window.SnapIn.RootNode.Children);
                Assert.Empty(install.Dialogs);
                Assert.Equal("ErrorInfoProvider", window.CurrentView.GetType().Name);
                string[] texts = ErrorTexts(window);
                Assert.Equal("The EllaVan Management Console could not start", texts[0]);
                Assert.Contains("XML", texts[1]);
                window.Dispose();

                File.Delete(install.ConfigFile);
                window = install.Open();
                Assert.Contains("ChangeReporterConfiguration.xml", ErrorTexts(window)[1]);
                window.Dispose();
            }
        }
    }
}
