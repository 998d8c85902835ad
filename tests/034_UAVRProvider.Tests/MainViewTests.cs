using System.Linq;
using System.Windows.Forms;
using Configuration;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.UAVRProvider.Forms;
using EllaVan.UAVRProvider.Forms.Controls;
using Xunit;

namespace EllaVan.UAVRProvider.Tests
{
    public class MainViewTests
    {
        private static ServerConfiguration Saved(UavrInstall install)
        {
            var configurator = new UAVRConfigurator();
            configurator.Load(install.SavedReference().ProviderConfiguration);
            return configurator.Configuration;
        }

        private static MainFormControl Open(UavrInstall install)
        {
            install.Console.Open();
            return install.Console.Pane<MainFormControl>(UavrInstall.Lab + "/" + UavrInstall.Provider);
        }

        [Fact]
        public void ProviderNodeOpensTheMainViewWhichTurnsMonitoringOffAndOnAndSavesIt()
        {
            using (UavrInstall install = new UavrInstall())
            {
                MainFormControl main = Open(install);
                ConsoleInstall.Screenshot("uavr-main");
                CheckBox monitoring = ConsoleInstall.Field<CheckBox>(main, "_chbIntegration");
                Assert.True(monitoring.Checked);

                monitoring.Checked = false;
                Assert.False(ConsoleInstall.Field<Button>(main, "_btnUseWithServices").Enabled);
                Assert.False(Saved(install).configurationEnabled);
                monitoring.Checked = true;
                Assert.True(ConsoleInstall.Field<Button>(main, "_btnServerMonitorng").Enabled);
                Assert.True(Saved(install).configurationEnabled);

                // Configuration details: no other product of "lab" keeps a SQL reporting database to integrate with.
                using (Modals modals = new Modals())
                {
                    ConsoleInstall.ClickLink(ConsoleInstall.Field<LinkLabel>(main, "_lblConfigurationDetails"));
                    Assert.StartsWith("No other product of this managed object", modals.Messages.Single());
                }
            }
        }

