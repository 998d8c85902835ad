/*
 * Provides a wizard page on which the user picks the account stored in the configurator's schedule
 * settings. The page shows only the account name, in a read-only box. The Account button opens
 * SpecifyUserAccountForm, pre-filled from the stored schedule settings, and a name confirmed there
 * is copied into the box. Each change to that box, and each activation of the page, recomputes
 * whether Next is enabled, so Next is enabled only while the name is non-blank. The page also
 * implements IAccountInformationSaver, and its Save method writes the account through
 * ScheduleSaver.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.WizardFramework;
using EllaVan.CommonHelper;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterConfigurator;
using System.Runtime.InteropServices;
using System.IO;

namespace EllaVan.ChangeReporterSnapIn
{
    public class ChooseCredentialsWizardPage : WizardPage, IAccountInformationSaver
    {
        /// <summary>
        /// Keeps the configurator, whose schedule settings pre-fill the account dialog and are
        /// written by Save, then builds the controls in code through Init.
        /// </summary>
        public ChooseCredentialsWizardPage(WizardSheet wizard,
                                           ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator,
                                           WizardSharedData wizardSharedData)
            : base(wizard)
        {
            m_Configurator = changeReporterConfigurator;
            m_wizardSharedData = wizardSharedData;
            base.Headline = UiResources.GetText035();
            Init();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls by hand. Layout is suspended, and the picture box is bracketed by
        /// BeginInit/EndInit, so all property settings apply as one batch before the final
        /// PerformLayout.
        /// </summary>
        private void Init() 
        {           
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChooseCredentialsWizardPage));
            this.m_pictureBoxSettingsInfo = new PictureBox();
            this.m_buttonChange = new Button();
            this.m_labelAccount = new Label();
            this.m_textBoxAccountName = new TextBox();
            this.m_labelNotice = new Label();
            ((ISupportInitialize)(this.m_pictureBoxSettingsInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // m_pictureBoxSettingsInfo
            // 
            this.m_pictureBoxSettingsInfo.Image = (Image)resources.GetObject("InformationImage.Image");
            this.m_pictureBoxSettingsInfo.Location = new Point(6, 0);
            this.m_pictureBoxSettingsInfo.Name = "m_pictureBoxSettingsInfo";
            this.m_pictureBoxSettingsInfo.Size = new System.Drawing.Size(32, 32);
            this.m_pictureBoxSettingsInfo.SizeMode = PictureBoxSizeMode.AutoSize;
            this.m_pictureBoxSettingsInfo.TabIndex = 153;
            this.m_pictureBoxSettingsInfo.TabStop = false;
            // The information icon is created hidden, and nothing in this class makes it visible.
            this.m_pictureBoxSettingsInfo.Visible = false;
            // 
            // m_buttonChange
            // 
            this.m_buttonChange.Location = new System.Drawing.Point(384, 6);
            this.m_buttonChange.Name = "m_buttonChange";
            this.m_buttonChange.Size = new System.Drawing.Size(116, 23);
            this.m_buttonChange.TabIndex = 3;
            this.m_buttonChange.Text = "A&ccount...";
            this.m_buttonChange.UseVisualStyleBackColor = true;
            this.m_buttonChange.Click += new EventHandler(m_buttonChange_Click);
            // 
            // m_labelAccount
            // 
            this.m_labelAccount.AutoSize = true;
            this.m_labelAccount.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.m_labelAccount.ForeColor = Color.Black;
            this.m_labelAccount.Location = new System.Drawing.Point(3, 10);
            this.m_labelAccount.Name = "m_labelAccount";
            this.m_labelAccount.Size = new System.Drawing.Size(71, 15);
            this.m_labelAccount.TabIndex = 1;
            this.m_labelAccount.Text = "Account Info:";
            this.m_labelAccount.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // m_textBoxAccountName
            // 
            this.m_textBoxAccountName.Location = new System.Drawing.Point(75, 8);
            this.m_textBoxAccountName.Name = "m_textBoxAccountName";
            // The box is read-only, so the name can only change through the Account dialog. That
            // leaves TextChanged as the one place that updates the Next button after an edit.
            this.m_textBoxAccountName.ReadOnly = true;
            this.m_textBoxAccountName.Size = new System.Drawing.Size(303, 20);
            this.m_textBoxAccountName.TabIndex = 2;
            this.m_textBoxAccountName.TextChanged += new EventHandler(m_textBoxAccountName_TextChanged);
            // 
            // m_labelNotice
            // 
            this.m_labelNotice.Font = new Font("Tahoma", 9F);
            this.m_labelNotice.Location = new System.Drawing.Point(3, 46);
            this.m_labelNotice.Name = "m_labelNotice";
            this.m_labelNotice.Size = new System.Drawing.Size(488, 50);
            this.m_labelNotice.TabIndex = 4;
            this.m_labelNotice.Text = "On this page you will need to specify account info that will be used by the schemaname to get the Active Directory changes. (Microsoft Exchange server address is NOT required if you are only monitoring AD changes.)\r\n\r\nIt is recommended to perform this setup using an account with administrative privileges in the monitored Active Directory domain.";
            // 
            // ChooseCredentialsWizardPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.m_labelNotice);
            this.Controls.Add(this.m_textBoxAccountName);
            this.Controls.Add(this.m_pictureBoxSettingsInfo);
            this.Controls.Add(this.m_buttonChange);
            this.Controls.Add(this.m_labelAccount);
            this.Name = "ChooseCredentialsWizardPage";
            this.Size = new Size(500, 362);
            ((ISupportInitialize)(this.m_pictureBoxSettingsInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #region Private Members

        private IContainer components;
        private PictureBox m_pictureBoxSettingsInfo;
        private Button m_buttonChange;
        private Label m_labelAccount;
        private TextBox m_textBoxAccountName;
        private Label m_labelNotice;
        private ChangeReporterConfigurator.ChangeReporterConfigurator m_Configurator;
        private WizardSharedData m_wizardSharedData;

        private ScheduleSettings _GetScheduleSettings()
        {
            return m_Configurator.Configuration.Settings.ScheduleSettings;
        }

        /// <summary>
        /// Writes the account into the schedule through ScheduleSaver and returns whether that
        /// worked. COM and access-denied failures are shown to the user against this page and yield
        /// false. Any other exception type passes to the caller.
        /// </summary>
        public bool Save(string strAccountName, string strAccountPassword)
        {
            bool retValue = false;

            try
            {
                ScheduleSaver.SaveSchedule(m_Configurator,
                                           strAccountName,
                                           strAccountPassword);
                retValue = true;
            }
            catch (COMException err)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), err, this);
            }
            catch (UnauthorizedAccessException err)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), err, this);
            }

            return retValue;
        }

        /// <summary>
        /// The stored password is run through ScheduleSaver.DecodePassword before it is placed in
        /// the account dialog.
        /// </summary>
        private string _DecodeAccountPassword(string strAccountPassword)
        {
            string sEllaVanExportPassword = strAccountPassword;
            return ScheduleSaver.DecodePassword(sEllaVanExportPassword);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Leaving the page is always allowed here; a blank account is kept out by disabling Next
        /// instead.
        /// </summary>
        public override bool OnNext()
        {
            return true;
        }

        public override void OnActivated()
        {
            // Re-checks the box each time the page is shown, so the Next state matches the current
            // name and not only the last edit.
            Wizard.EnableButton(NavButtonType.Next, !_TestEmptyAccountTextBox());
        }

        #endregion

        #region Events

        private void m_buttonChange_Click(object sender, EventArgs e)
        {
            // Passes this page to the dialog.
            SpecifyUserAccountForm userAccountForm = new SpecifyUserAccountForm(this, true);
            userAccountForm.UserName = _GetScheduleSettings().AccountName;
            userAccountForm.UserPassword = _DecodeAccountPassword(_GetScheduleSettings().AccountPassword);

            // With no stored account name, the dialog is seeded with TaskInfo's def_admin_DC value
            // instead of opening blank.
            if (string.IsNullOrEmpty(userAccountForm.UserName))
            {
                TaskInfo ti = new TaskInfo();
                userAccountForm.UserName = ti.def_admin_DC;
            }

            // Only an OK result updates the box; cancelling leaves the previous name and the Next
            // state untouched. Only the user name reaches the page, and the password stays with
            // the dialog.
            if (userAccountForm.ShowDialog(this) == DialogResult.OK)
                m_textBoxAccountName.Text = userAccountForm.UserName;
        }

        /// <summary>
        /// Whitespace counts as empty: a name of three spaces trims to length 0, so this returns
        /// true and Next is disabled.
        /// </summary>
        private bool _TestEmptyAccountTextBox()
        {
            string sAccountText = m_textBoxAccountName.Text;
            sAccountText = sAccountText.Trim();
            return sAccountText.Length == 0;
        }

        private void m_textBoxAccountName_TextChanged(object sender, EventArgs e)
        {
            // Enables Next exactly when the trimmed name is non-empty, then moves focus to that
            // button.
            Wizard.EnableButton(NavButtonType.Next, !_TestEmptyAccountTextBox());
            Wizard.FocusButton(NavButtonType.Next);
        }

        #endregion
    }
}
