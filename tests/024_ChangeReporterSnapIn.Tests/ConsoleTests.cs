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
            return pane.Controls.OfType<Label>().OrderBy(label => label.Top).Select(label => label.Text).ToArray();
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
                window.Close();

                File.Delete(install.ConfigFile);
                window = install.Open();
                Assert.Contains("ChangeReporterConfiguration.xml", ErrorTexts(window)[1]);
                window.Close();
            }
        }

        [Fact]
        public void FoldersAreCreatedRenamedAndDeletedAndTheConfigurationSaved()
        {
            using (ConsoleInstall install = new ConsoleInstall())
            {
                ConsoleWindow window = install.Open();
                string root = ConsoleInstall.Root + "/Managed Objects";
                System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
                window.MessageBoxAnswer = parameters =>
                {
                    messages.Add(parameters.Text);
                    return parameters.Buttons == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
                };

                window.SelectNode(ConsoleInstall.Root);
                window.RunAction("New Folder");
                window.SelectNode(root + "/New Folder");
                window.Rename("Servers");
                Assert.Equal(new[] { "Servers" }, install.Saved().ConfigurationRoot.Folders.Select(folder => folder.Name).ToArray());

                window.SelectNode(root + "/Servers");
                window.RunAction("New Folder");
                Assert.Equal(new[] { "New Folder" }, install.Saved().ConfigurationRoot.Folders[0].Folders.Select(folder => folder.Name).ToArray());

                window.SelectNode(ConsoleInstall.Root);
                window.RunAction("New Folder");
                window.SelectNode(root + "/New Folder");
                window.Rename("SERVERS");
                Assert.Equal(new[] { "A folder with this name already exists." }, messages.ToArray());
                Assert.Equal("New Folder", window.SelectedNode.DisplayName);

                window.SelectNode(root + "/Servers");
                window.RunAction("Delete");
                Assert.Equal("Do you want to delete Servers?", messages.Last());
                Assert.Equal(new[] { "New Folder" }, Children(window.SelectNode(root)));
                Assert.Equal(new[] { "New Folder" }, install.Saved().ConfigurationRoot.Folders.Select(folder => folder.Name).ToArray());
            }
        }
    }
}
