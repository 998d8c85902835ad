/*
 * Wizard page that edits the user-filter section of the provider configuration. On every entry it
 * parses the proxy's ProviderConfiguration with its own UAVRConfigurator and hands userCfg to the
 * UserFilterControl. On Next it checks the filter, and if the filter is accepted it puts the
 * control's section back into the parsed configuration and stores the saved result on the proxy.
 * Going back writes nothing.
 */
using System;
using System.Windows.Forms;

using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib.WizardFramework;

namespace EllaVan.UAVRProvider.Forms.Wizard
{
    public class ProviderWizardPageUsers : WizardPage
    {
        private System.ComponentModel.IContainer components = null;
        private UAVRProvider.Forms.Controls.UserFilterControl UserFilter;
        /// <summary>
        /// Holds the configuration parsed on entry, so ApplyConfiguration replaces only userCfg and
        /// saves the other sections as they were loaded.
        /// </summary>
        private UAVRConfigurator configurator = new UAVRConfigurator();
        private IChangeReporterProviderClientProxy clientProxy;

        public ProviderWizardPageUsers(WizardSheet wizard, IChangeReporterProviderClientProxy clientProxy)
            : base(wizard)
        {
            this.clientProxy = clientProxy;

            this.Headline = global::LocalizedStrings.LocalizedString18();

            this.InitializeComponents();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProviderWizardPageUsers));
            this.UserFilter = new UAVRProvider.Forms.Controls.UserFilterControl();

            this.SuspendLayout();

			resources.ApplyResources(this.UserFilter, global::StringDecoder.DecodeString(-761831572));
			this.UserFilter.Name = global::StringDecoder.DecodeString(-761831572);
			
			resources.ApplyResources(this, global::StringDecoder.DecodeString(-761836677));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UserFilter);
            this.MinimumSize = new System.Drawing.Size(500, 347);
            this.Name = global::StringDecoder.DecodeString(-761831788);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reloading on each entry makes the page start from what the proxy currently holds,
        /// including changes made by other pages.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            this.LoadConfiguration();

            base.OnEnter(e);
        }

        public override bool OnNext()
        {
            // A true result means the filter is unusable: the message box is shown and returning
            // false keeps the wizard on this page without saving.
            if (this.ValidateSettings(this.UserFilter.FilterConfiguration))
            {
                MessageBox.Show(global::LocalizedStrings.LocalizedString32(), global::LocalizedStrings.LocalizedString12());
                return false;
            }

            this.ApplyConfiguration();

            return base.OnNext();
        }

        /// <summary>
        /// Returns true when a filter is switched on but has no SIDs, e.g. useIncludeFilter set
        /// with an empty includeSids; an enabled filter with at least one SID, or both filters off,
        /// gives false.
        /// </summary>
        private bool ValidateSettings(Configuration.UserFilterConfiguration config)
        {
            return (config.useIncludeFilter && config.includeSids.Count == 0)
                   || (config.useExcludeFilter && config.excludeSids.Count == 0);
        }

        /// <summary>
        /// Leaves without applying, so edits made on this page are lost; OnEnter reloads from the
        /// proxy the next time.
        /// </summary>
        public override bool OnPrevious()
        {
            return base.OnPrevious();
        }

        private void LoadConfiguration()
        {
            this.configurator.Load(this.clientProxy.ProviderConfiguration);
            this.UserFilter.FilterConfiguration = this.configurator.Configuration.userCfg;
        }

        private void ApplyConfiguration()
        {
            this.configurator.Configuration.userCfg = this.UserFilter.FilterConfiguration;
            this.clientProxy.ProviderConfiguration = this.configurator.Save();
        }
    }
}
