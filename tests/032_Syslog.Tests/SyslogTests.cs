using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.Syslog.SnapIn.Forms;
using EllaVanLib.WizardFramework;
using Microsoft.ManagementConsole;
using Microsoft.Win32;
using SyslogLib;
using SyslogLib.Rules;
using Xunit;
using CRPlatform = sessioninterfaces.ComputerCollectionTypes.Platform;

namespace EllaVan.ChangeReporterSnapIn.Syslog.Tests
{
    /// <summary>A provider with syslog platforms: it hands the console the Syslog node.</summary>
    public class SyslogTestProvider : TestProvider, ICustomizableSyslogPlatforms
    {
        public object GetSyslogNode(object configuration) { return new NodeSyslog((ChangeReporterConfiguration)configuration); }
        public void UpdateOptions() { }
    }

    public class SyslogTests
    {
        private const string SyslogKey = @"SOFTWARE\EllaVan\Event Log Manager\Syslog";
        private static readonly string PlatformsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PlatformCollection.xml");

        /// <summary>The syslog service's options file and rules folder in a temporary folder, named where the console
        /// reads them; the machine's platform list is put back afterwards.</summary>
        private sealed class SyslogFiles : IDisposable
        {
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "syslog-" + Guid.NewGuid().ToString("N"));
            private readonly string platforms = File.Exists(PlatformsFile) ? File.ReadAllText(PlatformsFile) : null;

