/*
 * Collects the SQL Server and Reporting Services settings on one wizard page and, when the user
 * presses Next, validates and saves them for every provider of the managed object. On load the
 * controls are filled from the saved registry settings or from built-in defaults. The Report
 * Server and Report Manager paths follow the SQL Server name until the user edits them, which two
 * sticky flags and an in-progress flag track. OnNext runs the apply step and then tells WizardFlow
 * whether the additional settings page is needed. SQLWizardController wraps the separate SQL setup
 * wizard and its "already configured" registry flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using EllaVanLib.WizardFramework;
using EllaVanLib;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.CommonHelper;


namespace EllaVan.ChangeReporterSnapIn
{
    public class SQLSettingsWizardPage : WizardPage
    {
        /// <summary>
        /// Static fields are initialized before the instance initializer of m_SettingsRegistry, so
        /// both values are ready when the registry manager is constructed.
        /// </summary>
        private static string ProductRegistryKey = ResourceStrings.LookupString(2076751990);
        private static string ConsoleName = ConfigurationSettings.EllaVanManagamentConsoleName;

        /// <summary>
        /// Its Configuration.Settings.SQLReportingSettings object is filled from the controls by
        /// InitializeSQLSettings once every check passes.
        /// </summary>
        ChangeReporterConfigurator.ChangeReporterConfigurator m_changeReporterConfigurator;
        /// <summary>
        /// Its ManagedObject.ProviderReferences is the list of providers that have SQL reporting
        /// disabled, or that get default settings, when Next is pressed.
        /// </summary>
        WizardSharedData m_wizardSharedData;

        /// <summary>
        /// Reads the saved settings on Load, and again after the SQL wizard has run so the controls
        /// show what the wizard stored.
        /// </summary>
        SQLReportingSettingsRegistryManager m_SettingsRegistry = new SQLReportingSettingsRegistryManager(ConsoleName, ProductRegistryKey);
        /// <summary>
        /// Guards the body of OnNext; succeeded stays false unless Run invokes the action, so the
        /// page does not advance in that case.
        /// </summary>
        FuncRunOnceInvocation m_FuncRunOnceInvocation = new FuncRunOnceInvocation();
        
        #region Constructor
        /// <summary>
        /// The fields are stored before InitializeComponent because the designer code wires
        /// handlers that may run while controls are set up.
        /// </summary>
        public SQLSettingsWizardPage(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator,
            WizardSharedData wizardSharedData)
            : base(wizard)
        {
            m_changeReporterConfigurator = changeReporterConfigurator;
            m_wizardSharedData = wizardSharedData;

            InitializeComponent();

            Headline = UiResources.GetText037();
        }
        #endregion

        /// <summary>
        /// Setting textBox_SQLServer first fires m_serverName_TextChanged, which may rewrite both
        /// SRS paths; the later assignments then overwrite them with the stored values. The using
        /// block is built from one action that detaches the two path TextChanged handlers and one
        /// that reattaches them, so while they are detached the loaded paths do not set the
        /// user-edited flags.
        /// </summary>
        void SetSQLReportingSettings(SQLReportingSettings sqlSettings)
        {
            Action setDefaultAction = new Action(() =>
            {
                DisableEnableSRSPathEventHandlers(false);
            });
            Action action = new Action(() =>
            {
                DisableEnableSRSPathEventHandlers(true);
            });

            using (AcquiredFuncInvocation lockSRSDynamicChange = new AcquiredFuncInvocation(setDefaultAction, action))
            {
                this.textBox_SQLServer.Text = sqlSettings.SQLServer;
                this.textBox_UserName.Text = sqlSettings.User;
                this.textBox_Password.Text = sqlSettings.Password;
                this.checkBox_IntegratedSecurity.Checked = sqlSettings.IsIntegratedSecurityEnabled;

                this.textBox_ReportServer.Text = sqlSettings.SRSReportServer;
                this.textBox_ReportManager.Text = sqlSettings.SRSReportManager;
            }
        }

        /// <summary>
        /// Removing with a new delegate works because delegate equality compares target and method.
        /// Each call with true adds one more subscription, so calls should alternate with calls
        /// passing false.
        /// </summary>
        void DisableEnableSRSPathEventHandlers(bool enable)
        {
            if (enable)
            {
                this.textBox_ReportServer.TextChanged += new EventHandler(ReportServer_TextChanged);
                this.textBox_ReportManager.TextChanged += new EventHandler(ReportManager_TextChanged);
            }
            else
            {
                this.textBox_ReportServer.TextChanged -= new EventHandler(ReportServer_TextChanged);
                this.textBox_ReportManager.TextChanged -= new EventHandler(ReportManager_TextChanged);
            }
        }

        /// <summary>
        /// Same pattern as SetSQLReportingSettings: the SQL Server assignment triggers the
        /// dependent-path rewrite, and the two path assignments then set the default URLs without
        /// marking them user-edited.
        /// </summary>
        void SetDefaultSqlReportingSettings()
        {
            this.checkBox_IntegratedSecurity.Checked = true;

            this.radioButton_UseDefaultSRSServer.Checked = true;
            this.radioButton_useCustom.Checked = false;

            Action setDefaultAction = new Action(() =>
            {
                DisableEnableSRSPathEventHandlers(false);
            });

            Action action = new Action(() =>
            {
                DisableEnableSRSPathEventHandlers(true);
            });

            using (AcquiredFuncInvocation lockSRSDynamicChange = new AcquiredFuncInvocation(setDefaultAction, action))
            {
                this.textBox_SQLServer.Text = EllaVan.SRSPath.ReportsServerDefaultConstants.SqlServerInstance;
                this.textBox_ReportServer.Text = EllaVan.SRSPath.ReportsServerDefaultConstants.ReportServerUrl;
                this.textBox_ReportManager.Text = EllaVan.SRSPath.ReportsServerDefaultConstants.ReportManagerUrl;
            }
        }

        /// <summary>
        /// Sticky: once the user edits the Report Server path, m_serverName_TextChanged stops
        /// rewriting it from the server name.
        /// </summary>
        bool st_isDefaultSRSReportServerChanged;
        bool IsDefaultSRSReportServerChanged
        {
            get { return st_isDefaultSRSReportServerChanged; }
            set { st_isDefaultSRSReportServerChanged = value; }
        }

        bool st_isDefaultSRSReportManagerChanged;
        bool IsDefaultSRSReportManagerChanged
        {
            get { return st_isDefaultSRSReportManagerChanged; }
            set { st_isDefaultSRSReportManagerChanged = value; }
        }

        /// <summary>
        /// True only while m_serverName_TextChanged is rewriting the paths, so the path handlers
        /// can tell a programmatic change from a user edit.
        /// </summary>
        bool isServerNameChanging;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the result is (server set &amp;&amp; (integrated ||
        /// user set) &amp;&amp; custom checked) || default checked. Example: default radio checked
        /// gives true even with an empty server; custom checked, server "db1", integrated off and
        /// empty user gives false.
        /// </summary>
        private bool CanProceed()
        {
            if (!this.checkBox_UseSQLReport.Checked)
                return true;

            return !string.IsNullOrEmpty(this.textBox_SQLServer.Text) &&
                ((this.checkBox_IntegratedSecurity.Checked ||
                !string.IsNullOrEmpty(this.textBox_UserName.Text)) && this.radioButton_useCustom.Checked) ||
                this.radioButton_UseDefaultSRSServer.Checked;
        }

        private SQLReportingSettings GetSQLReportingSettings()
        {
            return m_changeReporterConfigurator.Configuration.Settings.SQLReportingSettings;
        }

        private void DisableEnableCustomSettings(bool enabled)
        {
            this.groupBox_CustomSettings.Enabled = enabled;
        }

        /// <summary>
        /// When CheckBeforeStart succeeds, the controller's resolved URLs replace the text boxes.
        /// The path handlers are attached at this point and isServerNameChanging is false, so both
        /// user-edited flags become true.
        /// </summary>
        private void CheckSrsReports(SQLReportingSettings parameters)
        {
            EllaVan.SRSPath.SRSPathController controller = new EllaVan.SRSPath.SRSPathController();
            bool bResult = controller.CheckBeforeStart(parameters.SQLServer, parameters.User,
                parameters.Password,
                parameters.IsIntegratedSecurityEnabled,
                parameters.SRSReportServer,
                parameters.SRSReportManager, this);
            if (bResult)
            {
                textBox_ReportServer.Text = controller.ReportServer;
                textBox_ReportManager.Text = controller.ReportManager;
            }
        }

        #region WizardPage Overrides [OnNext()]
        /// <summary>
        /// Returning false keeps the wizard on this page.
        /// </summary>
        public override bool OnNext()
        {
            bool succeeded = false;
            m_FuncRunOnceInvocation.Run(new Action(() =>
            {
                succeeded = ProceedWithSQLSettings();
            }));
            return succeeded;
        }

        /// <summary>
        /// The flow update runs even when applying fails; it then passes false, as it does whenever
        /// reporting is unchecked.
        /// </summary>
        private bool ProceedWithSQLSettings()
        {
            bool result = ApplySQLReportingSettings();
            UpdateWizardFlow(this.checkBox_UseSQLReport.Checked && result);
            return result;
        }

        private void UpdateWizardFlow(bool useSqlReport)
        {
            WizardFlow.AddAdditionalSettingsPage(base.Wizard, m_changeReporterConfigurator, m_wizardSharedData, useSqlReport);
        }

        /// <summary>
        /// With reporting unchecked, every provider is switched off and its stored SQL settings are
        /// deleted under a name built from the provider name, a separator and the managed object
        /// name. The method then returns true without any connection check.
        /// </summary>
        private bool ApplySQLReportingSettings()
        {
            bool useSqlReport = this.checkBox_UseSQLReport.Checked;

            if (!useSqlReport)
            {
                foreach (ProviderReference item in m_wizardSharedData.ManagedObject.ProviderReferences)
                {
                    item.SQLReportingSettings.SQLReportingEnabled = false;
                    EllaVanLib.DB_Utils.DeleteSQLSettings(ResourceStrings.LookupString(2076751990),
                        (item.ProviderName + ResourceStrings.LookupString(2076751886) + item.ManagedObjectName));
                }

                return true;
            }

            // Stays true unless the SQL wizard fails or the outer catch runs; any exception from
            // the remote-connection check or the database lookups ends up in that catch.
            bool connectionStatus = true;
            try
            {
                // In default mode the SQL wizard collects the settings, and the controls are
                // reloaded from the registry so the later checks use what the wizard saved.
                if (this.radioButton_UseDefaultSRSServer.Checked)
                {
                    connectionStatus = RunSqlWizard();
                    if (!connectionStatus)
                        return false;

                    SetSQLReportingSettings(this.m_SettingsRegistry.Load());
                }

                InternalCheckRemoteConnectionScript(this, this.GetCustomSettingsFormConnection());

                // GetCustomSettingsFormConnection builds a fresh object from the controls on every
                // call, so the async connect and the later steps see any URLs that CheckSrsReports
                // just wrote.
                try
                {
                    CheckSrsReports(this.GetCustomSettingsFormConnection());
                    SRSReportServerConnector.AsyncConnectSRSReportServer(this.GetCustomSettingsFormConnection(), this);
                }
                catch (Exception ex)
                {
                    // OK unchecks reporting and returns true, so ProceedWithSQLSettings then
                    // passes false to the flow; Cancel returns false and the user stays on the
                    // page.
                    string BadConnectionMessage = string.Format(UiResources.GetText159(), ex.Message);

                    bool continueProccessing = System.Windows.Forms.MessageBox.Show(this, BadConnectionMessage, UiResources.GetText084(),
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;

                    if (continueProccessing)
                        this.checkBox_UseSQLReport.Checked = false;

                    return continueProccessing;
                }

                SQLReportingSettings sqlReportingSettings = this.GetCustomSettingsFormConnection();

                // Only providers accepted by ProviderFilter.IncludesInDBName get their default
                // database checked and their suite settings written below.
                List<ProviderReference> productsListUseDefaultSettings = new List<ProviderReference>();
                foreach (ProviderReference item in m_wizardSharedData.ManagedObject.ProviderReferences)
                {
                    if (ProviderFilter.IncludesInDBName(item))
                        productsListUseDefaultSettings.Add(item);
                }

                bool createProducts = true;

                if (productsListUseDefaultSettings.Count > 0)
                {
                    string notExistsDatabasesNames = string.Empty;
                    string confirmMessage = string.Empty;
                    foreach (ProviderReference item in productsListUseDefaultSettings)
                    {
                        sessioninterfaces.IChangeReporterProviderLicInfo providerLicenseInfo = item.ProviderLicInfo;
                        string productDBName = EllaVan.ProviderInteropController.ProviderDatabaseController.GetDefaultDatabaseName(
                            providerLicenseInfo.ProductCode);

                        if (EllaVan.ProviderInteropController.ProviderDatabaseController.DatabaseExists(sqlReportingSettings.SQLServer,
                            productDBName, sqlReportingSettings.IsIntegratedSecurityEnabled, sqlReportingSettings.User,
                            sqlReportingSettings.Password) == false)
                        {
                            // With several providers, each missing database adds one formatted
                            // line to the list; with a single provider its display name alone
                            // fills the confirmation text.
                            if (productsListUseDefaultSettings.Count > 1)
                            {
                                confirmMessage = UiResources.GetText101();
                                notExistsDatabasesNames += string.Format(ResourceStrings.LookupString(2076751894),
                                    item.ProviderDisplayName, Environment.NewLine);
                            }
                            else
                            {
                                notExistsDatabasesNames = productsListUseDefaultSettings[0].ProviderDisplayName;
                                confirmMessage = UiResources.GetText100();
                            }
                        }
                    }

                    // No missing database leaves the string empty, so createProducts stays true
                    // and no question is shown.
                    if (!string.IsNullOrEmpty(notExistsDatabasesNames))
                    {
                        createProducts = (MessageBox.Show(string.Format(confirmMessage, notExistsDatabasesNames), UiResources.GetText084(),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
                    }

                    if (createProducts == false)
                        return false;
                }

                // The controls are copied into the configurator only after every check and
                // confirmation has passed, so a failed or declined Next leaves the configuration
                // unchanged.
                InitializeSQLSettings();
                EllaVanLib.DB_Utils.SetShowDBConfigureDialog(ProductRegistryKey,
                    ConfigurationSettings.EllaVanManagamentConsoleName, 0);

                foreach (ProviderReference item in productsListUseDefaultSettings)
                {
                    SetCustomSuiteSQLSettings(item);
                }
            }
            catch (Exception exc)
            {
                connectionStatus = false;
                MessageBox.Show(exc.Message, UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return connectionStatus;
        }

        /// <summary>
        /// Path.Combine joins the two parts with the directory separator, e.g. "P1" and "Obj" give
        /// "P1\Obj" on Windows. Errors are shown on this page and not rethrown, so one failing
        /// provider does not stop the loop in ApplySQLReportingSettings.
        /// </summary>
        private void SetCustomSuiteSQLSettings(ProviderReference item)
        {
            try
            {
                item.UseDefaultSQLReportingSettings = true;
                string suiteSqlKey = System.IO.Path.Combine(item.ProviderLicInfo.ProductCode, m_wizardSharedData.ManagedObject.Name);
                EllaVanLib.DB_Utils.SetShowDBConfigureDialog(ProductRegistryKey, suiteSqlKey, 0);

                item.UpdateSQLReportingSettings();
            }
            catch (System.Exception exc)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), exc, this);
            }
        }

        /// <summary>
        /// Writes the same control values as GetCustomSettingsFormConnection, but into the
        /// configurator's shared settings object, and also marks reporting as enabled.
        /// </summary>
        void InitializeSQLSettings()
        {
            this.GetSQLReportingSettings().SQLReportingEnabled = true;
            this.GetSQLReportingSettings().SQLServer = this.textBox_SQLServer.Text;
            this.GetSQLReportingSettings().SRSReportServer = this.textBox_ReportServer.Text;
            this.GetSQLReportingSettings().SRSReportManager = this.textBox_ReportManager.Text;

            this.GetSQLReportingSettings().IsIntegratedSecurityEnabled = this.checkBox_IntegratedSecurity.Checked;
            this.GetSQLReportingSettings().User = this.textBox_UserName.Text;
            this.GetSQLReportingSettings().Password = this.textBox_Password.Text;
        }

        private SQLReportingSettings GetCustomSettingsFormConnection()
        {
            SQLReportingSettings settings = new SQLReportingSettings();
            settings.SQLServer = this.textBox_SQLServer.Text;
            settings.SRSReportServer = this.textBox_ReportServer.Text;
            settings.SRSReportManager = this.textBox_ReportManager.Text;
            settings.IsIntegratedSecurityEnabled = this.checkBox_IntegratedSecurity.Checked;
            settings.User = this.textBox_UserName.Text;
            settings.Password = this.textBox_Password.Text;
            return settings;
        }

        /// <summary>
        /// Its result decides whether ApplySQLReportingSettings continues in default mode.
        /// </summary>
        private bool RunSqlWizard()
        {
            return SQLWizardController.Start(this);
        }
        #endregion

        #region WizardPage Overrides [OnActivated()]
        /// <summary>
        /// Re-evaluates Next each time the page is shown, because the controls keep their state
        /// between visits.
        /// </summary>
        public override void OnActivated()
        {
            base.Wizard.EnableButton(NavButtonType.Next, CanProceed());
        }
        #endregion

        #region Controls Event Handlers
        /// <summary>
        /// Also wired to textBox_UserName.TextChanged, so typing a user name re-evaluates the Next
        /// button.
        /// </summary>
        private void m_enableSqlReport_CheckedChanged(object sender, EventArgs e)
        {
            base.Wizard.EnableButton(NavButtonType.Next, CanProceed());
            DisableEnableCustomSettings(this.checkBox_UseSQLReport.Checked);
        }

        /// <summary>
        /// The flag is raised before the paths are rewritten so ReportServer_TextChanged and
        /// ReportManager_TextChanged do not treat the rewrite as a user edit. An empty server name
        /// leaves both paths as they are.
        /// </summary>
        private void m_serverName_TextChanged(object sender, EventArgs e)
        {
            isServerNameChanging = true;
            m_enableSqlReport_CheckedChanged(sender, e);

            if (!String.IsNullOrEmpty(this.textBox_SQLServer.Text))
            {
                if (!IsDefaultSRSReportServerChanged)
                    this.textBox_ReportServer.Text = EllaVanLib.DB_Utils.ChangeSRSDependentPath(this.textBox_SQLServer.Text, this.textBox_ReportServer.Text);

                if (!IsDefaultSRSReportManagerChanged)
                    this.textBox_ReportManager.Text = EllaVanLib.DB_Utils.ChangeSRSDependentPath(this.textBox_SQLServer.Text, this.textBox_ReportManager.Text);
            }

            isServerNameChanging = false;
        }

        /// <summary>
        /// OR keeps the flag set once it is true; a programmatic rewrite never clears it.
        /// </summary>
        private void ReportServer_TextChanged(object sender, EventArgs e)
        {
            IsDefaultSRSReportServerChanged = IsDefaultSRSReportServerChanged | !isServerNameChanging;
        }

        private void ReportManager_TextChanged(object sender, EventArgs e)
        {
            IsDefaultSRSReportManagerChanged = IsDefaultSRSReportManagerChanged | !isServerNameChanging;
        }

        /// <summary>
        /// The credential boxes are usable only when integrated security is off, and Next is
        /// re-checked because CanProceed depends on the user name in that case.
        /// </summary>
        private void checkBox_IntegratedSecurity_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = !this.checkBox_IntegratedSecurity.Checked;
            this.textBox_Password.Enabled = enabled;
            this.textBox_UserName.Enabled = enabled;
            base.Wizard.EnableButton(NavButtonType.Next, CanProceed());
        }

        /// <summary>
        /// An empty or invalid URL throws inside Process.Start, and the exception is swallowed, so
        /// the click does nothing.
        /// </summary>
        private void button_OpenReportServer_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(this.textBox_ReportServer.Text);
            }
            catch (Exception)
            {
            }
        }

        private void button_OpenReportManager_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(this.textBox_ReportManager.Text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The server panel is enabled only when the custom option is both enabled and checked.
        /// </summary>
        private void radioButton_useCustom_CheckedChanged(object sender, EventArgs e)
        {
            this.panel_SQLServerSettings.Enabled = this.radioButton_useCustom.Enabled && this.radioButton_useCustom.Checked;
            base.Wizard.EnableButton(NavButtonType.Next, CanProceed());
        }

        /// <summary>
        /// Disabling groupBox_CustomSettings makes the child radio report Enabled as false, so this
        /// keeps the server panel disabled along with it.
        /// </summary>
        private void radioButton_useCustom_EnabledChanged(object sender, EventArgs e)
        {
            this.panel_SQLServerSettings.Enabled = this.radioButton_useCustom.Enabled && this.radioButton_useCustom.Checked;
        }

        private void radioButton_UseDefaultSRSServer_CheckedChanged(object sender, EventArgs e)
        {
            base.Wizard.EnableButton(NavButtonType.Next, CanProceed());
        }

        private void radioButton_UseDefaultSRSServer_EnabledChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Saved settings are used only when they name a SQL Server; a null result or an empty
        /// server falls back to the defaults.
        /// </summary>
        private void SQLSettingsWizardPage_Load(object sender, EventArgs e)
        {
            SQLReportingSettings settings = m_SettingsRegistry.Load();
            if (settings != null && !string.IsNullOrEmpty(settings.SQLServer))
            {
                SetSQLReportingSettings(settings);
                return;
            }

            SetDefaultSqlReportingSettings();
        }
        #endregion

        #region WizardPage Overloads

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// The server version is discarded; only whether it could be read matters. The first
        /// argument receives the server name taken from the settings.
        /// </summary>
        bool CheckLocalDatabase(string connectionString, string userName, string password, bool integrityCheck)
        {
            int version = 0;
            return EllaVan.ProviderInteropController.ProviderDatabaseController.TryGetSqlServerVersion(
                connectionString, integrityCheck, userName, password, out version);
        }

        /// <summary>
        /// The delegate captures sqlSettings, so each time the controller calls it the connection
        /// test uses the same server and credentials that were captured at the call.
        /// </summary>
        void InternalCheckRemoteConnectionScript(System.Windows.Forms.IWin32Window owner, ChangeReporterConfigurator.SQLReportingSettings sqlSettings)
        {
            EllaVan.SqlServerManagement.SqlServerManagementController.CheckRemoteConnections checkConnectionDelegate =
                new EllaVan.SqlServerManagement.SqlServerManagementController.CheckRemoteConnections(
                    delegate
                    {
                        bool testResult = CheckLocalDatabase(sqlSettings.SQLServer, sqlSettings.User,
                            sqlSettings.Password, sqlSettings.IsIntegratedSecurityEnabled);
            
                        return testResult;
                    });

            EllaVan.SQLReportViewer.SqlServerAllowRemoteConnectionsController.CheckAllowRemoteConnectionsSqlServerSettings(
                owner, UiResources.GetText084(), sqlSettings, checkConnectionDelegate);
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposed in Dispose when the page is disposed with disposing set.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label label_SQLServer;
        private TextBox textBox_SQLServer;
        private Label label_UserName;
        private TextBox textBox_UserName;
        private Label label_Password;
        private TextBox textBox_Password;
        private CheckBox checkBox_IntegratedSecurity;
        private Label label_ReportServer;
        private TextBox textBox_ReportServer;
        private Label label_ReportManager;
        private TextBox textBox_ReportManager;
        private CheckBox checkBox_UseSQLReport;
        private Button button_OpenReportServer;
        private Button button_OpenReportManager;
        private Panel panel_SQLServerSettings;
        private Panel groupBox_CustomSettings;
        private RadioButton radioButton_useCustom;
        private RadioButton radioButton_UseDefaultSRSServer;
        private Label label_Separator;
        public Label label8;

        /// <summary>
        /// The designer attaches the two path TextChanged handlers once, which
        /// DisableEnableSRSPathEventHandlers later detaches and reattaches. Reporting starts
        /// checked and the server panel starts disabled until the custom option is chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_SQLServer = new Label();
            this.textBox_SQLServer = new TextBox();
            this.label_UserName = new Label();
            this.textBox_UserName = new TextBox();
            this.label_Password = new Label();
            this.textBox_Password = new TextBox();
            this.checkBox_IntegratedSecurity = new CheckBox();
            this.label_ReportServer = new Label();
            this.textBox_ReportServer = new TextBox();
            this.label_ReportManager = new Label();
            this.textBox_ReportManager = new TextBox();
            this.checkBox_UseSQLReport = new CheckBox();
            this.button_OpenReportServer = new Button();
            this.button_OpenReportManager = new Button();
            this.panel_SQLServerSettings = new Panel();
            this.label_Separator = new Label();
            this.label8 = new Label();
            this.groupBox_CustomSettings = new Panel();
            this.radioButton_useCustom = new RadioButton();
            this.radioButton_UseDefaultSRSServer = new RadioButton();
            this.panel_SQLServerSettings.SuspendLayout();
            this.groupBox_CustomSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_SQLServer
            // 
            this.label_SQLServer.AutoSize = true;
            this.label_SQLServer.Location = new Point(3, 9);
            this.label_SQLServer.Name = ResourceStrings.LookupString(2076742745);
            this.label_SQLServer.Size = new Size(108, 13);
            this.label_SQLServer.TabIndex = 0;
            this.label_SQLServer.Text = ResourceStrings.LookupString(2076740162);
            // 
            // textBox_SQLServer
            // 
            this.textBox_SQLServer.Location = new Point(123, 6);
            this.textBox_SQLServer.Name = ResourceStrings.LookupString(2076742762);
            this.textBox_SQLServer.Size = new Size(354, 20);
            this.textBox_SQLServer.TabIndex = 1;
            this.textBox_SQLServer.Text = ResourceStrings.LookupString(2076742660);
            this.textBox_SQLServer.TextChanged += new EventHandler(this.m_serverName_TextChanged);
            // 
            // label_UserName
            // 
            this.label_UserName.AutoSize = true;
            this.label_UserName.Location = new Point(22, 65);
            this.label_UserName.Name = ResourceStrings.LookupString(2076742685);
            this.label_UserName.Size = new Size(61, 13);
            this.label_UserName.TabIndex = 2;
            this.label_UserName.Text = ResourceStrings.LookupString(2076747471);
            // 
            // textBox_UserName
            // 
            this.textBox_UserName.Location = new Point(123, 63);
            this.textBox_UserName.Name = ResourceStrings.LookupString(2076742691);
            this.textBox_UserName.Size = new Size(354, 20);
            this.textBox_UserName.TabIndex = 4;
            this.textBox_UserName.TextChanged += new EventHandler(this.m_enableSqlReport_CheckedChanged);
            // 
            // label_Password
            // 
            this.label_Password.AutoSize = true;
            this.label_Password.Location = new Point(22, 94);
            this.label_Password.Name = ResourceStrings.LookupString(2076742710);
            this.label_Password.Size = new Size(56, 13);
            this.label_Password.TabIndex = 3;
            this.label_Password.Text = ResourceStrings.LookupString(2076742848);
            // 
            // textBox_Password
            // 
            this.textBox_Password.Location = new Point(123, 93);
            this.textBox_Password.Name = ResourceStrings.LookupString(2076742864);
            this.textBox_Password.Size = new Size(354, 20);
            this.textBox_Password.TabIndex = 5;
            this.textBox_Password.UseSystemPasswordChar = true;
            // 
            // checkBox_IntegratedSecurity
            // 
            this.checkBox_IntegratedSecurity.AutoSize = true;
            this.checkBox_IntegratedSecurity.Location = new Point(5, 39);
            this.checkBox_IntegratedSecurity.Name = ResourceStrings.LookupString(2076742883);
            this.checkBox_IntegratedSecurity.Size = new Size(141, 17);
            this.checkBox_IntegratedSecurity.TabIndex = 6;
            this.checkBox_IntegratedSecurity.Text = ResourceStrings.LookupString(2076742785);
            this.checkBox_IntegratedSecurity.UseVisualStyleBackColor = true;
            this.checkBox_IntegratedSecurity.CheckedChanged += new EventHandler(this.checkBox_IntegratedSecurity_CheckedChanged);
            // 
            // label_ReportServer
            // 
            this.label_ReportServer.AutoSize = true;
            this.label_ReportServer.Location = new Point(20, 162);
            this.label_ReportServer.Name = ResourceStrings.LookupString(2076742823);
            this.label_ReportServer.Size = new Size(101, 13);
            this.label_ReportServer.TabIndex = 7;
            this.label_ReportServer.Text = ResourceStrings.LookupString(2076752364);
            // 
            // textBox_ReportServer
            // 
            this.textBox_ReportServer.Location = new Point(21, 180);
            this.textBox_ReportServer.Name = ResourceStrings.LookupString(2076742846);
            this.textBox_ReportServer.Size = new Size(369, 20);
            this.textBox_ReportServer.TabIndex = 8;
            this.textBox_ReportServer.Text = ResourceStrings.LookupString(2076742997);
            this.textBox_ReportServer.TextChanged += new EventHandler(this.ReportServer_TextChanged);
            // 
            // label_ReportManager
            // 
            this.label_ReportManager.AutoSize = true;
            this.label_ReportManager.Location = new Point(20, 213);
            this.label_ReportManager.Name = ResourceStrings.LookupString(2076752167);
            this.label_ReportManager.Size = new Size(112, 13);
            this.label_ReportManager.TabIndex = 10;
            this.label_ReportManager.Text = ResourceStrings.LookupString(2076752188);
            // 
            // textBox_ReportManager
            // 
            this.textBox_ReportManager.Location = new Point(23, 231);
            this.textBox_ReportManager.Name = ResourceStrings.LookupString(2076743034);
            this.textBox_ReportManager.Size = new Size(367, 20);
            this.textBox_ReportManager.TabIndex = 11;
            this.textBox_ReportManager.Text = ResourceStrings.LookupString(2076742928);
            this.textBox_ReportManager.TextChanged += new EventHandler(this.ReportManager_TextChanged);
            // 
            // checkBox_UseSQLReport
            // 
            this.checkBox_UseSQLReport.AutoSize = true;
            this.checkBox_UseSQLReport.Checked = true;
            this.checkBox_UseSQLReport.CheckState = CheckState.Checked;
            this.checkBox_UseSQLReport.Location = new Point(5, 0);
            this.checkBox_UseSQLReport.Name = ResourceStrings.LookupString(2076751908);
            this.checkBox_UseSQLReport.Size = new Size(99, 17);
            this.checkBox_UseSQLReport.TabIndex = 1;
            this.checkBox_UseSQLReport.Text = ResourceStrings.LookupString(2076742970);
            this.checkBox_UseSQLReport.UseVisualStyleBackColor = true;
            this.checkBox_UseSQLReport.CheckedChanged += new EventHandler(this.m_enableSqlReport_CheckedChanged);
            // 
            // button_OpenReportServer
            // 
            this.button_OpenReportServer.Location = new Point(402, 178);
            this.button_OpenReportServer.Name = ResourceStrings.LookupString(2076743120);
            this.button_OpenReportServer.Size = new Size(75, 23);
            this.button_OpenReportServer.TabIndex = 9;
            this.button_OpenReportServer.Text = ResourceStrings.LookupString(2076751943);
            this.button_OpenReportServer.UseVisualStyleBackColor = true;
            this.button_OpenReportServer.Click += new EventHandler(this.button_OpenReportServer_Click);
            // 
            // button_OpenReportManager
            // 
            this.button_OpenReportManager.Location = new Point(402, 231);
            this.button_OpenReportManager.Name = ResourceStrings.LookupString(2076743156);
            this.button_OpenReportManager.Size = new Size(75, 23);
            this.button_OpenReportManager.TabIndex = 12;
            this.button_OpenReportManager.Text = ResourceStrings.LookupString(2076743053);
            this.button_OpenReportManager.UseVisualStyleBackColor = true;
            this.button_OpenReportManager.Click += new EventHandler(this.button_OpenReportManager_Click);
            // 
            // panel_SQLServerSettings
            // 
            this.panel_SQLServerSettings.Controls.Add(this.label_Separator);
            this.panel_SQLServerSettings.Controls.Add(this.textBox_Password);
            this.panel_SQLServerSettings.Controls.Add(this.label8);
            this.panel_SQLServerSettings.Controls.Add(this.label_SQLServer);
            this.panel_SQLServerSettings.Controls.Add(this.button_OpenReportManager);
            this.panel_SQLServerSettings.Controls.Add(this.textBox_SQLServer);
            this.panel_SQLServerSettings.Controls.Add(this.button_OpenReportServer);
            this.panel_SQLServerSettings.Controls.Add(this.label_UserName);
            this.panel_SQLServerSettings.Controls.Add(this.textBox_ReportManager);
            this.panel_SQLServerSettings.Controls.Add(this.textBox_UserName);
            this.panel_SQLServerSettings.Controls.Add(this.label_ReportManager);
            this.panel_SQLServerSettings.Controls.Add(this.label_Password);
            this.panel_SQLServerSettings.Controls.Add(this.textBox_ReportServer);
            this.panel_SQLServerSettings.Controls.Add(this.checkBox_IntegratedSecurity);
            this.panel_SQLServerSettings.Controls.Add(this.label_ReportServer);
            this.panel_SQLServerSettings.Enabled = false;
            this.panel_SQLServerSettings.Location = new Point(20, 86);
            this.panel_SQLServerSettings.Name = ResourceStrings.LookupString(2076743059);
            this.panel_SQLServerSettings.Size = new Size(480, 273);
            this.panel_SQLServerSettings.TabIndex = 3;
            // 
            // label_Separator
            // 
            this.label_Separator.BorderStyle = BorderStyle.Fixed3D;
            this.label_Separator.Location = new Point(162, 139);
            this.label_Separator.MinimumSize = new Size(0, 1);
            this.label_Separator.Name = ResourceStrings.LookupString(2076747625);
            this.label_Separator.Size = new Size(316, 1);
            this.label_Separator.TabIndex = 25;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(3, 132);
            this.label8.Name = ResourceStrings.LookupString(2076747320);
            this.label8.Size = new Size(155, 13);
            this.label8.TabIndex = 24;
            this.label8.Text = ResourceStrings.LookupString(2076740006);
            // 
            // groupBox_CustomSettings
            // 
            this.groupBox_CustomSettings.Controls.Add(this.radioButton_useCustom);
            this.groupBox_CustomSettings.Controls.Add(this.radioButton_UseDefaultSRSServer);
            this.groupBox_CustomSettings.Location = new Point(0, 26);
            this.groupBox_CustomSettings.Name = ResourceStrings.LookupString(2076743081);
            this.groupBox_CustomSettings.Size = new Size(482, 54);
            this.groupBox_CustomSettings.TabIndex = 2;
            // 
            // radioButton_useCustom
            // 
            this.radioButton_useCustom.AutoSize = true;
            this.radioButton_useCustom.Location = new Point(6, 35);
            this.radioButton_useCustom.Name = ResourceStrings.LookupString(2076743245);
            this.radioButton_useCustom.Size = new Size(371, 17);
            this.radioButton_useCustom.TabIndex = 1;
            this.radioButton_useCustom.TabStop = true;
            this.radioButton_useCustom.Text = ResourceStrings.LookupString(2076743271);
            this.radioButton_useCustom.UseVisualStyleBackColor = true;
            this.radioButton_useCustom.CheckedChanged += new EventHandler(this.radioButton_useCustom_CheckedChanged);
            this.radioButton_useCustom.EnabledChanged += new EventHandler(this.radioButton_useCustom_EnabledChanged);
            // 
            // radioButton_UseDefaultSRSServer
            // 
            this.radioButton_UseDefaultSRSServer.AutoSize = true;
            this.radioButton_UseDefaultSRSServer.Location = new Point(6, 9);
            this.radioButton_UseDefaultSRSServer.Name = ResourceStrings.LookupString(2076743221);
            this.radioButton_UseDefaultSRSServer.Size = new Size(404, 17);
            this.radioButton_UseDefaultSRSServer.TabIndex = 0;
            this.radioButton_UseDefaultSRSServer.TabStop = true;
            this.radioButton_UseDefaultSRSServer.Text = ResourceStrings.LookupString(2076743376);
            this.radioButton_UseDefaultSRSServer.UseVisualStyleBackColor = true;
            this.radioButton_UseDefaultSRSServer.CheckedChanged += new EventHandler(this.radioButton_UseDefaultSRSServer_CheckedChanged);
            this.radioButton_UseDefaultSRSServer.EnabledChanged += new EventHandler(this.radioButton_UseDefaultSRSServer_EnabledChanged);
            // 
            // SQLSettingsWizardPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.groupBox_CustomSettings);
            this.Controls.Add(this.panel_SQLServerSettings);
            this.Controls.Add(this.checkBox_UseSQLReport);
            this.Name = ResourceStrings.LookupString(2076743336);
            this.Size = new Size(500, 362);
            this.Load += new EventHandler(this.SQLSettingsWizardPage_Load);
            this.panel_SQLServerSettings.ResumeLayout(false);
            this.panel_SQLServerSettings.PerformLayout();
            this.groupBox_CustomSettings.ResumeLayout(false);
            this.groupBox_CustomSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// Start and Edit both use ProductRegistryId. IsAlreadyConfigured is true when the stored
    /// show-dialog value is 0, the same value this file writes after a successful apply.
    /// </summary>
    public static class SQLWizardController
    {
        public static readonly string ProductRegistryId = ResourceStrings.LookupString(2076742726);

        public static bool Start(IWin32Window handle)
        {
            EllaVan.SqlWizard.SqlWizard sqlWizard = new EllaVan.SqlWizard.SqlWizard(handle);
            return sqlWizard.Run(ProductRegistryId);
        }

        public static bool Edit(IWin32Window handle)
        {
            // CheckIsWizardConfigured is set before Run, and only an OK result counts as success.
            EllaVan.SqlWizard.SharedData.Database.DatabaseConfigDialog dialog = new EllaVan.SqlWizard.SharedData.Database.DatabaseConfigDialog(handle, ProductRegistryId);

            dialog.CheckIsWizardConfigured = true;
            return (dialog.Run() == DialogResult.OK);
        }

        public static bool IsAlreadyConfigured
        {
            get { return (EllaVanLib.DB_Utils.GetShowDBConfigureDialog(ResourceStrings.LookupString(2076751990), ProductRegistryId) == 0); }
        }
    }
}
