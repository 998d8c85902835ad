/*
 * Edits which users are monitored and whether a privacy message is shown at login.
 * SetupInitialValues fills the controls, the three properties read them back after ShowDialog
 * returns, and Form_FormClosing keeps an OK close from completing while the settings are
 * inconsistent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EllaVan.UAVRProvider.Forms.Controls;
using Configuration;

namespace EllaVan.UAVRProvider.Forms
{
    public class MonitoredUsersForm : Form
    {

        public MonitoredUsersForm()
        {
            InitializeComponent();
        }

        public void SetupInitialValues(ServerConfiguration configuration)
        {
            selectObjectControl1.FilterConfiguration = configuration.userCfg;
            chbxEnableShowMessageOnLogin.Checked = configuration.sessionCfg.privacyMessageEnabled;

            // Enabled is set here as well because setting the checkbox to its current value raises
            // no CheckedChanged.
            textBoxPrivacyMessage.Enabled = configuration.sessionCfg.privacyMessageEnabled;
            textBoxPrivacyMessage.Text = configuration.sessionCfg.privacyMessage;
        }

        public string PrivacyMessage
        {
            get
            {
                return textBoxPrivacyMessage.Text;
            }
        }

        public bool PrivacyMessageEnabled
        {
            get
            {
                return chbxEnableShowMessageOnLogin.Checked;
            }
        }

        public UserFilterConfiguration UserFilterConfiguration
        {
            get
            {
                return selectObjectControl1.FilterConfiguration;
            }
        }

        private void ChbxEnableShowMessageOnLogin_CheckedChanged(object sender, EventArgs e)
        {
            textBoxPrivacyMessage.Enabled = chbxEnableShowMessageOnLogin.Checked;
        }

        /// <summary>
        /// Criteria for the user/group selection. Ensures spesific selection in case
        /// "Selected users and/or groups" option checked.
        /// </summary>
        private bool IncorrectUserGroupSelection(UserFilterConfiguration filterConfiguration)
        {
            // True when a filter is switched on with no SIDs; for example useIncludeFilter true
            // with an empty includeSids gives true, which keeps the dialog open.
            return (filterConfiguration.useIncludeFilter && filterConfiguration.includeSids.Count == 0) ||
                   (filterConfiguration.useExcludeFilter && filterConfiguration.excludeSids.Count == 0);
        }

        private bool IncorrectPrivacyMessageConfiguration()
        {
            // Only null or empty text counts, so a message made of spaces passes.
            return chbxEnableShowMessageOnLogin.Checked && String.IsNullOrEmpty(textBoxPrivacyMessage.Text);
        }

        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel and the close box skip every check, so inconsistent settings can still be
            // discarded.
            if (DialogResult != DialogResult.OK)
            {
                return;
            }

            if (IncorrectUserGroupSelection(selectObjectControl1.FilterConfiguration))
            {
                MessageBox.Show(LocalizedStrings.LocalizedString32(), LocalizedStrings.LocalizedString12());
                // Cancelling the close keeps the dialog open and ShowDialog does not return, so
                // the caller never gets OK with an empty selection. The user check runs first, so
                // at most one message appears per attempt.
                e.Cancel = true;
                return;
            }

            if (IncorrectPrivacyMessageConfiguration())
            {
                MessageBox.Show(LocalizedStrings.LocalizedString14(), LocalizedStrings.LocalizedString12());
                e.Cancel = true;
            }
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
        private IContainer components;
        private UserFilterControl selectObjectControl1;
        private CheckBox chbxEnableShowMessageOnLogin;
        private TextBox textBoxPrivacyMessage;
        private Button btnCancel;
        private Button btnOK;
        private Label label1;
        
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MonitoredUsersForm));
            chbxEnableShowMessageOnLogin = new CheckBox();
            textBoxPrivacyMessage = new TextBox();
            btnCancel = new Button();
            btnOK = new Button();
            label1 = new Label();
            selectObjectControl1 = new UserFilterControl();
            SuspendLayout();
            // 
            // chbxEnableShowMessageOnLogin
            // 
            resources.ApplyResources(chbxEnableShowMessageOnLogin, "chbxEnableShowMessageOnLogin");
            chbxEnableShowMessageOnLogin.Name = "chbxEnableShowMessageOnLogin";
            chbxEnableShowMessageOnLogin.UseVisualStyleBackColor = true;
            chbxEnableShowMessageOnLogin.CheckedChanged += ChbxEnableShowMessageOnLogin_CheckedChanged;
            // 
            // textBoxPrivacyMessage
            // 
            textBoxPrivacyMessage.AcceptsReturn = true;
            resources.ApplyResources(textBoxPrivacyMessage, "textBoxPrivacyMessage");
            textBoxPrivacyMessage.Name = "textBoxPrivacyMessage";
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.CausesValidation = false;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Name = "btnOK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.BorderStyle = BorderStyle.Fixed3D;
            label1.CausesValidation = false;
            label1.Name = "label1";
            // 
            // selectObjectControl1
            // 
            resources.ApplyResources(selectObjectControl1, "selectObjectControl1");
            selectObjectControl1.FilterConfiguration = ((UserFilterConfiguration)(resources.GetObject("selectObjectControl1.FilterConfiguration")));
            selectObjectControl1.Name = "selectObjectControl1";
            // 
            // MonitoredUsersForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(label1);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(textBoxPrivacyMessage);
            Controls.Add(chbxEnableShowMessageOnLogin);
            Controls.Add(selectObjectControl1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MonitoredUsersForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            FormClosing += Form_FormClosing;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        
    }
}
