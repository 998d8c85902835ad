/*
 * Sets how each provider of the wizard's managed object imports snapshot session data into a
 * database, using the choice on a single checkbox that starts checked. The constructor stores the
 * configurator and the shared wizard data, builds the controls, and then replaces the designer
 * text with localized strings. When the user presses Next, OnNext walks the managed object's
 * provider references and applies the checkbox state to each provider that exposes the session
 * importer interface.
 */
using System.IO;
using EllaVanLib.WizardFramework;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.WIZARD.MSTN_resources;
using System.Windows.Forms;
using EllaVanLib;

namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// Report options wizard page
    /// </summary>
    public class SnapshotReportingWizardPage : WizardPage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkboxImportSessionToDB;
        private System.Windows.Forms.Label lblInfo;
        private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator;
        private WizardSharedData wizardSharedData;
        #region ..:: Constructor() ::...

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotReportingWizardPage"/> class.
        /// </summary>
        /// <param name="wizard">The wizard.</param>
        /// <param name="changeReporterConfigurator">The observer options.</param>
        public SnapshotReportingWizardPage(WizardSheet wizard, EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator, WizardSharedData wizardSharedData)
            : base(wizard)
        {          
            this.changeReporterConfigurator = changeReporterConfigurator;
            this.wizardSharedData = wizardSharedData;
            // This call creates lblInfo, so it must run before the label text is assigned below.
            InitializeComponent();

            // Set the page header
            this.Headline = UiResources.GetText058();
            // This overrides the designer's default label text with the localized resource string.
            lblInfo.Text = UiResources.GetText151();
        }

        #endregion ..:: Constructor() ::...

        #region ..:: Dispose() ::...
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary> 
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // The components container is disposed only during an explicit Dispose, not during
            // finalization.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion ..:: Dispose() ::...

        #region ..:: Component Designer Code ::...

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkboxImportSessionToDB = new System.Windows.Forms.CheckBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkboxImportSessionToDB
            // 
            this.chkboxImportSessionToDB.AutoSize = true;
            this.chkboxImportSessionToDB.Checked = true;
            this.chkboxImportSessionToDB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkboxImportSessionToDB.Location = new System.Drawing.Point(24, 18);
            this.chkboxImportSessionToDB.Name = "chkboxImportSessionToDB";
            this.chkboxImportSessionToDB.Size = new System.Drawing.Size(147, 17);
            this.chkboxImportSessionToDB.TabIndex = 3;
            this.chkboxImportSessionToDB.Text = "Write snapshot to Database";
            this.chkboxImportSessionToDB.UseVisualStyleBackColor = true;
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(21, 54);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(454, 142);
            this.lblInfo.TabIndex = 2;
            this.lblInfo.Text = "EllaVan Auditor writes data collected by snapshots to the Compliance Reporting Da" +
    "tabase if this option is enabled. Please make sure that the User Account reports" +
    " can run under has enough privileges to write the data to this database (please" +
    " refer to the online help for further details).";
            // 
            // SnapshotReportingWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkboxImportSessionToDB);
            this.Controls.Add(this.lblInfo);
            this.Name = "SnapshotReportingWizardPage";
            this.Size = new System.Drawing.Size(500, 362);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion ..:: Component Designer Code ::...       

        #region ..:: OnNext() ::...
        public override bool OnNext()
        {
            // Providers that lack the importer interface are skipped and keep their current
            // settings.
            foreach (ProviderReference provRef in wizardSharedData.ManagedObject.ProviderReferences)
            {
                if (provRef.SupportsInterface<IChangeReporterSession2DBImporter>())
                {
                    // The one checkbox value drives both the import state and the incremental
                    // update flag, so unchecking it turns off both.
                    provRef.SupportedInterface<IChangeReporterSession2DBImporter>().SetSessionImportState(provRef, chkboxImportSessionToDB.Checked);
                    provRef.SupportedInterface<IChangeReporterSession2DBImporter>().SetSessionIncrementalUpdate(provRef, chkboxImportSessionToDB.Checked);
                    // On Windows, a product code "P" and an object name "Obj" give the registry
                    // subpath "P\Obj", so each provider and object pair has its own entry.
                    string sessionDirPath = Path.Combine(provRef.ProviderInterfaces.Provider.ProductCode, provRef.ManagedObjectName);
                    // A null result means no setting exists yet under this subpath, and only in
                    // that case is the day count set to 1. An existing value is left alone.
                    if (null == DB_Utils.GetRegistryDBSetting(MSTN_Definitions.Def.PER_PRODUCT_T_REG_KEYNAME, sessionDirPath, ""))
                    {
                        provRef.SupportedInterface<IChangeReporterSession2DBImporter>().SetSessionImportDaysState(provRef, 1);
                    }
                }
            }

            // Always returns true, so this page never blocks the move to the next wizard page.
            return true;
        }
        #endregion
    }
}
