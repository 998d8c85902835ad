/*
 * Builds a white, scrollable landing page of link rows, where each row is a panel holding an icon,
 * a link label, a description and a separator, and clicking a link asks the owning view to select
 * a related scope node. siteList records which row panels are shown. The constructor applies a
 * fixed default set, and Initialize turns further rows on according to the configurator found on
 * the parent scope node. EnableControls then stacks the visible rows vertically. Because
 * Initialize reads the view through viewcontrol, it must run before any link click or site-list
 * refresh.
 */
namespace EllaVan.ChangeReporterSnapIn
{
    #region NameSpaces

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;


    using Microsoft.ManagementConsole;

    using EllaVan.ChangeReporterProviderInterfaces;
    using EllaVan.ChangeReporterSnapIn.Properties;
    using EllaVan.SnapInLib;

    using sessioninterfaces;

    using Panel = System.Windows.Forms.Panel;

    #endregion

    /// <summary>
    /// The common settings user control.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources", Justification = "managed Control")]
    public class CommonSettingsUserControl : EllavanUserControl, IFormViewControl
    {
        /// <summary>
        /// Null until IFormViewControl.Initialize assigns it, so GetActiveSiteList, GetConfigurator
        /// and every link handler depend on that call having happened.
        /// </summary>
        private SelectableNodeView viewcontrol;

        /// <summary>
        /// The Site list
        /// </summary>
        private readonly Dictionary<Panel, bool> siteList = new Dictionary<Panel, bool>(5);

        private IContainer components;
        private LinkLabel sqlReportsLinkLabel;
        private Label sqlReportsDescriptionLabel;
        private PictureBox sqlReportsPictureBox;
        private Label sqlReportsSeparatorLabel;
        private LinkLabel repositoryLinkLabel;
        private Label repositoryDescriptionLabel;
        private PictureBox repositoryPictureBox;
        private Label repositorySeparatorLabel;
        private Label descriptionLabel;
        private Label titleLabel;
        private Label titleSeparatorLabel;
        private PictureBox titlePictureBox;
        private LinkLabel scheduleLinkLabel;
        private Label scheduleDescriptionLabel;
        private PictureBox schedulePictureBox;
        private Label scheduleSeparatorLabel;
        private LinkLabel smtpLinkLabel;
        private Label smtpDescriptionLabel;
        private PictureBox smtpPictureBox;
        private Label smtpSeparatorLabel;
        private LinkLabel licenseLinkLabel;
        private Label licenseDescriptionLabel;
        private PictureBox licensePictureBox;
        private Label licenseSeparatorLabel;
        private Panel importConfigPanel;
        private Panel LicensePanel;
        private Panel SMTPPanel;
        private Panel snmpTrapPanel;
        private Panel SchedulePanel;
        private Panel syslogPanel;
        private LinkLabel snmpEventsLinkLabel;
        private PictureBox syslogPictureBox;
        private Label syslogSeparatorLabel;
        private Label syslogDescriptionLabel;
        private Panel adPanel;
        private LinkLabel auditDatabaseLinkLabel;
        private PictureBox auditDatabasePictureBox;
        private Label auditDatabaseDescriptionLabel;
        private Label auditDatabaseSeparatorLabel;

        #region Construct\Dispose

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonSettingsUserControl"/> class.
        /// </summary>
        public CommonSettingsUserControl()
        {
            // The panels must exist before they are used as siteList keys, so this call comes
            // first.
            this.InitializeComponent();

            this.Dock = DockStyle.Fill;
            // Only these four panels start visible; the other three stay hidden until
            // GetActiveSiteList switches them on.
            this.siteList.Add(this.importConfigPanel, false);
            this.siteList.Add(this.LicensePanel, true);
            this.siteList.Add(this.snmpTrapPanel, false);
            this.siteList.Add(this.SchedulePanel, true);
            this.siteList.Add(this.SMTPPanel, true);
            this.siteList.Add(this.syslogPanel, false);
            this.siteList.Add(this.adPanel, true);

            // Lays out the default rows before any view is attached, and Initialize repeats the
            // layout after widening the set.
            this.EnableControls();
        }

