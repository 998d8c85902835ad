/*
 * Hosts the provider's settings page inside an MMC form view and turns checkbox, button and link
 * clicks into edits of one in-memory server configuration. The host calls
 * IFormViewControl.Initialize first, which stores the view and registers MainFormControl_Load to
 * run when the view is shown; every later handler reaches the client proxy through that stored
 * view. On show the configuration is loaded from the proxy, and the licence state may lock the
 * page and show an evaluation link instead. Dialog handlers edit _configurator.Configuration and,
 * on OK, call WriteConfiguration to push it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Configuration;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.UAVRProvider.Helpers;
using EllaVanLib;
using sessioninterfaces;
using UAVR.Licensing;

namespace EllaVan.UAVRProvider.Forms
{
    public class MainFormControl : EllavanUserControl, IFormViewControl
    {
        #region .ctor

        /// <summary>
        /// Licence information is read once here and is what MainFormControl_Load tests later; it
        /// is not read again while the control lives.
        /// </summary>
        public MainFormControl()
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            _licenseInfo = UAVR.ServerLib.ProductInfo.GetLicenseInfo();
        }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this wires the handlers: _btnMedifiedPropertiesSetup opens the users
        /// dialog, _btnConfigureOrSaveAsTemplate the applications dialog, _btnUseWithServices the
        /// record settings form, _btnServerMonitorng the notification form, and
        /// _lblConfigurationDetails the integration dialog. Each SetChildIndex call moves its
        /// control to the front, so the last call wins and the front-to-back order ends as title
        /// label, text label, checkbox, highlight panel, evaluation link, image, panel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MainFormControl));
            _chbIntegration = new CheckBox();
            _lblWizardPage2Title1 = new Label();
            _lblWizardPage2Text1 = new Label();
            _pcbWizardPage2Image2 = new PictureBox();
            _btnMedifiedPropertiesSetup = new Button();
            _btnConfigureOrSaveAsTemplate = new Button();
            _btnUseWithServices = new Button();
            _btnServerMonitorng = new Button();
            _pcbLogicIcon = new PictureBox();
            _pcbServiceIcon = new PictureBox();
            _pcbErrorSmall = new PictureBox();
            _pcbErrorIcon = new PictureBox();
            _lblLogicTitle = new Label();
            _lblLogicSummary = new Label();
            _lblServicesTitle = new Label();
            _lblServicesSummary = new Label();
            _lblErrorSmall = new Label();
            _lblErrorBig = new Label();
            _lblInfo1 = new Label();
            _lblInfo2 = new Label();
            _lblEvaluation = new LinkLabel();
            pnHiglightPanel = new Panel();
            _lblConfigurationDetails = new LinkLabel();
            _svsShape = new Microsoft.VisualBasic.PowerPacks.ShapeContainer();
            _svsShape200 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            _svsShape100 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            _svsShape20 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            _svsShape10 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            _rectangle = new Microsoft.VisualBasic.PowerPacks.LineShape();
            panel.SuspendLayout();
            ((ISupportInitialize)(EllavanEMC)).BeginInit();
            ((ISupportInitialize)(_pcbWizardPage2Image2)).BeginInit();
            ((ISupportInitialize)(_pcbLogicIcon)).BeginInit();
            ((ISupportInitialize)(_pcbServiceIcon)).BeginInit();
            ((ISupportInitialize)(_pcbErrorSmall)).BeginInit();
            ((ISupportInitialize)(_pcbErrorIcon)).BeginInit();
            pnHiglightPanel.SuspendLayout();
            SuspendLayout();
            // 
            // panel
            // 
            resources.ApplyResources(panel, "_panel");
            // 
            // _chbIntegration
            // 
            resources.ApplyResources(_chbIntegration, "_chbIntegration");
            _chbIntegration.Name = "_chbIntegration";
            _chbIntegration.UseVisualStyleBackColor = true;
            _chbIntegration.CheckedChanged += _chbIntegration_CheckedChanged;
            // 
            // _lblWizardPage2Title1
            // 
            resources.ApplyResources(_lblWizardPage2Title1, "_lblWizardPage2Title1");
            _lblWizardPage2Title1.ForeColor = System.Drawing.Color.Black;
            _lblWizardPage2Title1.Name = "_lblWizardPage2Title1";
            // 
            // _lblWizardPage2Text1
            // 
            resources.ApplyResources(_lblWizardPage2Text1, "_lblWizardPage2Text1");
            _lblWizardPage2Text1.ForeColor = System.Drawing.Color.Black;
            _lblWizardPage2Text1.Name = "_lblWizardPage2Text1";
            // 
            // _pcbWizardPage2Image2
            // 
            _pcbWizardPage2Image2.Image = global::EllaVan.UAVRProvider.Properties.Resources.eula;
            resources.ApplyResources(_pcbWizardPage2Image2, "_pcbWizardPage2Image2");
            _pcbWizardPage2Image2.Name = "_pcbWizardPage2Image2";
            _pcbWizardPage2Image2.TabStop = false;
            // 
            // _btnMedifiedPropertiesSetup
            // 
            resources.ApplyResources(_btnMedifiedPropertiesSetup, "_btnMedifiedPropertiesSetup");
            _btnMedifiedPropertiesSetup.Name = "_btnMedifiedPropertiesSetup";
            _btnMedifiedPropertiesSetup.UseVisualStyleBackColor = true;
            _btnMedifiedPropertiesSetup.Click += _WizardPage2_ProcessorFilterSelectWidget_Clicked;
            // 
            // _btnConfigureOrSaveAsTemplate
            // 
            resources.ApplyResources(_btnConfigureOrSaveAsTemplate, "_btnConfigureOrSaveAsTemplate");
            _btnConfigureOrSaveAsTemplate.Name = "_btnConfigureOrSaveAsTemplate";
            _btnConfigureOrSaveAsTemplate.UseVisualStyleBackColor = true;
            _btnConfigureOrSaveAsTemplate.Click += _WizardPage2_ProcessorLogicFilterSelectWidget_Clicked;
            // 
            // _btnUseWithServices
            // 
            resources.ApplyResources(_btnUseWithServices, "_btnUseWithServices");
            _btnUseWithServices.Name = "_btnUseWithServices";
            _btnUseWithServices.UseVisualStyleBackColor = true;
            _btnUseWithServices.Click += _WizardPage2_ProcessorLogicUserSelectWidget_Clicked;
            // 
            // _btnServerMonitorng
            // 
            resources.ApplyResources(_btnServerMonitorng, "_btnServerMonitorng");
            _btnServerMonitorng.Name = "_btnServerMonitorng";
            _btnServerMonitorng.UseVisualStyleBackColor = true;
            _btnServerMonitorng.Click += _WizardPage2_ProcessorServices_Notify_Widget_Clicked;
            // 
            // _pcbLogicIcon
            // 
            _pcbLogicIcon.Image = global::EllaVan.UAVRProvider.Properties.Resources.mapreduce;
            resources.ApplyResources(_pcbLogicIcon, "_pcbLogicIcon");
            _pcbLogicIcon.Name = "_pcbLogicIcon";
            _pcbLogicIcon.TabStop = false;
            // 
            // _pcbServiceIcon
            // 
            _pcbServiceIcon.Image = global::EllaVan.UAVRProvider.Properties.Resources.advice1;
            resources.ApplyResources(_pcbServiceIcon, "_pcbServiceIcon");
            _pcbServiceIcon.Name = "_pcbServiceIcon";
            _pcbServiceIcon.TabStop = false;
            // 
            // _pcbErrorSmall
            // 
            _pcbErrorSmall.Image = global::EllaVan.UAVRProvider.Properties.Resources.gcmd;
            resources.ApplyResources(_pcbErrorSmall, "_pcbErrorSmall");
            _pcbErrorSmall.Name = "_pcbErrorSmall";
            _pcbErrorSmall.TabStop = false;
            // 
            // _pcbErrorIcon
            // 
            _pcbErrorIcon.Image = global::EllaVan.UAVRProvider.Properties.Resources.msg_critical;
            resources.ApplyResources(_pcbErrorIcon, "_pcbErrorIcon");
            _pcbErrorIcon.Name = "_pcbErrorIcon";
            _pcbErrorIcon.TabStop = false;
            // 
            // _lblLogicTitle
            // 
            resources.ApplyResources(_lblLogicTitle, "_lblLogicTitle");
            _lblLogicTitle.Name = "_lblLogicTitle";
            // 
            // _lblLogicSummary
            // 
            resources.ApplyResources(_lblLogicSummary, "_lblLogicSummary");
            _lblLogicSummary.Name = "_lblLogicSummary";
            // 
            // _lblServicesTitle
            // 
            resources.ApplyResources(_lblServicesTitle, "_lblServicesTitle");
            _lblServicesTitle.Name = "_lblServicesTitle";
            // 
            // _lblServicesSummary
            // 
            resources.ApplyResources(_lblServicesSummary, "_lblServicesSummary");
            _lblServicesSummary.Name = "_lblServicesSummary";
            // 
            // _lblErrorSmall
            // 
            resources.ApplyResources(_lblErrorSmall, "_lblErrorSmall");
            _lblErrorSmall.Name = "_lblErrorSmall";
            // 
            // _lblErrorBig
            // 
            resources.ApplyResources(_lblErrorBig, "_lblErrorBig");
            _lblErrorBig.Name = "_lblErrorBig";
            // 
            // _lblInfo1
            // 
            resources.ApplyResources(_lblInfo1, "_lblInfo1");
            _lblInfo1.Name = "_lblInfo1";
            // 
            // _lblInfo2
            // 
            resources.ApplyResources(_lblInfo2, "_lblInfo2");
            _lblInfo2.Name = "_lblInfo2";
            // 
            // _lblEvaluation
            // 
            resources.ApplyResources(_lblEvaluation, "_lblEvaluation");
            _lblEvaluation.ForeColor = System.Drawing.Color.Black;
            _lblEvaluation.Name = "_lblEvaluation";
            _lblEvaluation.TabStop = true;
            _lblEvaluation.UseCompatibleTextRendering = true;
            _lblEvaluation.LinkClicked += _lblEvaluation_LinkClicked;
            // 
            // _ContentPan
            // 
            pnHiglightPanel.Controls.Add(_lblConfigurationDetails);
            pnHiglightPanel.Controls.Add(_btnMedifiedPropertiesSetup);
            pnHiglightPanel.Controls.Add(_btnConfigureOrSaveAsTemplate);
            pnHiglightPanel.Controls.Add(_btnUseWithServices);
            pnHiglightPanel.Controls.Add(_btnServerMonitorng);
            pnHiglightPanel.Controls.Add(_pcbLogicIcon);
            pnHiglightPanel.Controls.Add(_pcbServiceIcon);
            pnHiglightPanel.Controls.Add(_pcbErrorSmall);
            pnHiglightPanel.Controls.Add(_pcbErrorIcon);
            pnHiglightPanel.Controls.Add(_lblLogicTitle);
            pnHiglightPanel.Controls.Add(_lblLogicSummary);
            pnHiglightPanel.Controls.Add(_lblServicesTitle);
            pnHiglightPanel.Controls.Add(_lblServicesSummary);
            pnHiglightPanel.Controls.Add(_lblErrorSmall);
            pnHiglightPanel.Controls.Add(_lblErrorBig);
            pnHiglightPanel.Controls.Add(_lblInfo2);
            pnHiglightPanel.Controls.Add(_lblInfo1);
            pnHiglightPanel.Controls.Add(_svsShape);
            resources.ApplyResources(pnHiglightPanel, "ContentPan");
            pnHiglightPanel.Name = "ContentPan";
            // 
            // _lblConfigurationDetails
            // 
            resources.ApplyResources(_lblConfigurationDetails, "_lblConfigurationDetails");
            _lblConfigurationDetails.LinkBehavior = LinkBehavior.HoverUnderline;
            _lblConfigurationDetails.Name = "_lblConfigurationDetails";
            _lblConfigurationDetails.TabStop = true;
            _lblConfigurationDetails.UseCompatibleTextRendering = true;
            _lblConfigurationDetails.LinkClicked += _chbIntegration_LinkClicked;
            // 
            // _svsShape
            // 
            resources.ApplyResources(_svsShape, "_svsShape");
            _svsShape.Name = "_svsShape";
            _svsShape.Shapes.AddRange(new Microsoft.VisualBasic.PowerPacks.Shape[] { _svsShape200, _svsShape100, _svsShape20, _svsShape10, _rectangle });
            _svsShape.TabStop = false;
            // 
            // _svsShape200
            // 
            resources.ApplyResources(_svsShape200, "_svsShape200");
            _svsShape200.Name = "_svsShape200";
            // 
            // _svsShape100
            // 
            resources.ApplyResources(_svsShape100, "_svsShape100");
            _svsShape100.Name = "_svsShape100";
            // 
            // _svsShape20
            // 
            resources.ApplyResources(_svsShape20, "_svsShape20");
            _svsShape20.Name = "_svsShape20";
            // 
            // _svsShape10
            // 
            resources.ApplyResources(_svsShape10, "_svsShape10");
            _svsShape10.Name = "_svsShape10";
            // 
            // _rectangle
            // 
            resources.ApplyResources(_rectangle, "_rectangle");
            _rectangle.Name = "_rectangle";
            // 
            // MainFormControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_lblWizardPage2Title1);
            Controls.Add(_lblWizardPage2Text1);
            Controls.Add(_chbIntegration);
            Controls.Add(pnHiglightPanel);
            Controls.Add(_lblEvaluation);
            Controls.Add(_pcbWizardPage2Image2);
            Name = "MainFormControl";
            Controls.SetChildIndex(panel, 0);
            Controls.SetChildIndex(_pcbWizardPage2Image2, 0);
            Controls.SetChildIndex(_lblEvaluation, 0);
            Controls.SetChildIndex(pnHiglightPanel, 0);
            Controls.SetChildIndex(_chbIntegration, 0);
            Controls.SetChildIndex(_lblWizardPage2Text1, 0);
            Controls.SetChildIndex(_lblWizardPage2Title1, 0);
            panel.ResumeLayout(false);
            panel.PerformLayout();
            ((ISupportInitialize)(EllavanEMC)).EndInit();
            ((ISupportInitialize)(_pcbWizardPage2Image2)).EndInit();
            ((ISupportInitialize)(_pcbLogicIcon)).EndInit();
            ((ISupportInitialize)(_pcbServiceIcon)).EndInit();
            ((ISupportInitialize)(_pcbErrorSmall)).EndInit();
            ((ISupportInitialize)(_pcbErrorIcon)).EndInit();
            pnHiglightPanel.ResumeLayout(false);
            pnHiglightPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private IContainer components;
        private CheckBox _chbIntegration;
        private Label _lblWizardPage2Title1;
        private Label _lblWizardPage2Text1;
        private PictureBox _pcbWizardPage2Image2;
        private Button _btnMedifiedPropertiesSetup;
        private Button _btnConfigureOrSaveAsTemplate;
        private Button _btnUseWithServices;
        private Button _btnServerMonitorng;
        private PictureBox _pcbLogicIcon;
        private PictureBox _pcbServiceIcon;
        private PictureBox _pcbErrorSmall;
        private PictureBox _pcbErrorIcon;
        private Label _lblLogicTitle;
        private Label _lblLogicSummary;
        private Label _lblServicesTitle;
        private Label _lblServicesSummary;
        private Label _lblErrorSmall;
        private Label _lblErrorBig;
        private Label _lblInfo1;
        private Label _lblInfo2;
        private LinkLabel _lblEvaluation;
        /// <summary>
        /// Holds the four buttons, icons, summaries and the configuration details link; the licence
        /// branch of MainFormControl_Load hides it as one unit.
        /// </summary>
        private Panel pnHiglightPanel;
        private LinkLabel _lblConfigurationDetails;
        private Microsoft.VisualBasic.PowerPacks.ShapeContainer _svsShape;
        private Microsoft.VisualBasic.PowerPacks.LineShape _svsShape200;
        private Microsoft.VisualBasic.PowerPacks.LineShape _svsShape100;
        private Microsoft.VisualBasic.PowerPacks.LineShape _svsShape20;
        private Microsoft.VisualBasic.PowerPacks.LineShape _svsShape10;
        private Microsoft.VisualBasic.PowerPacks.LineShape _rectangle;

        #region Fields

        /// <summary>
        /// The one configuration that every dialog reads and edits; LoadConfiguration fills it from
        /// the proxy and WriteConfiguration serializes it back.
        /// </summary>
        private readonly UAVRConfigurator _configurator = new UAVRConfigurator();

        /// <summary>
        /// Null until Initialize runs; every handler calls GetClientProxy through it.
        /// </summary>
        private ChangeReporterView _mmcFormView;

        #endregion

        #region IFormViewControl Members

        void IFormViewControl.Initialize(FormView view)
        {
            _mmcFormView = (ChangeReporterView)view;
            _mmcFormView.AddShown(MainFormControl_Load);
        }

        #endregion

        #region Event handling

        private delegate Form FormFactory(ServerConfiguration cfg);

        private LicenseInfo _licenseInfo;

        /// <summary>
        /// Form Control Loading Event Handler
        /// </summary>
        private void MainFormControl_Load(object sender, EventArgs e)
        {
            // Loading comes first so the checkbox shows the stored state before the licence check
            // may override it. The page is locked only when the licence is full but not valid and
            // a provider is found through the proxy; then the checkbox is unchecked and disabled,
            // the panel hidden, and the evaluation link's text and links are copied from the label
            // Shared_Methods builds from the provider's licence flags.
            LoadConfiguration();

            ChangeReporterProvider provider;
            if (_licenseInfo.IsFull && !_licenseInfo.IsValid &&
                InterfaceDescoveryHelper.TryGetProvider(_mmcFormView.GetClientProxy(), out provider))
            {
                // If the box was checked, unchecking raises CheckedChanged, which stores
                // configurationEnabled as false and writes it.
                DisableCheckbox(false);

                _chbIntegration.Enabled = false;
                pnHiglightPanel.Visible = false;
                var linkLabel = Shared_Methods.GetLicenseTypeLink(DisplayResources.DisplayText04(), UAVR.ServerLib.Properties.Resources.ProductCode, provider.LicenseType.IsEvaluation, provider.LicenseType.IsEvaluationExpired, provider.LicenseType.IsSupportExpired, provider.LicenseType.HasFreeVersionConstraints, provider.LicenseType.IsMainteinanceContractExpired);
                _lblEvaluation.Text = linkLabel.Text;
                // Clearing first drops any links the label already had, so only the built label's
                // links stay clickable.
                _lblEvaluation.Links.Clear();
                foreach (var link in linkLabel.Links)
                {
                    _lblEvaluation.Links.Add((LinkLabel.Link)link);
                }
                _lblEvaluation.Show();
            }
            // Runs whether or not the licence branch was taken, so the free-version check is
            // applied on every show.
            ResetMode();
        }

        private void _chbIntegration_CheckedChanged(object sender, EventArgs e)
        {
            DisableCheckbox(_chbIntegration.Checked);
            _configurator.Configuration.configurationEnabled = _chbIntegration.Checked;
            WriteConfiguration();
        }

        private void LoadConfiguration()
        {
            // DisableCheckbox sets the check state, so when the stored flag differs from the box,
            // CheckedChanged fires and the loaded configuration is written straight back.
            _configurator.Load(_mmcFormView.GetClientProxy().ProviderConfiguration);
            DisableCheckbox(_configurator.Configuration.configurationEnabled);
        }

        private void WriteConfiguration()
        {
            EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator;

            // When no configurator is found through the proxy, nothing is written and no error is
            // shown. Otherwise the serialized configuration is assigned to the proxy before
            // Update, and the discovered configurator's Save runs last.
            if (InterfaceDescoveryHelper.TryGetConfigurator(_mmcFormView.GetClientProxy(), out configurator))
            {
                _mmcFormView.GetClientProxy().ProviderConfiguration = _configurator.Save();
                _mmcFormView.GetClientProxy().Update();
                configurator.Save();
            }
        }

        /// <summary>
        /// The argument sets both the check state and whether the four buttons and the details link
        /// are enabled; true checks and enables. A change of check state raises
        /// _chbIntegration_CheckedChanged.
        /// </summary>
        private void DisableCheckbox(bool enabled)
        {
            _chbIntegration.CheckState = enabled ? CheckState.Checked : CheckState.Unchecked;
            _btnUseWithServices.Enabled = enabled;
            _btnServerMonitorng.Enabled = enabled;
            _btnMedifiedPropertiesSetup.Enabled = enabled;
            _btnConfigureOrSaveAsTemplate.Enabled = enabled;
            _lblConfigurationDetails.Enabled = enabled;

            // Reapplied after every call so free-version limits take effect even when true was
            // passed.
            ResetMode();
        }

        private void _WizardPage2_ProcessorFilterSelectWidget_Clicked(object sender, EventArgs e)
        {
            // Values are copied back field by field only on OK; Cancel leaves the configuration
            // untouched and nothing is written.
            MonitoredUsersForm frm = new MonitoredUsersForm();
            frm.SetupInitialValues(this._configurator.Configuration);
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                _configurator.Configuration.sessionCfg.privacyMessage = frm.PrivacyMessage;
                _configurator.Configuration.sessionCfg.privacyMessageEnabled = frm.PrivacyMessageEnabled;
                _configurator.Configuration.userCfg = frm.UserFilterConfiguration;
                WriteConfiguration();
            }
        }

        private void _WizardPage2_ProcessorLogicFilterSelectWidget_Clicked(object sender, EventArgs e)
        {
            MonitoredApplicationsForm frm = new MonitoredApplicationsForm();
            frm.SetupInitialValues(_configurator.Configuration.appFilterCfg);
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                // The whole appFilterCfg is replaced by a new object built from the dialog's
                // controls.
                _configurator.Configuration.appFilterCfg = frm.GetResultConfig();
                WriteConfiguration();
            }
        }

        private static Form RecordSettingsFormFactory(ServerConfiguration cfg)
        {
            return new RecordSettingsForm(cfg);
        }

        private void _WizardPage2_ProcessorLogicUserSelectWidget_Clicked(object sender, EventArgs e)
        {
            ShowForm(RecordSettingsFormFactory);
        }

        private static Form NotificationFormFactory(ServerConfiguration cfg)
        {
            return new NotificationForm(cfg.mailCfg);
        }

        private void _WizardPage2_ProcessorServices_Notify_Widget_Clicked(object sender, EventArgs e)
        {
            ShowForm(NotificationFormFactory);
        }

        private void _lblEvaluation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ProviderReference providerReference;
            // The link's name picks the action: one runs the licence check built from the provider
            // reference's licence info and the executing assembly's versions, the other opens a
            // fixed web page through the shell. A link with any other name does nothing.
            if (e.Link.Name == "E279E356429")
            {
                if (InterfaceDescoveryHelper.TryGetProviderReference(_mmcFormView.GetClientProxy(), out providerReference))
                {
                    var axtInfo = providerReference.ProviderLicInfo;
                    var resourceArrivedCode = axtInfo.ProductCodes;
                    var curProductCode= axtInfo.ProductCode;
                    var productName = axtInfo.ProductName;
                    bool isFull = AD_Utils.IsFullVersion(curProductCode);
                    int executingAssemblyVer, steelSeriesVer;
                    AD_Utils.GetProductVersionByAssembly(System.Reflection.Assembly.GetExecutingAssembly(),
                                                         out executingAssemblyVer, out steelSeriesVer);
                    var licenseHelper = new LicenseHelper(curProductCode, productName, resourceArrivedCode, true, isFull,
                                                          executingAssemblyVer, steelSeriesVer);
                    licenseHelper.CheckLicense();
                }
            }
            if (e.Link.Name == "E279E356417")
            {
                System.Diagnostics.Process.Start("http://www.ellavan.com/feedback.html");
            }
        }

        private void ResetMode()
        {
            ChangeReporterProvider provider;
            // Only a provider with free-version constraints triggers the call; otherwise this
            // method leaves the two controls as they are.
            if (InterfaceDescoveryHelper.TryGetProvider(_mmcFormView.GetClientProxy(), out provider) && provider.LicenseType.HasFreeVersionConstraints)
            {
                Shared_Methods.ShowMenu(new List<Control> {_lblConfigurationDetails, _btnMedifiedPropertiesSetup}, false);
            }
        }

        private void _chbIntegration_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator;
            // Nothing is written to the configuration here; the integration dialog receives the
            // discovered configurator and the managed object name, and a message box replaces it
            // when integration is not possible.
            if (InterfaceDescoveryHelper.TryGetConfigurator(_mmcFormView.GetClientProxy(), out configurator))
            {
                var frm = new IntegrationForm(configurator, _mmcFormView.GetClientProxy().ManagedObjectName);
                if (frm.IntegrationPossible)
                {
                    frm.Owner = ParentForm;
                    frm.ShowDialog();
                }
                else
                {
                    MessageBox.Show(LocalizedStrings.LocalizedString11(), LocalizedStrings.LocalizedString12());
                }
            }
        }

        private void ShowForm(FormFactory formFactory)
        {
            // The form is disposed when the using block ends, whether or not OK was pressed. On OK
            // only WriteConfiguration runs; nothing is copied back from the form here, unlike the
            // users and applications handlers.
            using (var frm = formFactory(_configurator.Configuration))
            {
                frm.Owner = ParentForm;

                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    WriteConfiguration();
                }
            }
        }

        #endregion
    }
}
