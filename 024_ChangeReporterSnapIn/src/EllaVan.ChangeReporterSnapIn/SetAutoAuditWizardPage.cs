/*
 * A wizard page that lets the user turn auto-audit on per provider of the managed object, or skip
 * the step. The first activation builds one AutoAuditItem for each provider reference that reports
 * auto-audit support, loads them into the collapsible panel container and listens for changes.
 * Next is enabled only when "skip" is chosen or at least one item has EnableAutoAudit set. OnNext
 * applies each item's setting, forcing every item off when skip is chosen. Details summarizes the
 * enabled provider names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ProviderInteropController;

namespace EllaVan.ChangeReporterSnapIn
{
    public class SetAutoAuditWizardPage : EllaVanLib.WizardFramework.WizardPage, IDetailsProvider
    {
        /// <summary>
        /// The help link label opens this address; a launch failure is shown as an error message
        /// instead of being thrown.
        /// </summary>
        readonly string manageProviderHelpLink = @"http://helplink/ellavan_auditor_change_reporter/help.aspx#in/other_options/auto_audit.html";

        /// <summary>
        /// Stays null until the providers getter is first read, then it is built once and never
        /// rebuilt. Later activations reuse the same items even if ProviderReferences changes.
        /// </summary>
        List<AutoAuditItem> providerContainers;
        WizardSharedData _wizardSharedData;


        public SetAutoAuditWizardPage(EllaVanLib.WizardFramework.WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator, WizardSharedData wizardSharedData)
            : base(wizard)
        {
            InitializeComponent();
            Headline = UiResources.GetText144();
            _InitProperties(wizardSharedData);
            WizardSharedData.GetState().SubscribeWizardPage(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetAutoAuditWizardPage));
            this._lblWizardPageTitle = new System.Windows.Forms.Label();
            this._lblWizardPageDescription = new System.Windows.Forms.Label();
            this._rbEnableAutoAuditOption = new System.Windows.Forms.RadioButton();
            this._rbDisableAutoAuditOption = new System.Windows.Forms.RadioButton();
            this._lblManageAutoAudit = new System.Windows.Forms.LinkLabel();
            this._autoAuditPanelContainer = new EllaVan.ChangeReporterSnapIn.CollapsePanelContainer();
            this.SuspendLayout();
            // 
            // _lblWizardPageTitle
            // 
            this._lblWizardPageTitle.Font = new System.Drawing.Font("Tahoma", 9F);
            this._lblWizardPageTitle.Location = new System.Drawing.Point(21, 0);
            this._lblWizardPageTitle.Name = "_lblWizardPageTitle";
            this._lblWizardPageTitle.Size = new System.Drawing.Size(469, 56);
            this._lblWizardPageTitle.TabIndex = 0;
            this._lblWizardPageTitle.Text = resources.GetString("_lblWizardPageTitle.Text");
            // 
            // _lblWizardPageDescription
            // 
            this._lblWizardPageDescription.AutoSize = true;
            this._lblWizardPageDescription.Font = new System.Drawing.Font("Tahoma", 9F);
            this._lblWizardPageDescription.Location = new System.Drawing.Point(21, 56);
            this._lblWizardPageDescription.Name = "_lblWizardPageDescription";
            this._lblWizardPageDescription.Size = new System.Drawing.Size(355, 15);
            this._lblWizardPageDescription.TabIndex = 1;
            this._lblWizardPageDescription.Text = "Do you want to add Event Log security settings to SACL?";
            // 
            // _rbEnableAutoAuditOption
            // 
            this._rbEnableAutoAuditOption.AutoSize = true;
            this._rbEnableAutoAuditOption.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._rbEnableAutoAuditOption.Location = new System.Drawing.Point(24, 82);
            this._rbEnableAutoAuditOption.Name = "_rbEnableAutoAuditOption";
            this._rbEnableAutoAuditOption.Size = new System.Drawing.Size(246, 19);
            this._rbEnableAutoAuditOption.TabIndex = 2;
            this._rbEnableAutoAuditOption.TabStop = true;
            this._rbEnableAutoAuditOption.Text = "Yes, I want to configure Event Log security";
            this._rbEnableAutoAuditOption.UseVisualStyleBackColor = true;
            this._rbEnableAutoAuditOption.CheckedChanged += new System.EventHandler(this._rbEnableAutoAuditOption_CheckedChanged);
            // 
            // _rbDisableAutoAuditOption
            // 
            this._rbDisableAutoAuditOption.AutoSize = true;
            this._rbDisableAutoAuditOption.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._rbDisableAutoAuditOption.Location = new System.Drawing.Point(24, 304);
            this._rbDisableAutoAuditOption.Name = "_rbDisableAutoAuditOption";
            this._rbDisableAutoAuditOption.Size = new System.Drawing.Size(74, 19);
            this._rbDisableAutoAuditOption.TabIndex = 3;
            this._rbDisableAutoAuditOption.TabStop = true;
            this._rbDisableAutoAuditOption.Text = "Skip this step";
            this._rbDisableAutoAuditOption.UseVisualStyleBackColor = true;
            // 
            // _lblManageAutoAudit
            // 
            this._lblManageAutoAudit.AutoSize = true;
            this._lblManageAutoAudit.Font = new System.Drawing.Font("Tahoma", 9F);
            this._lblManageAutoAudit.LinkArea = new System.Windows.Forms.LinkArea(25, 26);
            this._lblManageAutoAudit.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this._lblManageAutoAudit.Location = new System.Drawing.Point(41, 327);
            this._lblManageAutoAudit.Name = "_lblManageAutoAudit";
            this._lblManageAutoAudit.Size = new System.Drawing.Size(286, 21);
            this._lblManageAutoAudit.TabIndex = 4;
            this._lblManageAutoAudit.TabStop = true;
            this._lblManageAutoAudit.Text = "Review the :articles on how to automate security settings.";
            this._lblManageAutoAudit.UseCompatibleTextRendering = true;
            this._lblManageAutoAudit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(delegate(object sender, LinkLabelLinkClickedEventArgs e)
            {
                try
                {
                    System.Diagnostics.Process.Start(manageProviderHelpLink);
                }
                catch (Exception exception)
                {
                    MessageDisplay.ShowErrorOnWindow(exception.Message, this);
                }
            });
            // 
            // _autoAuditPanelContainer
            // 
            this._autoAuditPanelContainer.AutoScroll = true;
            this._autoAuditPanelContainer.BackColor = System.Drawing.Color.White;
            this._autoAuditPanelContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._autoAuditPanelContainer.Location = new System.Drawing.Point(43, 106);
            this._autoAuditPanelContainer.Margin = new System.Windows.Forms.Padding(0);
            this._autoAuditPanelContainer.Name = "_autoAuditPanelContainer";
            this._autoAuditPanelContainer.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this._autoAuditPanelContainer.Size = new System.Drawing.Size(440, 183);
            this._autoAuditPanelContainer.TabIndex = 5;
            // 
            // SetAutoAuditWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._autoAuditPanelContainer);
            this.Controls.Add(this._lblManageAutoAudit);
            this.Controls.Add(this._rbDisableAutoAuditOption);
            this.Controls.Add(this._rbEnableAutoAuditOption);
            this.Controls.Add(this._lblWizardPageDescription);
            this.Controls.Add(this._lblWizardPageTitle);
            this.Name = "SetAutoAuditWizardPage";
            this.Size = new System.Drawing.Size(514, 350);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private Label _lblWizardPageTitle;
        private Label _lblWizardPageDescription;
        private RadioButton _rbEnableAutoAuditOption;
        private RadioButton _rbDisableAutoAuditOption;
        private LinkLabel _lblManageAutoAudit;
        private CollapsePanelContainer _autoAuditPanelContainer;

        public override void OnActivated()
        {
            // The first activation builds the provider items here, through the providers getter.
            _InitAutoAuditPanels();
            _UpdateWizardButtonsVisibility();
        }

        public override bool OnNext()
        {
            try
            {
                _UpdateAutoAuditSettings();
            }
            catch (Exception ex)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, this);
                // Returning false keeps the wizard on this page after the error has been shown.
                return false;
            }

            return true;
        }

        public string Details
        {
            get
            {
                return _GetDetails();
            }
        }


        #region Private Methods

        private WizardSharedData WizardSharedData
        {
            get
            {
                return _wizardSharedData;
            }
        }

        private void _InitProperties(WizardSharedData wizardSharedData)
        {
            _wizardSharedData = wizardSharedData;
        }

        private List<AutoAuditItem> providers
        {
            get
            {
                if (providerContainers == null)
                {
                    _InitProviders();
                }

                return providerContainers;
            }
        }

        private void _InitProviders()
        {
            List<ProviderReference> refforences = _GetAutoAuditProviderReferences();

            providerContainers = refforences.Select((ProviderReference item) => _CreateProviderContainer(item)).ToList();

            // Cast throws InvalidCastException if AutoAuditItem is not an IAutoAuditProvider.
            _autoAuditPanelContainer.LoadAutoAuditProviders(providerContainers.Cast<IAutoAuditProvider>().ToList());

            // Because _InitProviders runs once, this handler is attached once; toggling any
            // provider recomputes whether Next is enabled.
            _autoAuditPanelContainer.ProviderAutoAuditSettingChangedEvent += (IAutoAuditProvider provider) => _UpdateWizardButtonsVisibility();
        }

        /// <summary>
        /// Updates auto audit panels before they are shown on UI
        /// </summary>
        private void _InitAutoAuditPanels()
        {
            this.providers.ForEach(item => item.SetAutoAuditPanelVisible());

            _autoAuditPanelContainer.UpdateAutoAuditPanels();
        }

        private AutoAuditItem _CreateProviderContainer(ProviderReference item)
        {
            ProviderReference reference = item;
            return new AutoAuditItem(reference);
        }

        private List<ProviderReference> _GetAutoAuditProviderReferences()
        {
            return WizardSharedData.ManagedObject.ProviderReferences.FindAll(reference => _HasAutoAudit(reference));
        }

        private static bool _HasAutoAudit(ProviderReference reference)
        {
            return ProviderInteropController.ProviderInteropController.HasAutoAudit(reference.ProviderInterfaces);
        }

        private void _UpdateAutoAuditSettings()
        {
            providers.ForEach(providerContainer => _UpdateProviderAutoAudit(providerContainer));
        }

        private void _UpdateProviderAutoAudit(AutoAuditItem providerContainer)
        {
            // Example: with skip checked, an item the user enabled in its panel is still set to
            // false before UpdateProviderAutoAudit applies it.
            if (ShouldDisableAutoAudit()) providerContainer.EnableAutoAudit = false;
            providerContainer.UpdateProviderAutoAudit();
        }

        private void _rbEnableAutoAuditOption_CheckedChanged(object sender, EventArgs e)
        {
            // The radio buttons share a parent, so this fires both when the enable option gets
            // checked and when it gets unchecked; the panels stay disabled unless it is checked.
            _autoAuditPanelContainer.Enabled = _rbEnableAutoAuditOption.Checked;
            _UpdateWizardButtonsVisibility();
        }

        private bool ShouldDisableAutoAudit()
        {
            return _rbDisableAutoAuditOption.Checked;
        }

        private void _UpdateWizardButtonsVisibility()
        {
            // Example: skip unchecked and no item enabled gives false, so Next is disabled. If
            // neither radio button is checked, only the providers decide.
            bool buttonNextEnabled = ShouldDisableAutoAudit() || _AppliedChangesExist();

            Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Next, buttonNextEnabled);
        }

        private bool _AppliedChangesExist()
        {
            return providers.Exists(provider => provider.EnableAutoAudit);
        }

        private string _GetDetails()
        {
            if (ShouldDisableAutoAudit())
                return string.Empty;

            var managedProviders = providers
                .Where(provider => provider.EnableAutoAudit)
                .Select(provider => provider.Name);

            // Example: with items A and C enabled and B not, the list part reads "A, C"; when none
            // are enabled it is empty.
            return string.Format("SACL configuration applied to domain \"{0}: {1}\"", UiResources.GetText009(), string.Join(", ", managedProviders.ToArray()));
        }

        #endregion
    }
}
