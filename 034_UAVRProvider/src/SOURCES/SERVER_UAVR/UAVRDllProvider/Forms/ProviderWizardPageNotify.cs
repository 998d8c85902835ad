/*
 * Wizard page for the mail notification settings of the provider configuration. On every entry it
 * parses the proxy's ProviderConfiguration with its UAVRConfigurator and shows the mailCfg section
 * in a NotificationControl, wrapped as NCRMMailConfiguration. Leaving by Next or Previous converts
 * the control's data back with ToMailConfig, puts it into the parsed configuration and stores the
 * saved result on the proxy, so edits survive moving in either direction. No validation is done.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.UAVRProvider.Forms.Controls;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib.WizardFramework;

namespace EllaVan.UAVRProvider.Forms
{
    public class ProviderWizardPageNotify : WizardPage
    {
        private System.ComponentModel.IContainer components = null;
        private NotificationControl notificationControl;
        private IChangeReporterProviderClientProxy clientProxy;
        /// <summary>
        /// Keeps the configuration from the last LoadConfiguration. ApplyConfiguration depends on
        /// that load having run, because it replaces only mailCfg before Save.
        /// </summary>
        private UAVRConfigurator configurator = new UAVRConfigurator();

        public ProviderWizardPageNotify(WizardSheet wizard, IChangeReporterProviderClientProxy clientProxy)
            : base(wizard)
        {
            this.clientProxy = clientProxy;

            Headline = global::LocalizedStrings.LocalizedString17();

            InitializeComponents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponents()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProviderWizardPageNotify));
            this.notificationControl = new UAVRProvider.Forms.Controls.NotificationControl();

            this.SuspendLayout();

            // The control starts without a configuration; LoadConfiguration fills it on entry.
            this.notificationControl.Configuration = null;
			resources.ApplyResources(this.notificationControl, global::StringDecoder.DecodeString(-761836716));
            this.notificationControl.Name = global::StringDecoder.DecodeString(-761836716);

            resources.ApplyResources(this, global::StringDecoder.DecodeString(-761836677));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.notificationControl);
            this.Name = global::StringDecoder.DecodeString(-761839277);
            this.ResumeLayout(false);

        }

        protected override void OnEnter(EventArgs e)
        {
            LoadConfiguration();

            base.OnEnter(e);
        }

        public override bool OnNext()
        {
            ApplyConfiguration();

            return base.OnNext();
        }

        public override bool OnPrevious()
        {
            // Saving here as well as in OnNext keeps the edits when the user steps back.
            ApplyConfiguration();

            return base.OnPrevious();
        }

        private void LoadConfiguration()
        {
            this.configurator.Load(this.clientProxy.ProviderConfiguration);
            this.notificationControl.Configuration = new NCRMMailConfiguration(this.configurator.Configuration.mailCfg);
        }

        private void ApplyConfiguration()
        {
            this.configurator.Configuration.mailCfg = this.notificationControl.Configuration.ToMailConfig();
            // The result goes back through the proxy, so the next page's OnEnter reads it.
            this.clientProxy.ProviderConfiguration = this.configurator.Save();
        }
    }
}
