/*
 * Backs the wizard page where the user enters database server, credentials, report server and
 * report manager addresses and retention options, then checks and applies them. Pressing Next
 * first validates the form fields, then runs the connection check on a BackgroundWorker behind a
 * modal waiting form. A successful check sets a flag and re-enters OnNext, which configures the
 * database, saves the settings under the wizard's registry path, swaps in a finish or error page
 * and fills the shared wizard result. Field values come either from that registry key or from
 * machine-name defaults on first activation, and text-change handlers keep the report addresses
 * and buttons in step with the server name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVanLib.WizardFramework;
using Microsoft.Win32;
using sessioninterfaces;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public class ConfiguringPage : SQLWizardPage
    {
        public const string DatabaseSettigns = "Database Settings";
        /// <summary>
        /// Single shared instance handed out by GetConfigurationPage until ClearPage resets it to
        /// null.
        /// </summary>
        private static ConfiguringPage configuringPage;
        /// <summary>
        /// Chooses between loading saved values from the registry and fresh defaults, and whether
        /// Previous removes earlier pages.
        /// </summary>
        public readonly bool isUseRegistrySettings;
        /// <summary>
        /// Set by the background check when it succeeds; OnNext reads it to tell the second,
        /// applying pass from the first, checking pass, and clears it again before applying.
        /// </summary>
        public bool isCheckedConnection;
        public string defaultDatabaseName = string.Empty;
        /// <summary>
        /// Result page this page inserted after itself, removed before a new one is added or on
        /// first activation.
        /// </summary>
        public EllaVanLib.WizardFramework.WizardPage nextPage;
        /// <summary>
        /// Read by CreateResultPage to pick the error page over the finish page.
        /// </summary>
        public bool isSuccessfullyConfigured = true;
        public string port = string.Empty;
        /// <summary>
        /// Read after checks to show errors, passed to the result page, and cleared once a failed
        /// background check has been reported.
        /// </summary>
        public string resultMessage = string.Empty;
        public readonly BackgroundWorker backgroundConnection = new BackgroundWorker();
        public readonly WaitingForm waitingForm = new WaitingForm();
        public SqlWizardConfig wizardConfig = new SqlWizardConfig();
        private IContainer components;
        public Label label13;
        public CheckBox cbStoreRecEnabled;
        public Button btnRepManager;
        public Button btnRepServer;
        public TextBox tbRM;
        public ImageList ilIcons;
        public Label label7;
        public Label label10;
        public Label label9;
        public TextBox tbRS;
        public TextBox tbPwd;
        public TextBox tbUser;
        public TextBox tbDb;
        public TextBox tbServer;
        public Label label4;
        public ImageList ilState;
        public Label label3;
        public Label label2;
        public Label label1;
        public CheckBox cbIntegrated;
        public NumericUpDown tbStoreRecDays;
        public Panel panel1;
        public Label TopText;
        public LinkLabel linkManual;
        public Label label8;
        private Label separatorLabel;
        /// <summary>
        /// Makes OnActivated set up the fields only once, so returning to the page keeps what the
        /// user typed.
        /// </summary>
        private bool isFirstActivation = true;
        private SqlWizardResult wizardResult;

        /// <summary>
        /// Event handlers are attached once per instance; the worker is reused on every Next press.
        /// </summary>
        public ConfiguringPage(WizardSheet wizard, bool isUseRegistrySettings)
            : base(wizard)
        {
            this.isUseRegistrySettings = isUseRegistrySettings;
            this.InitializeSettings();
            this.InitializeComponent();
            this.backgroundConnection.DoWork += new DoWorkEventHandler(this.backgroundConnection_DoWork);
            this.backgroundConnection.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundConnection_RunWorkerCompleted);
        }

        /// <summary>
        /// The argument is used only when no instance exists yet; later calls return the cached
        /// page with its original isUseRegistrySettings.
        /// </summary>
        public static ConfiguringPage GetConfigurationPage(WizardSheet wizard, bool isUseRegistrySettings)
        {
            if (configuringPage == null)
            {
                configuringPage = new ConfiguringPage(wizard, isUseRegistrySettings);
            }
            return configuringPage;
        }

        public static void ClearPage()
        {
            ConfiguringPage.configuringPage = null;
        }

        private void SetWizardResult(SqlWizardResult result)
        {
            this.wizardResult = result;
        }

        public SqlWizardResult WizardResult
        {
            get
            {
                return this.wizardResult;
            }
        }

        /// <summary>
        /// Runs in two passes. First pass (flag clear): CheckUIParams validates the fields, and on
        /// failure any resultMessage is shown and false is returned; otherwise the background check
        /// starts and the waiting form blocks until it closes. If the check set
        /// isCheckedConnection, OnNext calls itself and takes the second pass, which clears the
        /// flag, runs ConfigureDatabase with SaveConnectionSettings as the save callback, and only
        /// then moves forward.
        /// </summary>
        public override bool OnNext()
        {
            if (this.isCheckedConnection)
            {
                this.isCheckedConnection = false;
                if (!SQLWizard.LogicWorker.ConfigureDatabase(new SaveToRegistry(this.SaveConnectionSettings), this))
                {
                    return false;
                }
                // Removing the previous result page keeps repeated Next presses from stacking
                // several result pages.
                if (this.nextPage != null)
                {
                    this.Wizard.RemovePage(this.nextPage);
                }
                this.nextPage = this.CreateResultPage();
                this.Wizard.AddNextPage(this.nextPage);
                // The dynamic-setup page is dropped, and its static reference cleared, so the
                // wizard ends at the new result page.
                if (WelcomePage.TheAfterLastPageForDynamicSetup != null)
                {
                    this.Wizard.RemovePage(WelcomePage.TheAfterLastPageForDynamicSetup);
                    WelcomePage.TheAfterLastPageForDynamicSetup = null;
                }
                this.SaveToWizardResult();
                return base.OnNext();
            }
            bool result = false;
            if (SQLWizard.LogicWorker.CheckUIParams(this))
            {
                this.backgroundConnection.RunWorkerAsync();
            }
            else
            {
                if (!string.IsNullOrEmpty(this.resultMessage))
                {
                    this.ShowError(this.resultMessage);
                }
                return false;
            }
            this.waitingForm.Text = d.eb();
            this.waitingForm.DescriptionText = d.em();
            // ShowDialog returns when the RunWorkerCompleted handler closes the form.
            this.waitingForm.ShowDialog();
            if (this.isCheckedConnection)
            {
                result = this.OnNext();
            }
            return result;
        }

        /// <summary>
        /// Runs on the worker thread; its bool result is read back in RunWorkerCompleted.
        /// </summary>
        private void backgroundConnection_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = SQLWizard.LogicWorker.CheckParams(this);
        }

        /// <summary>
        /// Closing the waiting form ends the modal wait in OnNext; on failure the message is shown
        /// and cleared so it does not carry into the next attempt.
        /// </summary>
        private void backgroundConnection_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.waitingForm.Close();
            if ((bool) e.Result)
            {
                this.isCheckedConnection = true;
                return;
            }
            this.ShowError(this.resultMessage);
            this.resultMessage = string.Empty;
        }

        private void InitializeSettings()
        {
            this.wizardConfig = SQLWizard.WizardConfig;
            this.SetWizardResult(SQLWizard.WizardResult);
        }

        /// <summary>
        /// When settings are not from the registry, the two pages before this one are removed by
        /// calling RemovePage twice with the same index. Example: at index 4 both calls target
        /// index 2. The pageIndex &gt; 1 guard keeps that index at 0 or more.
        /// </summary>
        public override bool OnPrevious()
        {
            if (!this.isUseRegistrySettings)
            {
                int pageIndex = this.Wizard.GetPageIndex(this);
                if (pageIndex > 1)
                {
                    this.Wizard.RemovePage(pageIndex - 2);
                    this.Wizard.RemovePage(pageIndex - 2);
                }
            }
            return base.OnPrevious();
        }

        /// <summary>
        /// Writes the form values under the wizard's registry path: server, user, password passed
        /// through CommonUtils.EncodeString, and the integrated-auth checkbox as 1 or 0. The
        /// database name is written only outside the common wizard, and retention values only when
        /// retention is shown. Errors are traced and not rethrown, and the key is closed in
        /// finally.
        /// </summary>
        private void SaveConnectionSettings()
        {
            Microsoft.Win32.RegistryKey currentUser = null;
            try
            {
                currentUser = CommonUtils.GetOrCreateWorkedRegistryKey(this.wizardConfig.RegistryPathToWrite, g.ia(180344906));
                if (currentUser != null)
                {
                    // Convert.ToInt32(true) stores 1.
                    Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180344866), Convert.ToInt32(true));
                    Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180344850), this.tbServer.Text);
                    if (!this.wizardConfig.IsCommonWizard)
                    {
                        Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180348903), this.tbDb.Text);
                    }
                    Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180353867), 0);
                    Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180348918), this.tbUser.Text);
                    Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180348869), CommonUtils.EncodeString(this.tbPwd.Text));
                    Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180348884), this.cbIntegrated.Checked ? 1 : 0);
                    Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180348837), this.tbRS.Text);
                    Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180348849), this.tbRM.Text);
                    if (this.wizardConfig.IsShowRetention)
                    {
                        currentUser.SetValue(g.ia(180322545), this.cbStoreRecEnabled.Checked ? 1 : 0);
                        currentUser.SetValue(g.ia(180322509), this.tbStoreRecDays.Text);
                    }
                    // An existing value is overwritten through the open key; a missing one is
                    // created explicitly as a DWord through the key's full name.
                    object OldValue = currentUser.GetValue(g.ia(180344883));
                    if (OldValue != null)
                    {
                        currentUser.SetValue(g.ia(180344883), 0);
                    }
                    else
                    {
                        Microsoft.Win32.Registry.SetValue(currentUser.Name, g.ia(180344883), 0, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Trace.TraceError(g.ia(180322526) + exception);
            }
            finally
            {
                if (currentUser != null)
                {
                    currentUser.Close();
                }
            }
        }

        /// <summary>
        /// Fills the fields from the registry key, using a default for each missing value. If the
        /// key cannot be obtained or reading throws, it falls back to defaults built from the
        /// machine name and default database name. The key is closed in finally either way.
        /// </summary>
        private void LoadConnectionSettings()
        {
            string defaultServer = String.Format(g.ia(180354014), System.Environment.MachineName.ToLower());
            string defaultReportServer = String.Format(g.ia(180322463), System.Environment.MachineName);
            string defaultReportManager = String.Format(g.ia(180322368), System.Environment.MachineName);
            Microsoft.Win32.RegistryKey currentUser = null;
            try
            {
                try
                {
                    currentUser = CommonUtils.GetOrCreateWorkedRegistryKey(this.wizardConfig.RegistryPathToWrite, g.ia(180344906));
                    if (currentUser != null)
                    {
                        string serverName = currentUser.GetValue(g.ia(180344850), defaultServer).ToString();
                        this.tbServer.Text = serverName;
                        char[] splitter = new char[1];
                        splitter[0] = '\\';
                        // The part before the first backslash is treated as the host for the
                        // report defaults. Example: "host\inst" gives "host", while a name
                        // starting with a backslash gives an empty first part, so the machine-name
                        // defaults stay.
                        string[] parts = serverName.Split(splitter);
                        if (!String.IsNullOrEmpty(parts[0]))
                        {
                            defaultReportServer = String.Format(g.ia(180322463), parts[0]);
                            defaultReportManager = String.Format(g.ia(180322368), parts[0]);
                        }
                        if (!this.wizardConfig.IsCommonWizard)
                        {
                            this.tbDb.Text = currentUser.GetValue(g.ia(180348903), this.defaultDatabaseName).ToString();
                            // A stored empty string counts as missing and is replaced by the
                            // provider default.
                            if (String.IsNullOrEmpty(this.tbDb.Text))
                            {
                                this.tbDb.Text = this.defaultDatabaseName;
                            }
                        }
                        this.tbUser.Text = currentUser.GetValue(g.ia(180348918), string.Empty).ToString();
                        this.tbRS.Text = currentUser.GetValue(g.ia(180348837), defaultReportServer).ToString();
                        this.tbRM.Text = currentUser.GetValue(g.ia(180348849), defaultReportManager).ToString();
                        this.tbPwd.Text = CommonUtils.DecodeString(currentUser.GetValue(g.ia(180348869), string.Empty).ToString());
                        // Missing integrated-auth value defaults to 1, i.e. checked; missing
                        // retention flag defaults to 0 and missing day count to 5.
                        this.cbIntegrated.Checked = Convert.ToBoolean(currentUser.GetValue(g.ia(180348884), 1));
                        if (this.wizardConfig.IsShowRetention)
                        {
                            this.cbStoreRecEnabled.Checked = Convert.ToBoolean(currentUser.GetValue(g.ia(180322545), 0));
                            this.tbStoreRecDays.Text = currentUser.GetValue(g.ia(180322509), 5).ToString();
                            if (String.IsNullOrEmpty(this.tbStoreRecDays.Text))
                            {
                                this.tbStoreRecDays.Text = d.ei();
                            }
                        }
                    }
                    else
                    {
                        this.tbServer.Text = defaultServer;
                        this.tbDb.Text = this.defaultDatabaseName;
                        this.cbIntegrated.Checked = true;
                        this.tbRS.Text = defaultReportServer;
                        this.tbRM.Text = defaultReportManager;
                        this.cbStoreRecEnabled.Checked = true;
                        this.tbStoreRecDays.Text = d.ei();
                    }
                }
                catch (Exception exception)
                {
                    System.Diagnostics.Trace.TraceError(g.ia(180322348) + exception);
                    this.tbServer.Text = defaultServer;
                    this.tbDb.Text = this.defaultDatabaseName;
                    this.cbIntegrated.Checked = true;
                    this.tbRS.Text = defaultReportServer;
                    this.tbRM.Text = defaultReportManager;
                    this.cbStoreRecEnabled.Checked = true;
                    this.tbStoreRecDays.Text = d.ei();
                }
            }
            finally
            {
                if (currentUser != null)
                {
                    currentUser.Close();
                }
            }
        }

        /// <summary>
        /// On first activation only: drops a stale result page, shows or hides the retention and
        /// database controls, and derives the default database name from the first
        /// backslash-separated segment of RegistryPathToWrite. Example: "Provider\Sub" passes
        /// "Provider". It then loads registry values or sets fresh defaults, and enables each
        /// browse button only when its address is non-blank.
        /// </summary>
        public override void OnActivated()
        {
            if (this.isFirstActivation)
            {
                if (this.nextPage != null)
                {
                    this.Wizard.RemovePage(this.nextPage);
                    this.nextPage = null;
                }
                if (this.wizardConfig.IsShowRetention)
                {
                    this.cbStoreRecEnabled.Visible = true;
                    this.tbStoreRecDays.Visible = true;
                    this.label13.Visible = true;
                }
                else
                {
                    this.cbStoreRecEnabled.Visible = false;
                    this.tbStoreRecDays.Visible = false;
                    this.label13.Visible = false;
                }
                this.tbDb.Visible = !this.wizardConfig.IsCommonWizard;
                this.label2.Visible = !this.wizardConfig.IsCommonWizard;
                char[] splitter = new char[1];
                splitter[0] = '\\';
                this.defaultDatabaseName = SQLWizard.LogicWorker.GetProviderDefaultDatabaseName(this.wizardConfig.RegistryPathToWrite.Split(splitter)[0]);
                if (this.isUseRegistrySettings)
                {
                    this.LoadConnectionSettings();
                }
                else
                {
                    this.tbServer.Text = System.Environment.MachineName + d.eh();
                    this.tbDb.Text = this.defaultDatabaseName;
                    this.tbUser.Text = string.Empty;
                    this.tbPwd.Text = string.Empty;
                    this.cbIntegrated.Checked = true;
                    this.tbRS.Text = d.ej() + System.Environment.MachineName + d.el();
                    this.tbRM.Text = d.ej() + System.Environment.MachineName + d.ek();
                    if (this.wizardConfig.IsShowRetention)
                    {
                        // Fresh setups start with retention off, so the day counter and its label
                        // are disabled to match the checkbox.
                        this.cbStoreRecEnabled.Checked = false;
                        this.tbStoreRecDays.Text = d.ei();
                        this.tbStoreRecDays.Enabled = false;
                        this.label13.Enabled = false;
                    }
                }
                this.btnRepServer.Enabled = !string.IsNullOrEmpty(this.tbRS.Text.Trim());
                this.btnRepManager.Enabled = !string.IsNullOrEmpty(this.tbRM.Text.Trim());
            }
            this.isFirstActivation = false;
        }

        /// <summary>
        /// Relies on isSuccessfullyConfigured and resultMessage as they stand after
        /// ConfigureDatabase in OnNext.
        /// </summary>
        private EllaVanLib.WizardFramework.WizardPage CreateResultPage()
        {
            if (!this.isSuccessfullyConfigured)
            {
                return new ErrorResultPage(this.Wizard, this.resultMessage);
            }
            return new FinishPage(this.Wizard, this.resultMessage);
        }

        /// <summary>
        /// Launch failures are traced; the link still shows as visited.
        /// </summary>
        private void linkManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.linkManual.LinkVisited = true;
            try
            {
                System.Diagnostics.Process.Start(g.ia(180353783));
            }
            catch (Exception exception)
            {
                System.Diagnostics.Trace.TraceError(g.ia(180341892) + exception);
            }
        }

        /// <summary>
        /// Opens the report server address through the shell; any failure to start is ignored.
        /// </summary>
        private void btnRepServer_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(this.tbRS.Text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Leading newline characters are trimmed so the message box does not open with blank
        /// lines.
        /// </summary>
        private void ShowError(string message)
        {
            MessageBox.Show(this, message.TrimStart(Environment.NewLine.ToCharArray()), d.eb(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// A whitespace-only address counts as empty and disables the button.
        /// </summary>
        private void tbRM_TextChanged(object sender, EventArgs e)
        {
            this.btnRepManager.Enabled = !string.IsNullOrEmpty(this.tbRM.Text) && !string.IsNullOrEmpty(this.tbRM.Text.Trim());
        }

        /// <summary>
        /// Derives a server name for ParseRsRm: empty text or a match with a fixed string (ignoring
        /// case) gives a fixed name, and text starting with a backslash gets that fixed name as
        /// prefix. A fixed substring is replaced in the box, which raises this handler again with
        /// the new text, and the caret is moved to the end. Each report field that is non-empty is
        /// rewritten only when ParseRsRm returns a non-empty value.
        /// </summary>
        private void tbServer_TextChanged(object sender, EventArgs e)
        {
            string serverName = string.Empty;
            if (string.IsNullOrEmpty(this.tbServer.Text))
            {
                serverName = g.ia(180347730);
            }
            else if (string.Compare(this.tbServer.Text, g.ia(180347682), StringComparison.OrdinalIgnoreCase) == 0)
            {
                serverName = g.ia(180347730);
            }
            else
            {
                try
                {
                    if (this.tbServer.Text.Contains(g.ia(180340300)))
                    {
                        this.tbServer.Text = this.tbServer.Text.Replace(g.ia(180340300), g.ia(180340593));
                        this.tbServer.SelectionStart = this.tbServer.Text.Length;
                    }
                    char[] splitter = new char[1];
                    splitter[0] = '\\';
                    string[] parts = this.tbServer.Text.Split(splitter);
                    // Split always returns at least one element, so parts[0] exists here.
                    if (parts.Length > 0)
                    {
                        if (string.Compare(parts[0], string.Empty, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            serverName = g.ia(180347730) + this.tbServer.Text;
                        }
                        else
                        {
                            serverName = this.tbServer.Text;
                        }
                    }
                }
                catch
                {
                    serverName = this.tbServer.Text;
                }
            }
            if (!string.IsNullOrEmpty(this.tbRS.Text))
            {
                string parsedReportServer = string.Empty;
                SQLWizard.LogicWorker.ParseRsRm(true, serverName, this.tbRS.Text, ref parsedReportServer);
                if (!string.IsNullOrEmpty(parsedReportServer))
                {
                    this.tbRS.Text = parsedReportServer;
                }
            }
            if (!string.IsNullOrEmpty(this.tbRM.Text))
            {
                string parsedReportManager = string.Empty;
                SQLWizard.LogicWorker.ParseRsRm(false, serverName, this.tbRM.Text, ref parsedReportManager);
                if (!string.IsNullOrEmpty(parsedReportManager))
                {
                    this.tbRM.Text = parsedReportManager;
                }
            }
        }

        /// <summary>
        /// Copies the field values into the result object taken from SQLWizard.WizardResult and
        /// marks it configured. Retention comes from int.Parse of the day counter text, whose range
        /// is 1 to 999.
        /// </summary>
        private void SaveToWizardResult()
        {
            this.WizardResult.Database = this.tbDb.Text;
            this.WizardResult.Server = this.tbServer.Text;
            this.WizardResult.RetentionEnabled = this.cbStoreRecEnabled.Checked;
            this.WizardResult.WindowsAuthEnabled = this.cbIntegrated.Checked;
            this.WizardResult.User = this.tbUser.Text;
            this.WizardResult.Password = this.tbPwd.Text;
            this.WizardResult.Retention = int.Parse(this.tbStoreRecDays.Text);
            this.WizardResult.ReportManager = this.tbRM.Text;
            this.WizardResult.ReportServer = this.tbRS.Text;
            this.WizardResult.SqlEnabled = true;
            this.WizardResult.Configured = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their handlers. The retention checkbox enables the day
        /// counter and its label. The integrated-auth checkbox disables the user and password boxes
        /// when checked. Non-blank report server and report manager text enables the matching
        /// browse buttons, which open those addresses and ignore launch failures.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConfiguringPage));
            this.label13 = new Label();
            this.cbStoreRecEnabled = new CheckBox();
            this.btnRepManager = new Button();
            this.btnRepServer = new Button();
            this.tbRM = new TextBox();
            this.ilIcons = new ImageList(this.components);
            this.label7 = new Label();
            this.label10 = new Label();
            this.label9 = new Label();
            this.tbRS = new TextBox();
            this.tbPwd = new TextBox();
            this.tbUser = new TextBox();
            this.tbDb = new TextBox();
            this.tbServer = new TextBox();
            this.label4 = new Label();
            this.ilState = new ImageList(this.components);
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.cbIntegrated = new CheckBox();
            this.tbStoreRecDays = new NumericUpDown();
            this.panel1 = new Panel();
            this.TopText = new Label();
            this.linkManual = new LinkLabel();
            this.label8 = new Label();
            this.separatorLabel = new Label();
            ((System.ComponentModel.ISupportInitialize)((object) this.tbStoreRecDays)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.label13.AutoSize = true;
            this.label13.Enabled = false;
            this.label13.Location = new Point(281, 0x13d);
            this.label13.Name = g.ia(180326376);
            this.label13.Size = new Size(0x1d, 13);
            this.label13.TabIndex = 0x15;
            this.label13.Text = g.ia(180326398);
            this.cbStoreRecEnabled.AutoSize = true;
            this.cbStoreRecEnabled.Location = new Point(0x21, 0x13c);
            this.cbStoreRecEnabled.Name = g.ia(180326337);
            this.cbStoreRecEnabled.Size = new Size(0xc0, 0x11);
            this.cbStoreRecEnabled.TabIndex = 0x13;
            this.cbStoreRecEnabled.Text = g.ia(180326361);
            this.cbStoreRecEnabled.UseVisualStyleBackColor = true;
            this.cbStoreRecEnabled.CheckedChanged += new EventHandler((object sender, EventArgs e) =>
            {
                this.label13.Enabled = this.tbStoreRecDays.Enabled = this.cbStoreRecEnabled.Checked;
            });
            this.btnRepManager.Location = new Point(0x197, 0xed);
            this.btnRepManager.Name = g.ia(180324152);
            this.btnRepManager.Size = new Size(0x4b, 0x17);
            this.btnRepManager.TabIndex = 15;
            this.btnRepManager.Text = g.ia(180324116);
            this.btnRepManager.UseVisualStyleBackColor = true;
            this.btnRepManager.Click += new EventHandler((object sender, EventArgs e) =>
            {
                try
                {
                    System.Diagnostics.Process.Start(this.tbRM.Text);
                }
                catch (Exception)
                {
                }
            });
            this.btnRepServer.Location = new Point(0x197, 0xcf);
            this.btnRepServer.Name = g.ia(180324121);
            this.btnRepServer.Size = new Size(0x4b, 0x17);
            this.btnRepServer.TabIndex = 12;
            this.btnRepServer.Text = g.ia(180324116);
            this.btnRepServer.UseVisualStyleBackColor = true;
            this.btnRepServer.Click += new EventHandler(this.btnRepServer_Click);
            this.tbRM.Location = new Point(0x94, 0xee);
            this.tbRM.MaxLength = 0x100;
            this.tbRM.Name = g.ia(180353184);
            this.tbRM.Size = new Size(0xfd, 20);
            this.tbRM.TabIndex = 14;
            this.tbRM.TextChanged += new EventHandler(this.tbRM_TextChanged);
            this.ilIcons.ImageStream = (ImageListStreamer) resourceManager.GetObject(g.ia(180326284));
            this.ilIcons.TransparentColor = Color.Transparent;
            this.ilIcons.Images.SetKeyName(0, g.ia(180326246));
            this.ilIcons.Images.SetKeyName(1, g.ia(180326261));
            this.ilIcons.Images.SetKeyName(2, g.ia(180326215));
            this.ilIcons.Images.SetKeyName(3, g.ia(180326237));
            this.ilIcons.Images.SetKeyName(4, g.ia(180326186));
            this.ilIcons.Images.SetKeyName(5, g.ia(180326202));
            this.ilIcons.Images.SetKeyName(6, g.ia(180326153));
            this.label7.AutoSize = true;
            this.label7.Location = new Point(0x91, 0x106);
            this.label7.Name = g.ia(180353195);
            this.label7.Size = new Size(0x9f, 13);
            this.label7.TabIndex = 0x10;
            this.label7.Text = g.ia(180326174);
            this.label10.AutoSize = true;
            this.label10.Location = new Point(30, 0xf2);
            this.label10.Name = g.ia(180353279);
            this.label10.Size = new Size(0x70, 13);
            this.label10.TabIndex = 13;
            this.label10.Text = g.ia(180326086);
            this.label9.AutoSize = true;
            this.label9.Location = new Point(30, 0xd4);
            this.label9.Name = g.ia(180353296);
            this.label9.Size = new Size(0x65, 13);
            this.label9.TabIndex = 10;
            this.label9.Text = g.ia(180326104);
            this.tbRS.Location = new Point(0x94, 0xd0);
            this.tbRS.MaxLength = 0x100;
            this.tbRS.Name = g.ia(180353293);
            this.tbRS.Size = new Size(0xfd, 20);
            this.tbRS.TabIndex = 11;
            this.tbRS.TextChanged += new EventHandler((object sender, EventArgs e) =>
            {
                this.btnRepServer.Enabled = !string.IsNullOrEmpty(this.tbRS.Text) && !string.IsNullOrEmpty(this.tbRS.Text.Trim());
            });
            this.tbPwd.Location = new Point(0x94, 0x95);
            this.tbPwd.MaxLength = 0x40;
            this.tbPwd.Name = g.ia(180354143);
            this.tbPwd.Size = new Size(0x14e, 20);
            this.tbPwd.TabIndex = 7;
            this.tbPwd.UseSystemPasswordChar = true;
            this.tbUser.Location = new Point(0x94, 0x74);
            this.tbUser.MaxLength = 0x40;
            this.tbUser.Name = g.ia(180353336);
            this.tbUser.Size = new Size(0x14e, 20);
            this.tbUser.TabIndex = 5;
            this.tbDb.Location = new Point(0x94, 0x11f);
            this.tbDb.MaxLength = 0x80;
            this.tbDb.Name = g.ia(180326065);
            this.tbDb.Size = new Size(0x14e, 20);
            this.tbDb.TabIndex = 0x12;
            this.tbServer.Location = new Point(0x94, 0x40);
            this.tbServer.MaxLength = 0x80;
            this.tbServer.Name = g.ia(180353321);
            this.tbServer.Size = new Size(0x14e, 20);
            this.tbServer.TabIndex = 2;
            this.tbServer.TextChanged += new EventHandler(this.tbServer_TextChanged);
            this.label4.AutoSize = true;
            this.label4.Location = new Point(0x30, 0x98);
            this.label4.Name = g.ia(180353434);
            this.label4.Size = new Size(0x38, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = g.ia(180354182);
            this.ilState.ImageStream = (ImageListStreamer) resourceManager.GetObject(g.ia(180326020));
            this.ilState.TransparentColor = Color.Transparent;
            this.ilState.Images.SetKeyName(0, g.ia(180326046));
            this.ilState.Images.SetKeyName(1, g.ia(180325994));
            this.ilState.Images.SetKeyName(2, g.ia(180326011));
            this.label3.AutoSize = true;
            this.label3.Location = new Point(0x30, 0x77);
            this.label3.Name = g.ia(180350797);
            this.label3.Size = new Size(0x3d, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = g.ia(180354208);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(15, 290);
            this.label2.Name = g.ia(180340014);
            this.label2.Size = new Size(0x5b, 13);
            this.label2.TabIndex = 0x11;
            this.label2.Text = g.ia(180325973);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(15, 0x43);
            this.label1.Name = g.ia(180340066);
            this.label1.Size = new Size(0x6c, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = g.ia(180325932);
            this.cbIntegrated.AutoSize = true;
            this.cbIntegrated.Location = new Point(0x12, 0x5c);
            this.cbIntegrated.Name = g.ia(180353400);
            this.cbIntegrated.Size = new Size(140, 0x11);
            this.cbIntegrated.TabIndex = 3;
            this.cbIntegrated.Text = g.ia(180325895);
            this.cbIntegrated.UseVisualStyleBackColor = true;
            this.cbIntegrated.CheckedChanged += new EventHandler((object sender, EventArgs e) =>
            {
                this.tbUser.Enabled = !this.cbIntegrated.Checked;
                this.tbPwd.Enabled = !this.cbIntegrated.Checked;
            });
            this.tbStoreRecDays.Enabled = false;
            this.tbStoreRecDays.Location = new Point(0xe4, 0x13b);
            this.tbStoreRecDays.Maximum = new decimal(new int[] { 0x3e7, 0, 0, 0 });
            this.tbStoreRecDays.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.tbStoreRecDays.Name = g.ia(180325860);
            this.tbStoreRecDays.Size = new Size(0x31, 20);
            this.tbStoreRecDays.TabIndex = 0x14;
            this.tbStoreRecDays.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.panel1.BackColor = Color.White;
            this.panel1.Controls.Add(this.TopText);
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = g.ia(180345989);
            this.panel1.Size = new Size(500, 0x35);
            this.panel1.TabIndex = 0;
            this.TopText.AutoSize = true;
            this.TopText.Font = new Font(g.ia(180342183), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.TopText.Location = new Point(17, 11);
            this.TopText.Name = g.ia(180345994);
            this.TopText.Size = new Size(0xb9, 0x10);
            this.TopText.TabIndex = 0;
            this.TopText.Text = g.ia(180325873);
            this.linkManual.AutoSize = true;
            this.linkManual.LinkArea = new LinkArea(0, 0x10);
            this.linkManual.Location = new Point(15, 0x159);
            this.linkManual.Name = g.ia(180341319);
            this.linkManual.Size = new Size(0x126, 0x11);
            this.linkManual.TabIndex = 0x16;
            this.linkManual.TabStop = true;
            this.linkManual.Text = g.ia(180353030);
            this.linkManual.UseCompatibleTextRendering = true;
            this.linkManual.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkManual_LinkClicked);
            this.label8.AutoSize = true;
            this.label8.Location = new Point(15, 0xb5);
            this.label8.Name = g.ia(180353178);
            this.label8.Size = new Size(0x9b, 13);
            this.label8.TabIndex = 8;
            this.label8.Text = g.ia(180353135);
            this.separatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.separatorLabel.Location = new Point(170, 0xbd);
            this.separatorLabel.MinimumSize = new Size(0, 2);
            this.separatorLabel.Name = g.ia(180325840);
            this.separatorLabel.Size = new Size(0x138, 2);
            this.separatorLabel.TabIndex = 0x17;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.separatorLabel);
            base.Controls.Add(this.label8);
            base.Controls.Add(this.linkManual);
            base.Controls.Add(this.panel1);
            base.Controls.Add(this.tbStoreRecDays);
            base.Controls.Add(this.label13);
            base.Controls.Add(this.cbStoreRecEnabled);
            base.Controls.Add(this.btnRepManager);
            base.Controls.Add(this.btnRepServer);
            base.Controls.Add(this.tbRM);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.label10);
            base.Controls.Add(this.label9);
            base.Controls.Add(this.tbRS);
            base.Controls.Add(this.tbPwd);
            base.Controls.Add(this.tbUser);
            base.Controls.Add(this.tbDb);
            base.Controls.Add(this.tbServer);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.cbIntegrated);
            this.Name = g.ia(180325797);
            base.Size = new Size(500, 0x171);
            ((System.ComponentModel.ISupportInitialize)((object) this.tbStoreRecDays)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
