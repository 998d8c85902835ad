// The snap-in's panes and dialogs beside the designed ones: folder content, ad hoc reports, console audit, SQL
// reporting settings, the start-up error, the SMTP settings dialog, the automatic audit panels and the header parts.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.SnapInLib;
using sessioninterfaces;

namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// The pane of a folder (its folders and managed objects) or of a feature of the full edition (its picture and
    /// description).
    /// </summary>
    public class FolderUserControl : EllavanUserControl, IFormViewControl
    {
        private readonly ListView content = new ListView();
        private FormView view;

        public FolderUserControl()
        {
            Dock = DockStyle.Fill;
            content.View = System.Windows.Forms.View.Details;
            content.FullRowSelect = true;
            content.Columns.Add("Name", 260);
            content.Columns.Add("Type", 160);
            content.Columns.Add("Providers", 300);
            AddInnerControl(content);
        }

        void IFormViewControl.Initialize(FormView formView)
        {
            view = formView;
            LicenseClickSender = formView;
            ShowLicense = true;
            FolderInfo info = formView.ScopeNode.Tag as FolderInfo;
            if (info == null)
            {
                UpdateControl();
                return;
            }
            content.Visible = false;
            Controls.Add(new PictureBox { Image = info.LargeImage, Location = new Point(12, 52), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom });
            Controls.Add(new Label { Text = info.Name + Environment.NewLine + Environment.NewLine + info.Description, Location = new Point(72, 52), Size = new Size(520, 120) });
        }

        /// <summary>Lists the folder's folders and managed objects again.</summary>
        public void UpdateControl()
        {
            Folder folder = (Folder)view.ScopeNode.Tag;
            content.Items.Clear();
            foreach (Folder child in folder.Folders)
                content.Items.Add(new ListViewItem(new[] { child.Name, "Folder", string.Empty }));
            foreach (ManagedObject managedObject in folder.ManagedObjects)
                content.Items.Add(new ListViewItem(new[] { managedObject.DisplayName, managedObject.TypeName, string.Join(", ", managedObject.ProviderReferences.Select(reference => reference.ProviderName).ToArray()) }));
        }

        public void SelectItem(string name)
        {
            foreach (ListViewItem item in content.Items)
                item.Selected = item.Text == name;
        }
    }

    /// <summary>The ad hoc reports of a provider: the provider's quick report control.</summary>
    public class QuickReportUserControl : EllavanUserControl, IFormViewControl
    {
        void IFormViewControl.Initialize(FormView formView)
        {
            LicenseClickSender = formView;
            Dock = DockStyle.Fill;
            QuickReportFormView view = (QuickReportFormView)formView;
            ProviderReference providerReference = view.GetProviderReference();
            UserControl control = providerReference.ProviderInterfaces.Provider.QuickReportControl;
            ((IQuickReportControl)control).Initialize(providerReference);
            IQuickReportFormEventsHandler events = control as IQuickReportFormEventsHandler;
            if (events != null)
            {
                view.AddShownHandler(events.OnShow);
                view.AddHiddenHandler(events.OnHide);
            }
            AddInnerControl(control);
        }
    }

    /// <summary>The console audit: the providers that audit the console's changes and the verification notice.</summary>
    internal sealed class ConsoleAuditUserControl : EllavanUserControl, IFormViewControl, IControlUpdater
    {
        private readonly ListView providers = new ListView();
        private AuditConsoleState state;

        public ConsoleAuditUserControl()
        {
            Dock = DockStyle.Fill;
            providers.View = System.Windows.Forms.View.Details;
            providers.Columns.Add("Managed Object", 220);
            providers.Columns.Add("Provider", 220);
            providers.Columns.Add("Console audit", 120);
            AddInnerControl(providers);
        }

        void IFormViewControl.Initialize(FormView formView)
        {
            LicenseClickSender = formView;
            state = ((TaggedScopeNode)formView).GetTaggedItem();
            ReportNoticeControl notice = new ReportNoticeControl(new NodeState(state, this));
            notice.Location = new Point(0, providers.Top);
            Controls.Add(notice);
            providers.Top = notice.Bottom;
            UpdateControl();
        }

        public void UpdateControl()
        {
            providers.Items.Clear();
            foreach (ProviderReference reference in state.GetAuditingProviders())
                providers.Items.Add(new ListViewItem(new[] { reference.ManagedObjectDisplayName, reference.ProviderDisplayName, state.IsAuditOn(reference) ? DEF.YES : DEF.NO }));
        }
    }

    /// <summary>
    /// The SQL reporting settings: the SQL Server and Reporting Services the reports use, set through the SQL wizard
    /// (the first time) or the database settings dialog.
    /// </summary>
    internal sealed class SQLReportingSettingsUserControl : EllavanUserControl, IFormViewControl
    {
        private readonly Label settingsLabel = new Label();
        private readonly Button configureButton = new Button();
        private ReportSettingsNode view;

        public SQLReportingSettingsUserControl()
        {
            Dock = DockStyle.Fill;
            settingsLabel.Location = new Point(20, 60);
            settingsLabel.Size = new Size(600, 90);
            configureButton.Location = new Point(20, 160);
            configureButton.Size = new Size(120, 25);
            configureButton.Text = "Configure...";
            configureButton.Click += (sender, e) => Configure();
            Controls.Add(settingsLabel);
            Controls.Add(configureButton);
        }

        void IFormViewControl.Initialize(FormView formView)
        {
            LicenseClickSender = formView;
            ShowLicense = true;
            view = (ReportSettingsNode)formView;
            view.AddHandler(ShowSettings);
            ShowSettings();
        }

        private SQLReportingSettings Settings
        {
            get { return view.GetConfiguration().Settings.SQLReportingSettings; }
        }

        private void ShowSettings()
        {
            SQLReportingSettings settings = Settings;
            settingsLabel.Text = string.IsNullOrEmpty(settings.SQLServer)
                ? "SQL reporting is not configured."
                : string.Format("SQL Server: {0}{3}Report Server: {1}{3}Report Manager: {2}", settings.SQLServer, settings.SRSReportServer, settings.SRSReportManager, Environment.NewLine);
        }

        /// <summary>Runs the SQL wizard or the settings dialog; the settings they store become the console's.</summary>
        private void Configure()
        {
            try
            {
                bool configured = SQLWizardController.IsAlreadyConfigured ? SQLWizardController.Edit(this) : SQLWizardController.Start(this);
                if (!configured)
                    return;
                SQLReportingSettings stored = new SQLReportingSettingsRegistryManager(ConfigurationSettings.EllaVanManagamentConsoleName, ResourceStrings.LookupString(2076751990)).Load();
                SQLReportingSettings settings = Settings;
                settings.SQLReportingEnabled = true;
                settings.SQLServer = stored.SQLServer;
                settings.SRSReportServer = stored.SRSReportServer;
                settings.SRSReportManager = stored.SRSReportManager;
                settings.IsIntegratedSecurityEnabled = stored.IsIntegratedSecurityEnabled;
                settings.User = stored.User;
                settings.Password = stored.Password;
                view.GetConfiguration().Configurator.Save();
                ConfigurationEnumerator.Enumerate(view.GetConfiguration(), managedObject =>
                    ProviderChecker.GetInstalledProviderReferences(managedObject.ProviderReferences).ForEach(reference => reference.UpdateSQLReportingSettings()));
                ShowSettings();
            }
            catch (Exception ex)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, this);
            }
        }
    }

    /// <summary>Why the console could not start.</summary>
    internal sealed class StartUpErrorsUserControl : EllavanUserControl, IFormViewControl
    {
        void IFormViewControl.Initialize(FormView formView)
        {
            Dock = DockStyle.Fill;
            IChangeReporterFormErrorProvider error = (IChangeReporterFormErrorProvider)formView;
            Controls.Add(new Label { Text = error.ErrorTitle, Font = new Font(Font.FontFamily, 11, FontStyle.Bold), Location = new Point(12, 52), AutoSize = true });
            Controls.Add(new Label { Text = error.ErrorText, Location = new Point(12, 84), Size = new Size(600, 200) });
        }
    }

    /// <summary>Edits the SMTP settings the reports are sent with.</summary>
    internal sealed class ConfigureSMTPSettingsForm : Form
    {
        private readonly TextBox serverName = new TextBox();
        private readonly NumericUpDown serverPort = new NumericUpDown();
        private readonly TextBox fromAddress = new TextBox();
        private readonly CheckBox smtpAuth = new CheckBox();
        private readonly TextBox userName = new TextBox();
        private readonly TextBox password = new TextBox();
        private readonly CheckBox useSsl = new CheckBox();
        private readonly CheckBox useSslImpliced = new CheckBox();

        public ConfigureSMTPSettingsForm()
        {
            Text = UiResources.GetText150();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 290);
            serverPort.Maximum = 65535;
            password.UseSystemPasswordChar = true;
            smtpAuth.Text = "The SMTP server requires authentication";
            useSsl.Text = "Use SSL";
            useSslImpliced.Text = "SSL from the start of the connection (implicit)";
            int y = 12;
            foreach (Control[] row in new[] {
                new Control[] { new Label { Text = "SMTP server:" }, serverName }, new Control[] { new Label { Text = "Port:" }, serverPort },
                new Control[] { new Label { Text = "From address:" }, fromAddress }, new Control[] { smtpAuth }, new Control[] { new Label { Text = "User name:" }, userName },
                new Control[] { new Label { Text = "Password:" }, password }, new Control[] { useSsl }, new Control[] { useSslImpliced } })
            {
                row[0].SetBounds(12, y + 3, row.Length == 1 ? 390 : 100, 20);
                if (row.Length == 2)
                    row[1].SetBounds(120, y, 285, 20);
                Controls.AddRange(row);
                y += 28;
            }
            smtpAuth.CheckedChanged += (sender, e) => userName.Enabled = password.Enabled = smtpAuth.Checked;
            useSsl.CheckedChanged += (sender, e) => useSslImpliced.Enabled = useSsl.Checked;
            Button ok = new Button { Text = "OK", Location = new Point(246, y + 8) };
            ok.Click += (sender, e) => Accept();
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(330, y + 8) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void Accept()
        {
            if (ServerName.Length == 0 || !FromAddress.Contains("@"))
            {
                MessageBox.Show(this, "Specify the SMTP server and the address the reports are sent from.", UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        public string ServerName { get { return serverName.Text.Trim(); } set { serverName.Text = value; } }

        public int ServerPort { get { return (int)serverPort.Value; } set { serverPort.Value = value; } }

        public string FromAddress { get { return fromAddress.Text.Trim(); } set { fromAddress.Text = value; } }

        public bool IsSmtpAuth
        {
            get { return smtpAuth.Checked; }
            set { smtpAuth.Checked = value; userName.Enabled = password.Enabled = value; }
        }

        public string UserName { get { return userName.Text; } set { userName.Text = value; } }

        public string Password { get { return password.Text; } set { password.Text = value; } }

        public bool IsUseSSL
        {
            get { return useSsl.Checked; }
            set { useSsl.Checked = value; useSslImpliced.Enabled = value; }
        }

        public bool IsUseSSLImpliced { get { return useSslImpliced.Checked; } set { useSslImpliced.Checked = value; } }
    }

    /// <summary>A coloured band with a notice text.</summary>
    public class NoticePanel : Panel
    {
        private readonly Label notice = new Label();

        public NoticePanel()
        {
            notice.Dock = DockStyle.Fill;
            notice.ForeColor = Color.White;
            notice.Padding = new Padding(8, 4, 8, 4);
            notice.TextAlign = ContentAlignment.MiddleLeft;
            Controls.Add(notice);
        }

        public string NoticeText
        {
            get { return notice.Text; }
            set { notice.Text = value; }
        }

        public Color PanelColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }
    }

    /// <summary>The header of the console's notices: the logo and the name of the console.</summary>
    public class CAHeaderUserControl : UserControl
    {
        public CAHeaderUserControl()
        {
            PictureBox logo = new PictureBox { Image = SecondaryResources.GetSecondaryIcon009().ToBitmap(), Location = new Point(20, 20), Size = new Size(32, 32) };
            Label title = new Label { Text = EllaVan.ChangeReporterConfigurator.ConfigurationSettings.EllaVanManagamentConsoleName, Font = new Font(Font.FontFamily, 14, FontStyle.Bold), Location = new Point(64, 24), AutoSize = true };
            Controls.Add(logo);
            Controls.Add(title);
        }
    }

    /// <summary>The tab control of the managed object pane.</summary>
    internal class TabControlEx : TabControl
    {
    }

    /// <summary>
    /// A provider in the automatic audit page: its name with a check box that switches its automatic audit on; the
    /// panel expands to show what the automatic audit configures.
    /// </summary>
    internal sealed class AutoAuditProviderPanel : UserControl
    {
        private readonly CheckBox enabled = new CheckBox();
        private readonly Button expand = new Button();
        private readonly Label description = new Label();
        private IAutoAuditProvider provider;

        public event Action<AutoAuditProviderPanel> ExpandStateChangedEvent;

        public event Action<AutoAuditProviderPanel> AutoAuditEnabledEvent;

        public AutoAuditProviderPanel()
        {
            expand.SetBounds(3, 3, 22, 22);
            enabled.SetBounds(30, 3, 420, 22);
            description.SetBounds(30, 28, 420, 44);
            expand.Click += (sender, e) => Expand(!description.Visible);
            enabled.CheckedChanged += (sender, e) =>
            {
                provider.EnableAutoAudit = enabled.Checked;
                if (AutoAuditEnabledEvent != null)
                    AutoAuditEnabledEvent(this);
            };
            Controls.AddRange(new Control[] { expand, enabled, description });
        }

        public IAutoAuditProvider AutoAuditProvider
        {
            get { return provider; }
        }

        public void Initialize(IAutoAuditProvider provider)
        {
            this.provider = provider;
            enabled.Text = provider.Name;
            description.Text = provider.Description;
            UpdatePanel();
        }

        public void Expand(bool expanded)
        {
            description.Visible = expanded;
            expand.Text = expanded ? "-" : "+";
            Height = expanded ? 76 : 30;
            if (ExpandStateChangedEvent != null)
                ExpandStateChangedEvent(this);
        }

        public void UpdatePanel()
        {
            Visible = provider.AutoAuditPanelVisible;
            enabled.Checked = provider.EnableAutoAudit;
        }
    }
}

/// <summary>
/// The automatic audit of a provider of the new managed object: switched on or off in the wizard and passed to the
/// provider when the page is left.
/// </summary>
internal sealed class AutoAuditItem : IAutoAuditProvider
{
    private readonly ProviderReference providerReference;
    private bool panelVisible;

    public AutoAuditItem(ProviderReference providerReference)
    {
        this.providerReference = providerReference;
        EnableAutoAudit = true;
    }

    public string Name
    {
        get { return providerReference.ProviderDisplayName; }
    }

    public string Description
    {
        get { return EllaVan.ProviderInteropController.ProviderInteropController.GetAutoAuditInfo(providerReference.ProviderInterfaces).Description; }
    }

    public bool EnableAutoAudit { get; set; }

    public bool AutoAuditPanelVisible
    {
        get { return panelVisible; }
    }

    /// <summary>Shows the provider's panel when its automatic audit can be configured now.</summary>
    public void SetAutoAuditPanelVisible()
    {
        panelVisible = EllaVan.ProviderInteropController.ProviderInteropController.GetAutoAuditInfo(providerReference.ProviderInterfaces).IsReadyForConfigure;
    }

    public void UpdateProviderAutoAudit()
    {
        EllaVan.ProviderInteropController.ProviderInteropController.ProviderAutoAuditConfigured(providerReference.ProviderInterfaces, providerReference, EnableAutoAudit);
    }
}