        /// <summary>
        /// Updates the site lists.
        /// </summary>
        private void GetActiveSiteList()
        {
            // Each check can only set a row to true, so repeated calls never hide a row that was
            // already shown.
            if (CommonSettingsController.HasSQLReports(this.GetConfigurator()))
            {
                this.siteList[this.importConfigPanel] = true;
            }

            if (CommonSettingsController.HasAuditArchive(this.GetConfigurator()))
            {
                this.siteList[this.snmpTrapPanel] = true;
            }

            // The direct cast throws if the parent node's Tag is not a configurator, unlike the
            // `as` cast in GetConfigurator.
            foreach (IChangeReporterProviderInterfaces providerInterface in
                ((ChangeReporterConfigurator.ChangeReporterConfigurator)((Node)this.viewcontrol.ScopeNode.Parent).Tag).ChangeReporterProviders.Values)
            {
                // One provider that implements the syslog interface is enough to show the row, so
                // the loop stops at the first match.
                if (providerInterface is ICustomizableSyslogPlatforms)
                {
                    this.siteList[this.syslogPanel] = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Implementation of IFormViewControl

        /// <summary>
        /// Assigns the view before GetActiveSiteList because that method reads the parent scope
        /// node through viewcontrol.
        /// </summary>
        void IFormViewControl.Initialize(FormView view)
        {
            this.LicenseClickSender = view;

            this.viewcontrol = (SelectableNodeView)view;

            this.GetActiveSiteList();
            
            this.EnableControls();
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles the LinkClicked event of the repositoryLinkLabel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void RepositoryLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.viewcontrol.SelectNodeByAction(SelectNodeAction.snRepository);
        }

        /// <summary>
        /// Every shown row is stacked from a fixed anchor, hidden rows take no slot, and the order
        /// comes from how siteList enumerates its entries.
        /// </summary>
        private void EnableControls()
        {
            // Point is a struct, so moving this copy leaves importConfigPanel where it is, and the
            // anchor stays fixed even when that panel is hidden.
            Point point = this.importConfigPanel.Location;

            // Rows are 34 pixels tall, so a 60-pixel step leaves a 26-pixel gap. With the defaults
            // the shown rows land at Y 141, 201, 261 and 321.
            const int Height = 60;

            foreach (KeyValuePair<Panel, bool> pair in this.siteList)
            {
                // Visibility is set for every entry, and only visible rows are moved.
                pair.Key.Visible = pair.Value;

                if (!pair.Value)
                {
                    continue;
                }

                // adPanel sits inside the inherited panel container rather than this control, so
                // its Location is in that container's coordinates.
                pair.Key.Location = point;
                point.Y += Height;
            }
        }

        /// <summary>
        /// Requests selection of the licensing node.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void LicenseLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.viewcontrol.SendNotification(EllaVan.SnapInLib.ActionType.CustomSelect, SelectNodeAction.snLicensing);
        }

        /// <summary>
        /// Handles the LinkClicked event of the snmpEventsLinkLabel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void SnmpEventsLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.viewcontrol.SelectNodeByAction(SelectNodeAction.snSyslogPlatform);
        }

        /// <summary>
        /// Returns null when the parent node's Tag is not a configurator, and the
        /// CommonSettingsController checks receive that null.
        /// </summary>
        private ChangeReporterConfigurator.ChangeReporterConfigurator GetConfigurator()
        {
            return ((Node)this.viewcontrol.ScopeNode.Parent).Tag as ChangeReporterConfigurator.ChangeReporterConfigurator;
        }

        /// <summary>
        /// Handles the LinkClicked event of the auditDatabaseLinkLabel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void AuditDatabaseLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.viewcontrol.SelectNodeByAction(SelectNodeAction.snConsoleAudit);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates each row's controls, suspending layout while properties are set. It connects
        /// each row's link, by lambda or named handler, to SelectNodeByAction with that row's node
        /// action. Rows go by their contents: LicensePanel holds the smtp controls, SMTPPanel the
        /// license controls, snmpTrapPanel the repository controls and importConfigPanel the SQL
        /// reports controls.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CommonSettingsUserControl));
            this.sqlReportsLinkLabel = new LinkLabel();
            this.sqlReportsDescriptionLabel = new Label();
            this.sqlReportsPictureBox = new PictureBox();
            this.sqlReportsSeparatorLabel = new Label();
            this.repositoryLinkLabel = new LinkLabel();
            this.repositoryDescriptionLabel = new Label();
            this.repositoryPictureBox = new PictureBox();
            this.repositorySeparatorLabel = new Label();
            this.descriptionLabel = new Label();
            this.titleLabel = new Label();
            this.titleSeparatorLabel = new Label();
            this.titlePictureBox = new PictureBox();
            this.scheduleLinkLabel = new LinkLabel();
            this.scheduleDescriptionLabel = new Label();
            this.schedulePictureBox = new PictureBox();
            this.scheduleSeparatorLabel = new Label();
            this.smtpLinkLabel = new LinkLabel();
            this.smtpDescriptionLabel = new Label();
            this.smtpPictureBox = new PictureBox();
            this.smtpSeparatorLabel = new Label();
            this.licenseLinkLabel = new LinkLabel();
            this.licenseDescriptionLabel = new Label();
            this.licensePictureBox = new PictureBox();
            this.licenseSeparatorLabel = new Label();
            this.importConfigPanel = new Panel();
            this.LicensePanel = new Panel();
            this.SMTPPanel = new Panel();
            this.snmpTrapPanel = new Panel();
            this.SchedulePanel = new Panel();
            this.syslogPanel = new Panel();
            this.snmpEventsLinkLabel = new LinkLabel();
            this.syslogPictureBox = new PictureBox();
            this.syslogSeparatorLabel = new Label();
            this.syslogDescriptionLabel = new Label();
            this.adPanel = new Panel();
            this.auditDatabaseLinkLabel = new LinkLabel();
            this.auditDatabasePictureBox = new PictureBox();
            this.auditDatabaseDescriptionLabel = new Label();
            this.auditDatabaseSeparatorLabel = new Label();
            this.panel.SuspendLayout();
            ((ISupportInitialize)this.EllavanEMC).BeginInit();
            ((ISupportInitialize)this.sqlReportsPictureBox).BeginInit();
            ((ISupportInitialize)this.repositoryPictureBox).BeginInit();
            ((ISupportInitialize)this.titlePictureBox).BeginInit();
            ((ISupportInitialize)this.schedulePictureBox).BeginInit();
            ((ISupportInitialize)this.smtpPictureBox).BeginInit();
            ((ISupportInitialize)this.licensePictureBox).BeginInit();
            this.importConfigPanel.SuspendLayout();
            this.LicensePanel.SuspendLayout();
            this.SMTPPanel.SuspendLayout();
            this.snmpTrapPanel.SuspendLayout();
            this.SchedulePanel.SuspendLayout();
            this.syslogPanel.SuspendLayout();
            ((ISupportInitialize)this.syslogPictureBox).BeginInit();
            this.adPanel.SuspendLayout();
            ((ISupportInitialize)this.auditDatabasePictureBox).BeginInit();
            this.SuspendLayout();

            // panel
            this.panel.Controls.Add(this.adPanel);
            this.panel.Controls.SetChildIndex(this.EllavanEMC, 0);
            this.panel.Controls.SetChildIndex(this.license, 0);
            this.panel.Controls.SetChildIndex(this.adPanel, 0);

            // sqlReportsLinkLabel
            this.sqlReportsLinkLabel.AutoSize = true;
            this.sqlReportsLinkLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F);
            this.sqlReportsLinkLabel.LinkColor = Color.FromArgb(0, 102, 204);
            this.sqlReportsLinkLabel.Location = new Point(39, 0);
            this.sqlReportsLinkLabel.Name = ResourceStrings.LookupString(2076749700);
            this.sqlReportsLinkLabel.Size = new Size(47, 15);
            this.sqlReportsLinkLabel.TabIndex = 120;
            this.sqlReportsLinkLabel.TabStop = true;
            this.sqlReportsLinkLabel.Text = ResourceStrings.LookupString(2076738307);
            this.sqlReportsLinkLabel.LinkClicked += (sender, e) => this.viewcontrol.SelectNodeByAction(SelectNodeAction.snSQLReporting);