            public SyslogFiles()
            {
                Registry.LocalMachine.DeleteSubKeyTree(SyslogKey, false);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SyslogKey))
                {
                    key.SetValue(RegistryKeys.Keys.OPTIONS_PATH_KEY, OptionsFile);
                    key.SetValue(RegistryKeys.Keys.RULES_PATH_KEY, RulesFolder);
                }
                File.Delete(PlatformsFile);
            }

            public string OptionsFile { get { return Path.Combine(Folder, "Options.xml"); } }
            public string RulesFolder { get { return Path.Combine(Folder, "Rules"); } }
            public Options Load() { return Options.Load(OptionsFile, RulesFolder); }

            public void Dispose()
            {
                Registry.LocalMachine.DeleteSubKeyTree(SyslogKey, false);
                if (platforms == null) File.Delete(PlatformsFile); else File.WriteAllText(PlatformsFile, platforms);
                if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            }
        }

        private static RuleInfo NewRule(int platform, string name, string regExp)
        {
            RuleInfo rule = new RuleInfo { Enabled = true, ORule = new Rule { Name = name, RegExp = regExp, PlatformID = platform, EventSource = "SyslogMsgForPlatform" + platform, EventID = 4625 } };
            rule.RuleGuid = Guid.NewGuid();
            return rule;
        }

        /// <summary>A dialog handler that records why a dialog did not go as expected and cancels it.</summary>
        private static Action<Form> Safely(List<Exception> errors, Action<Form> body)
        {
            return form =>
            {
                try { body(form); }
                catch (Exception ex)
                {
                    errors.Add(ex);
                    form.DialogResult = DialogResult.Cancel;
                }
            };
        }

        [Fact]
        public void OptionsFallBackToTheDefaultsAndKeepThePlatformRulesInTheirOwnFiles()
        {
            using (SyslogFiles files = new SyslogFiles())
            {
                Directory.CreateDirectory(files.Folder);
                File.WriteAllText(files.OptionsFile, "not xml");
                Options options = files.Load();
                Assert.Equal(514, options.ServerPort);
                Assert.Equal(0, options.RManager.Count);
                Assert.Equal("SQL Syslog", options.Platforms[11].Name);

                RuleInfo logon = NewRule(100, "Failed logon", @"^login failed for (\w+)$");
                options.RManager.Add(logon);
                options.RManager.Add(NewRule(100, "Reboot", "reboot"));
                options.ServerPort = 1514;
                options.Save();
                Assert.Equal(2, Directory.GetFiles(files.RulesFolder).Length);

                Options loaded = files.Load();
                Assert.Equal(1514, loaded.ServerPort);
                RuleInfo read = loaded.Rules[100].RulesInfo.Single(rule => rule.RuleGuid == logon.RuleGuid);
                Assert.Equal("Failed logon", read.ORule.Name);
                Assert.Equal("bob", read.ORule.RuleRegex.Match("login failed for bob").Groups[1].Value);
                loaded.RManager.Remove(read);
                loaded.Save();
                Assert.Equal(new[] { "Reboot" }, files.Load().Rules[100].RulesInfo.Select(rule => rule.ORule.Name).ToArray());
                Assert.Single(Directory.GetFiles(files.RulesFolder));
            }
        }

        [Fact]
        public void RuleEditorRefusesATakenOrBadNameAndAnEmptyRegexAndSavesAValidRule()
        {
            RuleInfo rule = NewRule(100, string.Empty, string.Empty);
            using (SyslogRuleEditor editor = new SyslogRuleEditor(rule, false) { existingRuleNames = new List<string> { "Reboot" } })
            using (Modals modals = new Modals())
            {
                editor.Show();
                Button ok = ConsoleInstall.Field<Button>(editor, "btnOK");
                TextBox name = ConsoleInstall.Field<TextBox>(editor, "textBoxRuleName");
                TextBox regExp = ConsoleInstall.Field<TextBox>(editor, "textBoxRegExp");
                name.Text = "Reboot";
                ConsoleInstall.Click(ok);
                name.Text = "Logon: admin";
                ConsoleInstall.Click(ok);
                name.Text = "Failed logon";
                ConsoleInstall.Click(ok);
                Assert.Equal(string.Empty, rule.ORule.Name);
                regExp.Text = @"^login failed for (\w+)$";
                ConsoleInstall.Field<ComboBox>(editor, "comboBoxEvtLevel").SelectedItem = "Failure Audit";
                ConsoleInstall.Click(ok);
                Assert.Equal(new[] { "A rule with this name already exists.", "The rule name cannot contain any of these characters: < > / : \\ ? * \" |", "Enter the name of the rule and its regular expression." }, modals.Messages);
                Assert.Equal(DialogResult.OK, editor.DialogResult);
                Assert.Equal("Failed logon", rule.ORule.Name);
                Assert.Equal(@"^login failed for (\w+)$", rule.ORule.RegExp);
                Assert.Equal(EventLogEntryType.FailureAudit, rule.ORule.EventLevel);
                Assert.Equal("SyslogMsgForPlatform100", rule.ORule.EventSource);
            }
        }

        [Fact]
        public void PlatformWizardRefusesTheNameOfTheFirstPlatform()
        {
            using (SyslogFiles files = new SyslogFiles())
            {
                Options options = files.Load();
                List<Exception> errors = new List<Exception>();
                string headline = null;
                using (NewPlatformWizard wizard = new NewPlatformWizard(options, -1, options.Platforms.ToList(), true))
                using (Modals modals = new Modals(Safely(errors, form =>
                {
                    WizardSheet sheet = (WizardSheet)form;
                    ConsoleInstall.Field<TextBox>(sheet.ActivePage, "NameTextBox").Text = "active directory";
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(sheet, "_btnNext"));
                    headline = sheet.ActivePage.Headline;
                    sheet.DialogResult = DialogResult.Cancel;
                })))
                {
                    Assert.Equal(DialogResult.Cancel, wizard.Start(null));
                    Assert.Empty(errors);
                    Assert.Equal(new[] { "A platform with this name already exists." }, modals.Messages);
                }
                Assert.Equal("Name the new platform and choose where its rules come from", headline);
            }
        }

        [Fact]
        public void SyslogNodeCreatesAPlatformFromScratchAndAnotherFromItAndSavesBoth()
        {
            using (SyslogFiles files = new SyslogFiles())
            using (ConsoleInstall install = new ConsoleInstall())
            {
                install.AddProvider(typeof(SyslogTestProvider), 70);
                install.Open();
                Control view = install.Pane<Control>(ConsoleInstall.Root + "/Settings/Syslog");
                ListView platforms = ConsoleInstall.Field<ListView>(view, "platformList");
                Assert.Equal(new[] { "Active Directory", "SQL Server", "File Server", "SQL Syslog" }, platforms.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());

                List<Exception> errors = new List<Exception>();
                List<string> seen = new List<string>();
                using (Modals modals = new Modals(Safely(errors, form =>
                {
                    SyslogRuleEditor editor = form as SyslogRuleEditor;
                    if (editor != null)
                    {
                        ConsoleInstall.Field<TextBox>(editor, "textBoxRuleName").Text = "Denied";
                        ConsoleInstall.Field<TextBox>(editor, "textBoxRegExp").Text = "DENY (\\S+)";
                        ConsoleInstall.Click(ConsoleInstall.Field<Button>(editor, "btnOK"));
                        return;
                    }
                    WizardSheet wizard = (WizardSheet)form;
                    Button next = ConsoleInstall.Find<Button>(wizard, "_btnNext");
                    seen.Add(wizard.Title + " | " + wizard.ActivePage.Headline + " | " + ConsoleInstall.Field<TextBox>(wizard.ActivePage, "NameTextBox").Text + " | " + ConsoleInstall.Field<NumericUpDown>(wizard.ActivePage, "PlatformIDNumeric").Value);
                    if (seen.Count == 1)
                    {
                        ConsoleInstall.Field<TextBox>(wizard.ActivePage, "NameTextBox").Text = "SQL Syslog";
                        ConsoleInstall.Click(next);
                        ConsoleInstall.Field<TextBox>(wizard.ActivePage, "NameTextBox").Text = "Firewall";
                        ConsoleInstall.Screenshot("syslog-wizard");
                        ConsoleInstall.Click(next);
                        RulesViewControl rules = ConsoleInstall.Field<RulesViewControl>(wizard.ActivePage, "rulesViewControl");
                        ConsoleInstall.Click(ConsoleInstall.Field<Button>(rules, "btnAdd"));
                        rules.cbJunkFolder.Checked = true;
                        ConsoleInstall.Screenshot("syslog-wizard-rules");
                    }
                    else
                    {
                        ConsoleInstall.Click(next);
                        seen.Add(string.Join(",", ConsoleInstall.Field<RulesViewControl>(wizard.ActivePage, "rulesViewControl").dataGridView.Rows.Cast<DataGridViewRow>().Select(row => ((RuleInfo)row.Tag).ORule.EventSource)));
                    }
                    ConsoleInstall.Click(next);
                    ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnFinish"));
                })))
                {
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(view, "btnNew"));
                    Assert.Empty(errors);
                    platforms.Items.Cast<ListViewItem>().Single(item => item.Text == "Firewall").Selected = true;
                    ConsoleInstall.Click(ConsoleInstall.Field<Button>(view, "btnCopy"));
                    Assert.Empty(errors);
                    Assert.Equal(new[] { "A platform with this name already exists." }, modals.Messages);
                }
                Assert.Equal("Syslog Platform Wizard | Name the new platform and choose where its rules come from | Syslog Messages | 100", seen[0]);
                Assert.Equal("Syslog Platform Wizard | Name the new platform and choose where its rules come from | Firewall (1) | 101", seen[1]);
                Assert.Equal("SyslogMsgForPlatform101", seen[2]);
                Assert.Equal(new[] { "SQL Syslog|11|0", "Firewall|100|1", "Firewall (1)|101|1" }, platforms.Items.Cast<ListViewItem>().Skip(3).Select(item => item.Text + "|" + item.SubItems[1].Text + "|" + item.SubItems[2].Text).ToArray());

                ConsoleInstall.Screenshot("syslog-node");
                Options saved = files.Load();
                Assert.True(saved.Rules[100].WriteUnknownMessages);
                RuleInfo denied = saved.Rules[100].RulesInfo.Single();
                RuleInfo copied = saved.Rules[101].RulesInfo.Single();
                Assert.Equal("DENY (\\S+)", copied.ORule.RegExp);
                Assert.NotEqual(denied.RuleGuid, copied.RuleGuid);
                Assert.Equal(new[] { "Firewall", "Firewall (1)" }, saved.Platforms.Where(p => p.ID >= 100).Select(p => p.Name).ToArray());
                Assert.True(saved.Platforms[101].IsSyslog);
            }
        }
    }
}