        [Fact]
        public void MonitoredUsersRefusesAnEmptyFilterAndSavesThePrivacyMessage()
        {
            using (UavrInstall install = new UavrInstall())
            {
                MainFormControl main = Open(install);
                using (Modals modals = new Modals(dialog =>
                {
                    var form = (MonitoredUsersForm)dialog;
                    UserFilterControl filter = ConsoleInstall.Field<UserFilterControl>(form, "selectObjectControl1");
                    ConsoleInstall.Field<CheckBox>(form, "chbxEnableShowMessageOnLogin").Checked = true;
                    ConsoleInstall.Field<TextBox>(form, "textBoxPrivacyMessage").Text = "Sessions are recorded.";
                    filter.FilterConfiguration = new UserFilterConfiguration { useIncludeFilter = true };
                    ConsoleInstall.Screenshot("uavr-users");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(form, "btnOK"));
                    // Refused: the form stays open for a filter with users.
                    Later(() =>
                    {
                        var cfg = new UserFilterConfiguration { useExcludeFilter = true };
                        cfg.excludeFilter.Add(new UserFilterEntry { sid = "S-1-5-21-1-2-3-1104", accountName = @"CORP\kiosk", displayName = "kiosk" });
                        filter.FilterConfiguration = cfg;
                        ConsoleInstall.Click(ConsoleInstall.Field<Button>(form, "btnOK"));
                    });
                }))
                {
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(main, "_btnMedifiedPropertiesSetup"));
                    Assert.Equal(new[] { "Select at least one user or group for each filter that is turned on." }, modals.Messages.ToArray());
                }
                ServerConfiguration saved = Saved(install);
                Assert.Equal("Sessions are recorded.", saved.sessionCfg.privacyMessage);
                Assert.True(saved.sessionCfg.privacyMessageEnabled);
                Assert.Equal(new[] { "S-1-5-21-1-2-3-1104" }, saved.userCfg.excludeSids.ToArray());
            }
        }

        [Fact]
        public void MonitoredApplicationsAddsEditsAndRemovesFiltersAndRefusesADuplicate()
        {
            using (UavrInstall install = new UavrInstall())
            {
                MainFormControl main = Open(install);
                var messages = new System.Collections.Generic.List<string>();
                using (Modals modals = new Modals(dialog =>
                {
                    var filterForm = dialog as AddOrEditApplicationFilterForm;
                    if (filterForm != null)
                    {
                        ConsoleInstall.Field<TextBox>(filterForm, "ApplicationTextBox").Text = Pending.Dequeue();
                        ConsoleInstall.Field<TextBox>(filterForm, "WindowNameTextBox").Text = "*";
                        ConsoleInstall.Click(ConsoleInstall.Field<Button>(filterForm, "OkButton"));
                        // A refused filter keeps the form open: it is cancelled once the refusal was shown.
                        Later(() => { if (filterForm.Visible) ConsoleInstall.Click(ConsoleInstall.Field<Button>(filterForm, "CancelFormButton")); });
                        return;
                    }
                    var form = (MonitoredApplicationsForm)dialog;
                    ApplicationFilterListControl include = ConsoleInstall.Field<ApplicationFilterListControl>(form, "_includeListControl");
                    ConsoleInstall.Field<RadioButton>(form, "btnIncludeApps").Checked = true;
                    ListView filters = ConsoleInstall.Field<ListView>(include, "filters");
                    Pending.Enqueue("notepad.exe");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(include, "add"));
                    Pending.Enqueue("mstsc.exe");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(include, "add"));
                    Pending.Enqueue("notepad.exe");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(include, "add"));
                    ConsoleInstall.Screenshot("uavr-applications");
                    filters.Items[1].Selected = true;
                    Pending.Enqueue("winword.exe");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(include, "edit"));
                    filters.Items[0].Selected = true;
                    filters.Items[1].Selected = false;
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(include, "remove"));
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(form, "btnOK"));
                }))
                {
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(main, "_btnConfigureOrSaveAsTemplate"));
                    messages.AddRange(modals.Messages);
                }
                Assert.Equal(new[] { "This application filter is already in the list." }, messages.ToArray());
                ApplicationFilterConfiguration saved = Saved(install).appFilterCfg;
                Assert.True(saved.includeList.enabled);
                Assert.Equal(new[] { "winword.exe & *" }, saved.includeList.appList.Select(item => item.ToString()).ToArray());
            }
        }

        /// <summary>Runs the action once the window in front has handled what it was given.</summary>
        private static void Later(System.Action action)
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (sender, e) => { timer.Dispose(); action(); };
            timer.Start();
        }

        private static readonly System.Collections.Generic.Queue<string> Pending = new System.Collections.Generic.Queue<string>();

        [Fact]
        public void RecordSettingsAndNotificationAreSavedIntoTheProviderConfiguration()
        {
            using (UavrInstall install = new UavrInstall())
            {
                MainFormControl main = Open(install);
                using (new Modals(dialog =>
                {
                    ConsoleInstall.Field<TrackBar>(dialog, "framerateTrackBar").Value = 4;
                    ConsoleInstall.Field<CheckBox>(dialog, "grayscaleCheckbox").Checked = true;
                    ConsoleInstall.Field<NumericUpDown>(dialog, "daysEdit").Value = 30;
                    ConsoleInstall.Screenshot("uavr-record-settings");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(dialog, "okButton"));
                }))
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(main, "_btnUseWithServices"));
                using (new Modals(dialog =>
                {
                    NotificationControl notification = ConsoleInstall.Field<NotificationControl>(dialog, "notificationControl");
                    ConsoleInstall.Find<CheckBox>(notification, "enabledCheck").Checked = true;
                    ConsoleInstall.Find<NumericUpDown>(notification, "period").Value = 24;
                    ConsoleInstall.Find<TextBox>(notification, "address").Text = "auditor@corp.example";
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(notification, "add"));
                    ConsoleInstall.Screenshot("uavr-notification");
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(dialog, "okButton"));
                }))
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(main, "_btnServerMonitorng"));

                ServerConfiguration saved = Saved(install);
                Assert.Equal(10, saved.videoCfg.fps);
                Assert.True(saved.videoCfg.grayscale);
                Assert.Equal(30, saved.videoRetentionPeriodDays);
                Assert.True(saved.mailCfg.IsEnabled);
                Assert.Equal(24, saved.mailCfg.ReportPeriod);
                Assert.Equal(new[] { "auditor@corp.example" }, saved.mailCfg.GetRecipients().ToArray());
                Assert.StartsWith("Every 24 hour(s) from", saved.mailCfg.ConfigStringRepresentation);
            }
        }
    }
}