            // sqlReportsDescriptionLabel
            this.sqlReportsDescriptionLabel.AutoSize = true;
            this.sqlReportsDescriptionLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.sqlReportsDescriptionLabel.ForeColor = Color.Black;
            this.sqlReportsDescriptionLabel.Location = new Point(39, 19);
            this.sqlReportsDescriptionLabel.Name = ResourceStrings.LookupString(2076745925);
            this.sqlReportsDescriptionLabel.Size = new Size(206, 15);
            this.sqlReportsDescriptionLabel.TabIndex = 119;
            this.sqlReportsDescriptionLabel.Text = ResourceStrings.LookupString(2076766379);

            // sqlReportsPictureBox
            this.sqlReportsPictureBox.Image = (Image)resources.GetObject(ResourceStrings.LookupString(2076749914));
            this.sqlReportsPictureBox.Location = new Point(0, 0);
            this.sqlReportsPictureBox.Name = ResourceStrings.LookupString(2076749938);
            this.sqlReportsPictureBox.Size = new Size(32, 32);
            this.sqlReportsPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.sqlReportsPictureBox.TabIndex = 118;
            this.sqlReportsPictureBox.TabStop = false;

            // sqlReportsSeparatorLabel
            this.sqlReportsSeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.sqlReportsSeparatorLabel.Location = new Point(100, 8);
            this.sqlReportsSeparatorLabel.Name = ResourceStrings.LookupString(2076747732);
            this.sqlReportsSeparatorLabel.Size = new Size(683, 2);
            this.sqlReportsSeparatorLabel.TabIndex = 117;
            this.sqlReportsSeparatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            // repositoryLinkLabel
            this.repositoryLinkLabel.AutoSize = true;
            this.repositoryLinkLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F);
            this.repositoryLinkLabel.LinkColor = Color.FromArgb(0, 102, 204);
            this.repositoryLinkLabel.Location = new Point(39, 0);
            this.repositoryLinkLabel.Name = ResourceStrings.LookupString(2076745839);
            this.repositoryLinkLabel.Size = new Size(79, 15);
            this.repositoryLinkLabel.TabIndex = 116;
            this.repositoryLinkLabel.TabStop = true;
            this.repositoryLinkLabel.Text = ResourceStrings.LookupString(2076753427);
            this.repositoryLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.RepositoryLinkLabelLinkClicked);

            // repositoryDescriptionLabel
            this.repositoryDescriptionLabel.AutoSize = true;
            this.repositoryDescriptionLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.repositoryDescriptionLabel.ForeColor = Color.Black;
            this.repositoryDescriptionLabel.Location = new Point(39, 19);
            this.repositoryDescriptionLabel.Name = ResourceStrings.LookupString(2076747320);
            this.repositoryDescriptionLabel.Size = new Size(246, 15);
            this.repositoryDescriptionLabel.TabIndex = 115;
            this.repositoryDescriptionLabel.Text = ResourceStrings.LookupString(2076766558);

            // repositoryPictureBox
            this.repositoryPictureBox.Image = (Image)resources.GetObject(ResourceStrings.LookupString(2076747925));
            this.repositoryPictureBox.Location = new Point(0, 0);
            this.repositoryPictureBox.Name = ResourceStrings.LookupString(2076747949);
            this.repositoryPictureBox.Size = new Size(32, 32);
            this.repositoryPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.repositoryPictureBox.TabIndex = 114;
            this.repositoryPictureBox.TabStop = false;

            // repositorySeparatorLabel
            this.repositorySeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.repositorySeparatorLabel.Location = new Point(119, 8);
            this.repositorySeparatorLabel.Name = ResourceStrings.LookupString(2076748077);
            this.repositorySeparatorLabel.Size = new Size(683, 2);
            this.repositorySeparatorLabel.TabIndex = 113;
            this.repositorySeparatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            // descriptionLabel
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.descriptionLabel.ForeColor = Color.Black;
            this.descriptionLabel.Location = new Point(78, 95);
            this.descriptionLabel.Name = ResourceStrings.LookupString(2076745946);
            this.descriptionLabel.Size = new Size(406, 15);
            this.descriptionLabel.TabIndex = 112;
            this.descriptionLabel.Text = ResourceStrings.LookupString(2076766487);

            // titleLabel
            this.titleLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.titleLabel.ForeColor = Color.FromArgb(0, 51, 153);
            this.titleLabel.Location = new Point(77, 65);
            this.titleLabel.Margin = new Padding(0);
            this.titleLabel.Name = ResourceStrings.LookupString(2076747651);
            this.titleLabel.Size = new Size(70, 21);
            this.titleLabel.TabIndex = 111;
            this.titleLabel.Text = ResourceStrings.LookupString(2076765664);

            // titleSeparatorLabel
            this.titleSeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.titleSeparatorLabel.Location = new Point(147, 77);
            this.titleSeparatorLabel.Margin = new Padding(0);
            this.titleSeparatorLabel.Name = ResourceStrings.LookupString(2076747691);
            this.titleSeparatorLabel.Size = new Size(670, 2);
            this.titleSeparatorLabel.TabIndex = 110;
            this.titleSeparatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            // titlePictureBox
            this.titlePictureBox.Image = (Image)UiResources.GetImage145();
            this.titlePictureBox.Location = new Point(23, 63);
            this.titlePictureBox.Name = ResourceStrings.LookupString(2076747857);
            this.titlePictureBox.Size = new Size(48, 48);
            this.titlePictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.titlePictureBox.TabIndex = 109;
            this.titlePictureBox.TabStop = false;

            // scheduleLinkLabel
            this.scheduleLinkLabel.AutoSize = true;
            this.scheduleLinkLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F);
            this.scheduleLinkLabel.LinkColor = Color.FromArgb(0, 102, 204);
            this.scheduleLinkLabel.Location = new Point(39, 0);
            this.scheduleLinkLabel.Name = ResourceStrings.LookupString(2076766695);
            this.scheduleLinkLabel.Size = new Size(88, 15);
            this.scheduleLinkLabel.TabIndex = 128;
            this.scheduleLinkLabel.TabStop = true;
            this.scheduleLinkLabel.Text = ResourceStrings.LookupString(2076766710);
            this.scheduleLinkLabel.LinkClicked += (sender, e) => this.viewcontrol.SelectNodeByAction(SelectNodeAction.snSchedule);

            // scheduleDescriptionLabel
            this.scheduleDescriptionLabel.AutoSize = true;
            this.scheduleDescriptionLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.scheduleDescriptionLabel.ForeColor = Color.Black;
            this.scheduleDescriptionLabel.Location = new Point(39, 19);
            this.scheduleDescriptionLabel.Name = ResourceStrings.LookupString(2076747156);
            this.scheduleDescriptionLabel.Size = new Size(529, 15);
            this.scheduleDescriptionLabel.TabIndex = 127;
            this.scheduleDescriptionLabel.Text = ResourceStrings.LookupString(2076766604);

            // schedulePictureBox
            this.schedulePictureBox.Image = (Image)resources.GetObject(ResourceStrings.LookupString(2076766836));
            this.schedulePictureBox.Location = new Point(0, 0);
            this.schedulePictureBox.Name = ResourceStrings.LookupString(2076766732);
            this.schedulePictureBox.Size = new Size(32, 32);
            this.schedulePictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.schedulePictureBox.TabIndex = 126;
            this.schedulePictureBox.TabStop = false;

            // scheduleSeparatorLabel
            this.scheduleSeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.scheduleSeparatorLabel.Location = new Point(99, 8);
            this.scheduleSeparatorLabel.Name = ResourceStrings.LookupString(2076747625);
            this.scheduleSeparatorLabel.Size = new Size(685, 2);
            this.scheduleSeparatorLabel.TabIndex = 125;
            this.scheduleSeparatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            // smtpLinkLabel
            this.smtpLinkLabel.AutoSize = true;
            this.smtpLinkLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F);
            this.smtpLinkLabel.LinkColor = Color.FromArgb(0, 102, 204);
            this.smtpLinkLabel.Location = new Point(39, 0);
            this.smtpLinkLabel.Name = ResourceStrings.LookupString(2076766750);
            this.smtpLinkLabel.Size = new Size(107, 15);
            this.smtpLinkLabel.TabIndex = 124;
            this.smtpLinkLabel.TabStop = true;
            this.smtpLinkLabel.Text = ResourceStrings.LookupString(2076747665);
            this.smtpLinkLabel.LinkClicked += (sender, e) => this.viewcontrol.SelectNodeByAction(SelectNodeAction.snSMTP);

            // smtpDescriptionLabel
            this.smtpDescriptionLabel.AutoSize = true;
            this.smtpDescriptionLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.smtpDescriptionLabel.ForeColor = Color.Black;
            this.smtpDescriptionLabel.Location = new Point(39, 17);
            this.smtpDescriptionLabel.Name = ResourceStrings.LookupString(2076747280);
            this.smtpDescriptionLabel.Size = new Size(213, 15);
            this.smtpDescriptionLabel.TabIndex = 123;
            this.smtpDescriptionLabel.Text = ResourceStrings.LookupString(2076766761);

            // smtpPictureBox
            this.smtpPictureBox.Image = (Image)SecondaryResources.GetSecondaryImage014();
            this.smtpPictureBox.Location = new Point(0, 0);
            this.smtpPictureBox.Name = ResourceStrings.LookupString(2076766936);
            this.smtpPictureBox.Size = new Size(32, 32);
            this.smtpPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.smtpPictureBox.TabIndex = 122;
            this.smtpPictureBox.TabStop = false;

            // smtpSeparatorLabel
            this.smtpSeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.smtpSeparatorLabel.Location = new Point(128, 8);
            this.smtpSeparatorLabel.Name = ResourceStrings.LookupString(2076740046);
            this.smtpSeparatorLabel.Size = new Size(683, 2);
            this.smtpSeparatorLabel.TabIndex = 121;
            this.smtpSeparatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            // licenseLinkLabel
            this.licenseLinkLabel.AutoSize = true;
            this.licenseLinkLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F);
            this.licenseLinkLabel.LinkColor = Color.FromArgb(0, 102, 204);
            this.licenseLinkLabel.Location = new Point(39, 0);
            this.licenseLinkLabel.Name = ResourceStrings.LookupString(2076766954);
            this.licenseLinkLabel.Size = new Size(51, 15);
            this.licenseLinkLabel.TabIndex = 132;
            this.licenseLinkLabel.TabStop = true;
            this.licenseLinkLabel.Text = ResourceStrings.LookupString(2076766853);
            this.licenseLinkLabel.LinkClicked += (sender, e) => this.viewcontrol.SelectNodeByAction(SelectNodeAction.snLicensing);

            // licenseDescriptionLabel
            this.licenseDescriptionLabel.AutoSize = true;
            this.licenseDescriptionLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.licenseDescriptionLabel.ForeColor = Color.Black;
            this.licenseDescriptionLabel.Location = new Point(39, 17);
            this.licenseDescriptionLabel.Name = ResourceStrings.LookupString(2076766858);
            this.licenseDescriptionLabel.Size = new Size(123, 15);
            this.licenseDescriptionLabel.TabIndex = 131;
            this.licenseDescriptionLabel.Text = ResourceStrings.LookupString(2076766872);

            // licensePictureBox
            this.licensePictureBox.Image = (Image)resources.GetObject(ResourceStrings.LookupString(2076766908));
            this.licensePictureBox.Location = new Point(0, 0);
            this.licensePictureBox.Name = ResourceStrings.LookupString(2076767060);
            this.licensePictureBox.Size = new Size(32, 32);
            this.licensePictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.licensePictureBox.TabIndex = 130;
            this.licensePictureBox.TabStop = false;

            // licenseSeparatorLabel
            this.licenseSeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.licenseSeparatorLabel.Location = new Point(90, 9);
            this.licenseSeparatorLabel.Name = ResourceStrings.LookupString(2076767078);
            this.licenseSeparatorLabel.Size = new Size(695, 2);
            this.licenseSeparatorLabel.TabIndex = 129;
            this.licenseSeparatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            // importConfigPanel
            this.importConfigPanel.Controls.Add(this.sqlReportsLinkLabel);
            this.importConfigPanel.Controls.Add(this.sqlReportsPictureBox);
            this.importConfigPanel.Controls.Add(this.sqlReportsDescriptionLabel);
            this.importConfigPanel.Controls.Add(this.sqlReportsSeparatorLabel);
            this.importConfigPanel.Location = new Point(39, 141);
            this.importConfigPanel.Name = ResourceStrings.LookupString(2076767092);
            this.importConfigPanel.Size = new Size(779, 34);
            this.importConfigPanel.TabIndex = 133;

            // LicensePanel
            this.LicensePanel.Controls.Add(this.smtpLinkLabel);
            this.LicensePanel.Controls.Add(this.smtpPictureBox);
            this.LicensePanel.Controls.Add(this.smtpDescriptionLabel);
            this.LicensePanel.Controls.Add(this.smtpSeparatorLabel);
            this.LicensePanel.Location = new Point(39, 191);
            this.LicensePanel.Name = ResourceStrings.LookupString(2076766979);
            this.LicensePanel.Size = new Size(779, 34);
            this.LicensePanel.TabIndex = 134;

            // SMTPPanel
            this.SMTPPanel.Controls.Add(this.licenseLinkLabel);
            this.SMTPPanel.Controls.Add(this.licensePictureBox);
            this.SMTPPanel.Controls.Add(this.licenseSeparatorLabel);
            this.SMTPPanel.Controls.Add(this.licenseDescriptionLabel);
            this.SMTPPanel.Location = new Point(39, 351);
            this.SMTPPanel.Name = ResourceStrings.LookupString(2076766995);
            this.SMTPPanel.Size = new Size(779, 34);
            this.SMTPPanel.TabIndex = 135;

            // snmpTrapPanel
            this.snmpTrapPanel.Controls.Add(this.repositoryLinkLabel);
            this.snmpTrapPanel.Controls.Add(this.repositoryPictureBox);
            this.snmpTrapPanel.Controls.Add(this.repositoryDescriptionLabel);
            this.snmpTrapPanel.Controls.Add(this.repositorySeparatorLabel);
            this.snmpTrapPanel.Location = new Point(39, 246);
            this.snmpTrapPanel.Name = ResourceStrings.LookupString(2076767022);
            this.snmpTrapPanel.Size = new Size(779, 34);
            this.snmpTrapPanel.TabIndex = 136;

            // SchedulePanel
            this.SchedulePanel.Controls.Add(this.scheduleLinkLabel);
            this.SchedulePanel.Controls.Add(this.schedulePictureBox);
            this.SchedulePanel.Controls.Add(this.scheduleSeparatorLabel);
            this.SchedulePanel.Controls.Add(this.scheduleDescriptionLabel);
            this.SchedulePanel.Location = new Point(39, 299);
            this.SchedulePanel.Name = ResourceStrings.LookupString(2076767172);
            this.SchedulePanel.Size = new Size(779, 34);
            this.SchedulePanel.TabIndex = 136;

            // syslogPanel
            this.syslogPanel.Controls.Add(this.snmpEventsLinkLabel);
            this.syslogPanel.Controls.Add(this.syslogPictureBox);
            this.syslogPanel.Controls.Add(this.syslogSeparatorLabel);
            this.syslogPanel.Controls.Add(this.syslogDescriptionLabel);
            this.syslogPanel.Location = new Point(37, 404);
            this.syslogPanel.Name = ResourceStrings.LookupString(2076767184);
            this.syslogPanel.Size = new Size(779, 34);
            this.syslogPanel.TabIndex = 136;

            // snmpEventsLinkLabel
            this.snmpEventsLinkLabel.AutoSize = true;
            this.snmpEventsLinkLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F);
            this.snmpEventsLinkLabel.LinkColor = Color.FromArgb(0, 102, 204);
            this.snmpEventsLinkLabel.Location = new Point(39, 0);
            this.snmpEventsLinkLabel.Name = ResourceStrings.LookupString(2076767202);
            this.snmpEventsLinkLabel.Size = new Size(95, 15);
            this.snmpEventsLinkLabel.TabIndex = 132;
            this.snmpEventsLinkLabel.TabStop = true;
            this.snmpEventsLinkLabel.Text = ResourceStrings.LookupString(2076767229);
            this.snmpEventsLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.SnmpEventsLabel_LinkClicked);

            // syslogPictureBox
            this.syslogPictureBox.Image = (Image)SecondaryResources.GetSecondaryImage038();
            this.syslogPictureBox.Location = new Point(0, 0);
            this.syslogPictureBox.Name = ResourceStrings.LookupString(2076745750);
            this.syslogPictureBox.Size = new Size(32, 32);
            this.syslogPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.syslogPictureBox.TabIndex = 130;
            this.syslogPictureBox.TabStop = false;

            // syslogSeparatorLabel
            this.syslogSeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.syslogSeparatorLabel.Location = new Point(90, 9);
            this.syslogSeparatorLabel.Name = ResourceStrings.LookupString(2076753667);
            this.syslogSeparatorLabel.Size = new Size(695, 2);
            this.syslogSeparatorLabel.TabIndex = 129;
            this.syslogSeparatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            // syslogDescriptionLabel
            this.syslogDescriptionLabel.AutoSize = true;
            this.syslogDescriptionLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.syslogDescriptionLabel.ForeColor = Color.Black;
            this.syslogDescriptionLabel.Location = new Point(39, 17);
            this.syslogDescriptionLabel.Name = ResourceStrings.LookupString(2076767114);
            this.syslogDescriptionLabel.Size = new Size(206, 15);
            this.syslogDescriptionLabel.TabIndex = 131;
            this.syslogDescriptionLabel.Text = ResourceStrings.LookupString(2076767128);

            // adPanel
            this.adPanel.Controls.Add(this.auditDatabaseLinkLabel);
            this.adPanel.Controls.Add(this.auditDatabasePictureBox);
            this.adPanel.Controls.Add(this.auditDatabaseDescriptionLabel);
            this.adPanel.Controls.Add(this.auditDatabaseSeparatorLabel);
            this.adPanel.Location = new Point(34, 454);
            this.adPanel.Name = ResourceStrings.LookupString(2076767308);
            this.adPanel.Size = new Size(779, 34);
            this.adPanel.TabIndex = 134;

            // auditDatabaseLinkLabel
            this.auditDatabaseLinkLabel.AutoSize = true;
            this.auditDatabaseLinkLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F);
            this.auditDatabaseLinkLabel.LinkColor = Color.FromArgb(0, 102, 204);
            this.auditDatabaseLinkLabel.Location = new Point(39, 0);
            this.auditDatabaseLinkLabel.Name = ResourceStrings.LookupString(2076767332);
            this.auditDatabaseLinkLabel.Size = new Size(127, 15);
            this.auditDatabaseLinkLabel.TabIndex = 120;
            this.auditDatabaseLinkLabel.TabStop = true;
            this.auditDatabaseLinkLabel.Text = ResourceStrings.LookupString(2076767352);
            this.auditDatabaseLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.AuditDatabaseLinkLabel_LinkClicked);

            // auditDatabasePictureBox
            this.auditDatabasePictureBox.Image = (Image)resources.GetObject(ResourceStrings.LookupString(2076767260));
            this.auditDatabasePictureBox.Location = new Point(0, 0);
            this.auditDatabasePictureBox.Name = ResourceStrings.LookupString(2076767284);
            this.auditDatabasePictureBox.Size = new Size(32, 32);
            this.auditDatabasePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.auditDatabasePictureBox.TabIndex = 118;
            this.auditDatabasePictureBox.TabStop = false;

            // auditDatabaseDescriptionLabel
            this.auditDatabaseDescriptionLabel.AutoSize = true;
            this.auditDatabaseDescriptionLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.auditDatabaseDescriptionLabel.ForeColor = Color.Black;
            this.auditDatabaseDescriptionLabel.Location = new Point(39, 19);
            this.auditDatabaseDescriptionLabel.Name = ResourceStrings.LookupString(2076740199);
            this.auditDatabaseDescriptionLabel.Size = new Size(502, 15);
            this.auditDatabaseDescriptionLabel.TabIndex = 119;
            this.auditDatabaseDescriptionLabel.Text = ResourceStrings.LookupString(2076767430);

            // auditDatabaseSeparatorLabel
            this.auditDatabaseSeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.auditDatabaseSeparatorLabel.Location = new Point(100, 8);
            this.auditDatabaseSeparatorLabel.Name = ResourceStrings.LookupString(2076751592);
            this.auditDatabaseSeparatorLabel.Size = new Size(683, 2);
            this.auditDatabaseSeparatorLabel.TabIndex = 117;
            this.auditDatabaseSeparatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            // CommonSettingsUserControl
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = Color.White;
            this.Controls.Add(this.syslogPanel);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.SchedulePanel);
            this.Controls.Add(this.snmpTrapPanel);
            this.Controls.Add(this.SMTPPanel);
            this.Controls.Add(this.LicensePanel);
            this.Controls.Add(this.importConfigPanel);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.titlePictureBox);
            this.Controls.Add(this.titleSeparatorLabel);
            this.Name = ResourceStrings.LookupString(2076767393);
            this.Controls.SetChildIndex(this.panel, 0);
            this.Controls.SetChildIndex(this.titleSeparatorLabel, 0);
            this.Controls.SetChildIndex(this.titlePictureBox, 0);
            this.Controls.SetChildIndex(this.descriptionLabel, 0);
            this.Controls.SetChildIndex(this.importConfigPanel, 0);
            this.Controls.SetChildIndex(this.LicensePanel, 0);
            this.Controls.SetChildIndex(this.SMTPPanel, 0);
            this.Controls.SetChildIndex(this.snmpTrapPanel, 0);
            this.Controls.SetChildIndex(this.SchedulePanel, 0);
            this.Controls.SetChildIndex(this.titleLabel, 0);
            this.Controls.SetChildIndex(this.syslogPanel, 0);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((ISupportInitialize)this.EllavanEMC).EndInit();
            ((ISupportInitialize)this.sqlReportsPictureBox).EndInit();
            ((ISupportInitialize)this.repositoryPictureBox).EndInit();
            ((ISupportInitialize)this.titlePictureBox).EndInit();
            ((ISupportInitialize)this.schedulePictureBox).EndInit();
            ((ISupportInitialize)this.smtpPictureBox).EndInit();
            ((ISupportInitialize)this.licensePictureBox).EndInit();
            this.importConfigPanel.ResumeLayout(false);
            this.importConfigPanel.PerformLayout();
            this.LicensePanel.ResumeLayout(false);
            this.LicensePanel.PerformLayout();
            this.SMTPPanel.ResumeLayout(false);
            this.SMTPPanel.PerformLayout();
            this.snmpTrapPanel.ResumeLayout(false);
            this.snmpTrapPanel.PerformLayout();
            this.SchedulePanel.ResumeLayout(false);
            this.SchedulePanel.PerformLayout();
            this.syslogPanel.ResumeLayout(false);
            this.syslogPanel.PerformLayout();
            ((ISupportInitialize)this.syslogPictureBox).EndInit();
            this.adPanel.ResumeLayout(false);
            this.adPanel.PerformLayout();
            ((ISupportInitialize)this.auditDatabasePictureBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
