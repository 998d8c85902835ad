/*
 * Hosts the three-page wizard that creates, edits or copies a syslog platform; all pages share one
 * WizardSharedData object and one Options object. A negative platformId means a new platform;
 * isEditable false means copy mode. The constructor seeds the shared data before the pages are
 * built, because the page constructors read it. After the wizard runs, Platform returns the
 * result.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SyslogLib;
using SyslogLib.Rules;

using EllaVanLib.WizardFramework;

using CRPlatform = sessioninterfaces.ComputerCollectionTypes.Platform;

namespace EllaVan.ChangeReporterSnapIn {
	public class NewPlatformWizard : EllaVanLib.WizardFramework.WizardSheet 
	{
		#region constructor

		private System.ComponentModel.IContainer components;
        private Options options;

		private SyslogLib.WizardSharedData sharedData = new SyslogLib.WizardSharedData();
        private bool isEditable = true;

        /// <summary>
        /// platformId and availablePlatforms go into the shared data first. The first page reads
        /// both in its constructor, and its ID checks depend on them.
        /// </summary>
        public NewPlatformWizard(Options options, int platformId, List<CRPlatform> availablePlatforms, bool isEditable)
        {
            this.options = options;
            this.isEditable = isEditable;
            sharedData.PlatformId = platformId;
            sharedData.AvailablePlatforms = availablePlatforms;
            // An existing platform's WriteUnknownMessages setting is carried over, so the rule
            // pages start with the stored value.
            if (options.Rules.ContainsKey(platformId))
            {
                sharedData.WriteUnknownMessages = options.Rules[platformId].WriteUnknownMessages;
            }
			// New and copied platforms get one fixed title. An edited platform's title includes
			// its stored name, looked up in options.Platforms by ID.
			if (platformId < 0 || !isEditable)
				Title = StringResolver.Lookup(-1384265207);
			else
                Title = StringResolver.Lookup(-1384264721) + options.Platforms[sharedData.PlatformId].Name + StringResolver.Lookup(-1384264750);
			InitializeComponent();
			InitializePages();
		}

        #endregion

        protected override void Dispose(bool disposing){
			if( disposing && components != null){
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.AutoScaleMode = AutoScaleMode.Font;
			this.Text = StringResolver.Lookup(-1384265199);
		}

		private void InitializePages()
		{
			// Pages are added in wizard order: platform details, rule selection, then the summary
			// that saves on Finish.
			AddPage(new CreateNewPlatformWizardPage(this, options, sharedData, isEditable));
			AddPage(new ChooseRulesWizardPage(this, options, sharedData));
			AddPage(new FinishNewPlatformWizardPage(this, options, sharedData, isEditable));
		}
		#endregion

        #region Data

        public CRPlatform Platform
        {
            // Builds a new platform object from the name, ID and description that the first page
            // stored in sharedData.Platform during OnNext, with both flag arguments set to true.
            get { return new CRPlatform(sharedData.Platform.Name, sharedData.Platform.ID, true, true, sharedData.Platform.Description); }
        }
        #endregion
	}
}
