/*
 * Shows the SMTP settings of a report configuration in a management console form view and lets the
 * user edit them. The console calls Initialize with the view, which is cast to ReportConfigNode
 * and kept in a field. Every read and write of the settings then goes through the SMTPSettings
 * property, which asks that node for its current configuration. The edit button opens a dialog
 * filled with the stored values, and any empty server name, from address or zero port is replaced
 * with a TaskInfo default. If the user confirms, the values are written back, the configurator is
 * saved, an update is published, and the labels are reloaded.
 */
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;
using EllaVan.SnapInLib;

namespace EllaVan.ChangeReporterSnapIn
{
    public class SMTPSettingsUserControl : EllavanUserControl, IFormViewControl
    {

        /// <summary>
        /// This field is set in Initialize. Every SMTPSettings access dereferences it, so it must
        /// be assigned before any refresh or edit.
        /// </summary>
        private ReportConfigNode m_FormView;

        //==========================================================================
        // The initial state indicator
        //==========================================================================
        /// <summary>
        /// The initial state indicator
        /// </summary>
        InitialStateHolder isInitialState = new InitialStateHolder();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _editSMTPSettingsBtn;
        private System.Windows.Forms.Label lblSSLImplicitlyValue;
        private System.Windows.Forms.Label lblSSLImplicitly;
        private System.Windows.Forms.Label lblUseSSL;
        private System.Windows.Forms.Label lblUseSSLTitle;
        private System.Windows.Forms.Label lblSMTPAuth;
        private System.Windows.Forms.Label lblSMTPAuthTitle;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblUsernameValue;
        private System.Windows.Forms.Label lblFromAddress;
        private System.Windows.Forms.Label lblFromAddressTitle;
        private System.Windows.Forms.Label lblServerName;
        private System.Windows.Forms.Label lblServerNameTitle;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Label lblPortTitle;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Label lblSeparator;
        private System.Windows.Forms.PictureBox picIcon;

        //==========================================================================
        // SMTPSettingsUserControl()  Constructor
        //==========================================================================
        public SMTPSettingsUserControl() 
            : base() 
        { 
            InitializeComponent(); 
            Dock = DockStyle.Fill;
        }

        //==========================================================================
        // void IFormViewControl.Initialize  
        //==========================================================================
        void IFormViewControl.Initialize(FormView view)
        {
            // The view is handed to the base control as the sender for license link clicks.
            base.LicenseClickSender = view;

            // A direct cast is used, so a view of any other type throws InvalidCastException here.
            m_FormView = (ReportConfigNode)view;
            _RefreshGUIData();
        }


        //==========================================================================
        // void _RefreshGUIData()  Refreshes the GUI - from the provider settings
        //==========================================================================
        /// <summary>
        /// Load settings and initialize GUI
        /// </summary>
        private void _RefreshGUIData()
        {
            try
            {
                lblServerName.Text = SMTPSettings.ServerName;
                lblPort.Text = SMTPSettings.Port.ToString();
                lblFromAddress.Text = SMTPSettings.FromAddress;

                bool bSmtpAuth = SMTPSettings.UseSmtpAuthChecked;
                // Boolean settings appear as the DEF.YES or DEF.NO strings, not as check boxes.
                lblSMTPAuth.Text = bSmtpAuth ? DEF.YES : DEF.NO;
                // When SMTP authentication is off, the username labels are greyed out, but the
                // stored username is still shown at the end of this method.
                lblUsername.Enabled = bSmtpAuth;
                lblUsernameValue.Enabled = bSmtpAuth;

                bool bUseSSL = SMTPSettings.UseSSL;
                lblUseSSL.Text = bUseSSL ? DEF.YES : DEF.NO;
                // The implicit SSL labels are disabled when SSL is off, although their value is
                // still filled in on the next line.
                lblSSLImplicitly.Enabled = bUseSSL;
                lblSSLImplicitlyValue.Enabled = bUseSSL;
                lblSSLImplicitlyValue.Text = SMTPSettings.UseSSLImpliced ? DEF.YES : DEF.NO;
                
                lblUsernameValue.Text = SMTPSettings.UserName;
            
            }
            finally
            {
                // This runs even if a read above throws, so the initial state flag is cleared
                // after the first refresh attempt whatever its outcome.
                isInitialState.InitialState = false;
            }
        }

        //==========================================================================
        // SMTPSettings  The SMTP settings of the current configuration
        //==========================================================================
        private SMTPSettings SMTPSettings
        {
            // This getter is evaluated again on every access rather than cached, so each use
            // follows the node's current configuration.
            get { return m_FormView.GetConfiguration().Settings.SMTPSettings; }
        }

        //==========================================================================
        // void _editSMTPSettingsBtn_Click  Handles 'Edit SMTP Settings' button click
        //==========================================================================
        private void _editSMTPSettingsBtn_Click(object sender, EventArgs e)
        {
            ConfigureSMTPSettingsForm frm = new ConfigureSMTPSettingsForm();

            frm.ServerName = SMTPSettings.ServerName;
            frm.ServerPort = SMTPSettings.Port;
            frm.FromAddress = SMTPSettings.FromAddress;
            frm.IsSmtpAuth = SMTPSettings.UseSmtpAuthChecked;
            frm.UserName = SMTPSettings.UserName;
            frm.Password = SMTPSettings.FIPSUnencryptedUserPassword;
            frm.IsUseSSL = SMTPSettings.UseSSL;
            frm.IsUseSSLImpliced = SMTPSettings.UseSSLImpliced;

            // TaskInfo supplies the default values used below when a stored field is blank.
            TaskInfo task = new TaskInfo();

            //-------------------------------------------------------------------
            // Set default values if some params are empty
            //-------------------------------------------------------------------  
            if (string.IsNullOrEmpty(frm.ServerName)) 
            { 
                frm.ServerName = task.def_DC_name; 
            } 

            // A port of 0 counts as unset. For example, a stored port of 0 opens the dialog with
            // def_email_port instead.
            if (frm.ServerPort == 0) 
            { 
                frm.ServerPort = task.def_email_port; 
            }

            if (string.IsNullOrEmpty(frm.FromAddress))
            {
                frm.FromAddress = task.def_email_admin;
            }
                      
            // On Cancel nothing is written back, so defaults filled in above reach the stored
            // settings only if the user confirms.
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                _OnChangeSmtpSettings(frm);
            }
        }

        //==========================================================================
        // void _OnChangeSmtpSettings  Saves SMTP Settings changes
        //==========================================================================
        private void _OnChangeSmtpSettings(ConfigureSMTPSettingsForm frm)
        {
            // The wait cursor is restored when the using block disposes it, including when the
            // catch below handles an error.
            using (new EllaVanLib.Controls.WaitCursor())
            {
                try
                {
                    // All eight fields are copied before saving, so the save, the publish and the
                    // refresh all see the complete new set.
                    SMTPSettings.ServerName = frm.ServerName;
                    SMTPSettings.Port = frm.ServerPort;
                    SMTPSettings.FromAddress = frm.FromAddress;
                    SMTPSettings.UseSmtpAuthChecked = frm.IsSmtpAuth;
                    SMTPSettings.UserName = frm.UserName;
                    SMTPSettings.FIPSUnencryptedUserPassword = frm.Password;
                    SMTPSettings.UseSSL = frm.IsUseSSL;
                    SMTPSettings.UseSSLImpliced = frm.IsUseSSLImpliced;

                    // If the save throws, the publish and refresh steps are skipped and the labels
                    // keep the old values. The in-memory settings already hold the new ones.
                    _SaveSettingsToFile();
                    // Other listeners are notified through the configurator only after the save
                    // has succeeded.
                    UpdateCommonSettingsEventPublisher.UpdateSMTPSettings(m_FormView.GetConfiguration().Configurator);
                    _RefreshGUIData();
                }
                catch (Exception ex)
                {
                    // Any failure in the save sequence is reported in a message on this control
                    // instead of being thrown to the console.
                    MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, this);
                }
            }
        }

        //==========================================================================
        // void _SaveSettingsToFile  Saves settings to local file
        //==========================================================================
        private void _SaveSettingsToFile()
        { 
            //---------------------------------------------------------------------- 
            // Save settings to file 
            //----------------------------------------------------------------------
            m_FormView.GetConfiguration().Configurator.Save();
        }


        private void OnLicInfoLLClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Asks the node to switch the console selection to the licensing node.
            m_FormView.SendNotification(ActionType.SelectNode, SelectNodeAction.snLicensing);
        }
        
        /// <summary>
        /// Called when [load event].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void onLoadEvent(object sender, System.EventArgs e)
        {
            // Reloading on Load makes the labels match the configuration each time the control is
            // loaded, and this relies on Initialize having already set m_FormView.
            _RefreshGUIData();
        }

        //==========================================================================
        // void Dispose  Clean up any resources being used
        //==========================================================================
        protected override void Dispose(bool disposing)
        {
            // Managed child components are released only when disposing is true. The base class
            // then finishes cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //==========================================================================
        // void InitializeComponent  Designer layout
        //==========================================================================
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SMTPSettingsUserControl));
            this._editSMTPSettingsBtn = new System.Windows.Forms.Button();
            this.lblSSLImplicitlyValue = new System.Windows.Forms.Label();
            this.lblSSLImplicitly = new System.Windows.Forms.Label();
            this.lblUseSSL = new System.Windows.Forms.Label();
            this.lblUseSSLTitle = new System.Windows.Forms.Label();
            this.lblSMTPAuth = new System.Windows.Forms.Label();
            this.lblSMTPAuthTitle = new System.Windows.Forms.Label();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblUsernameValue = new System.Windows.Forms.Label();
            this.lblFromAddress = new System.Windows.Forms.Label();
            this.lblFromAddressTitle = new System.Windows.Forms.Label();
            this.lblServerName = new System.Windows.Forms.Label();
            this.lblServerNameTitle = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblPortTitle = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblSeparator = new System.Windows.Forms.Label();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.AutoScroll = true;
            this.panel.Controls.Add(this.lblHeader);
            this.panel.Controls.Add(this.lblSeparator);
            this.panel.Controls.Add(this.picIcon);
            this.panel.Controls.Add(this.lblSSLImplicitlyValue);
            this.panel.Controls.Add(this._editSMTPSettingsBtn);
            this.panel.Controls.Add(this.lblSSLImplicitly);
            this.panel.Controls.Add(this.lblDescription);
            this.panel.Controls.Add(this.lblUseSSL);
            this.panel.Controls.Add(this.lblServerNameTitle);
            this.panel.Controls.Add(this.lblUseSSLTitle);
            this.panel.Controls.Add(this.lblPortTitle);
            this.panel.Controls.Add(this.lblSMTPAuth);
            this.panel.Controls.Add(this.lblPort);
            this.panel.Controls.Add(this.lblSMTPAuthTitle);
            this.panel.Controls.Add(this.lblServerName);
            this.panel.Controls.Add(this.lblUsername);
            this.panel.Controls.Add(this.lblFromAddressTitle);
            this.panel.Controls.Add(this.lblUsernameValue);
            this.panel.Controls.Add(this.lblFromAddress);
            this.panel.Size = new System.Drawing.Size(836, 583);
            this.panel.Controls.SetChildIndex(this.lblFromAddress, 0);
            this.panel.Controls.SetChildIndex(this.lblUsernameValue, 0);
            this.panel.Controls.SetChildIndex(this.lblFromAddressTitle, 0);
            this.panel.Controls.SetChildIndex(this.lblUsername, 0);
            this.panel.Controls.SetChildIndex(this.lblServerName, 0);
            this.panel.Controls.SetChildIndex(this.lblSMTPAuthTitle, 0);
            this.panel.Controls.SetChildIndex(this.lblPort, 0);
            this.panel.Controls.SetChildIndex(this.lblSMTPAuth, 0);
            this.panel.Controls.SetChildIndex(this.lblPortTitle, 0);
            this.panel.Controls.SetChildIndex(this.lblUseSSLTitle, 0);
            this.panel.Controls.SetChildIndex(this.lblServerNameTitle, 0);
            this.panel.Controls.SetChildIndex(this.lblUseSSL, 0);
            this.panel.Controls.SetChildIndex(this.lblDescription, 0);
            this.panel.Controls.SetChildIndex(this.lblSSLImplicitly, 0);
            this.panel.Controls.SetChildIndex(this._editSMTPSettingsBtn, 0);
            this.panel.Controls.SetChildIndex(this.lblSSLImplicitlyValue, 0);
            this.panel.Controls.SetChildIndex(this.EllavanEMC, 0);
            this.panel.Controls.SetChildIndex(this.license, 0);
            this.panel.Controls.SetChildIndex(this.picIcon, 0);
            this.panel.Controls.SetChildIndex(this.lblSeparator, 0);
            this.panel.Controls.SetChildIndex(this.lblHeader, 0);
            // 
            // _editSMTPSettingsBtn
            // 
            this._editSMTPSettingsBtn.Location = new System.Drawing.Point(77, 322);
            this._editSMTPSettingsBtn.Name = ResourceStrings.LookupString(2076747202);
            this._editSMTPSettingsBtn.Size = new System.Drawing.Size(75, 23);
            this._editSMTPSettingsBtn.TabIndex = 3;
            this._editSMTPSettingsBtn.Text = ResourceStrings.LookupString(2076747216);
            this._editSMTPSettingsBtn.UseVisualStyleBackColor = true;
            this._editSMTPSettingsBtn.Click += new System.EventHandler(this._editSMTPSettingsBtn_Click);
            // 
            // lblSSLImplicitlyValue
            // 
            this.lblSSLImplicitlyValue.AutoSize = true;
            this.lblSSLImplicitlyValue.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblSSLImplicitlyValue.Location = new System.Drawing.Point(325, 285);
            this.lblSSLImplicitlyValue.Name = ResourceStrings.LookupString(2076747247);
            this.lblSSLImplicitlyValue.Size = new System.Drawing.Size(31, 15);
            this.lblSSLImplicitlyValue.TabIndex = 19;
            this.lblSSLImplicitlyValue.Text = ResourceStrings.LookupString(2076747136);
            // 
            // lblSSLImplicitly
            // 
            this.lblSSLImplicitly.AutoSize = true;
            this.lblSSLImplicitly.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblSSLImplicitly.Location = new System.Drawing.Point(101, 285);
            this.lblSSLImplicitly.Name = ResourceStrings.LookupString(2076747156);
            this.lblSSLImplicitly.Size = new System.Drawing.Size(168, 15);
            this.lblSSLImplicitly.TabIndex = 18;
            this.lblSSLImplicitly.Text = ResourceStrings.LookupString(2076747163);
            // 
            // lblUseSSL
            // 
            this.lblUseSSL.AutoSize = true;
            this.lblUseSSL.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblUseSSL.Location = new System.Drawing.Point(325, 260);
            this.lblUseSSL.Name = ResourceStrings.LookupString(2076747335);
            this.lblUseSSL.Size = new System.Drawing.Size(31, 15);
            this.lblUseSSL.TabIndex = 17;
            this.lblUseSSL.Text = ResourceStrings.LookupString(2076747136);
            // 
            // lblUseSSLTitle
            // 
            this.lblUseSSLTitle.AutoSize = true;
            this.lblUseSSLTitle.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblUseSSLTitle.Location = new System.Drawing.Point(77, 260);
            this.lblUseSSLTitle.Name = ResourceStrings.LookupString(2076745925);
            this.lblUseSSLTitle.Size = new System.Drawing.Size(91, 15);
            this.lblUseSSLTitle.TabIndex = 16;
            this.lblUseSSLTitle.Text = ResourceStrings.LookupString(2076747344);
            // 
            // lblSMTPAuth
            // 
            this.lblSMTPAuth.AutoSize = true;
            this.lblSMTPAuth.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblSMTPAuth.Location = new System.Drawing.Point(325, 210);
            this.lblSMTPAuth.Name = ResourceStrings.LookupString(2076747374);
            this.lblSMTPAuth.Size = new System.Drawing.Size(28, 15);
            this.lblSMTPAuth.TabIndex = 13;
            this.lblSMTPAuth.Text = ResourceStrings.LookupString(2076747278);
            // 
            // lblSMTPAuthTitle
            // 
            this.lblSMTPAuthTitle.AutoSize = true;
            this.lblSMTPAuthTitle.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblSMTPAuthTitle.ForeColor = System.Drawing.Color.Black;
            this.lblSMTPAuthTitle.Location = new System.Drawing.Point(77, 210);
            this.lblSMTPAuthTitle.Name = ResourceStrings.LookupString(2076747280);
            this.lblSMTPAuthTitle.Size = new System.Drawing.Size(123, 15);
            this.lblSMTPAuthTitle.TabIndex = 12;
            this.lblSMTPAuthTitle.Text = ResourceStrings.LookupString(2076747303);
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblUsername.ForeColor = System.Drawing.Color.Black;
            this.lblUsername.Location = new System.Drawing.Point(101, 235);
            this.lblUsername.Name = ResourceStrings.LookupString(2076747320);
            this.lblUsername.Size = new System.Drawing.Size(66, 15);
            this.lblUsername.TabIndex = 14;
            this.lblUsername.Text = ResourceStrings.LookupString(2076747471);
            // 
            // lblUsernameValue
            // 
            this.lblUsernameValue.AutoSize = true;
            this.lblUsernameValue.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblUsernameValue.Location = new System.Drawing.Point(325, 235);
            this.lblUsernameValue.Name = ResourceStrings.LookupString(2076747486);
            this.lblUsernameValue.Size = new System.Drawing.Size(35, 15);
            this.lblUsernameValue.TabIndex = 15;
            this.lblUsernameValue.Text = ResourceStrings.LookupString(2076747498);
            // 
            // lblFromAddress
            // 
            this.lblFromAddress.AutoSize = true;
            this.lblFromAddress.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblFromAddress.Location = new System.Drawing.Point(325, 185);
            this.lblFromAddress.Name = ResourceStrings.LookupString(2076747519);
            this.lblFromAddress.Size = new System.Drawing.Size(172, 15);
            this.lblFromAddress.TabIndex = 9;
            this.lblFromAddress.Text = ResourceStrings.LookupString(2076747412);
            // 
            // lblFromAddressTitle
            // 
            this.lblFromAddressTitle.AutoSize = true;
            this.lblFromAddressTitle.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblFromAddressTitle.ForeColor = System.Drawing.Color.Black;
            this.lblFromAddressTitle.Location = new System.Drawing.Point(77, 185);
            this.lblFromAddressTitle.Name = ResourceStrings.LookupString(2076745946);
            this.lblFromAddressTitle.Size = new System.Drawing.Size(89, 15);
            this.lblFromAddressTitle.TabIndex = 8;
            this.lblFromAddressTitle.Text = ResourceStrings.LookupString(2076747441);
            // 
            // lblServerName
            // 
            this.lblServerName.AutoSize = true;
            this.lblServerName.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblServerName.Location = new System.Drawing.Point(325, 135);
            this.lblServerName.Name = ResourceStrings.LookupString(2076747599);
            this.lblServerName.Size = new System.Drawing.Size(38, 15);
            this.lblServerName.TabIndex = 5;
            this.lblServerName.Text = ResourceStrings.LookupString(2076747621);
            // 
            // lblServerNameTitle
            // 
            this.lblServerNameTitle.AutoSize = true;
            this.lblServerNameTitle.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblServerNameTitle.ForeColor = System.Drawing.Color.Black;
            this.lblServerNameTitle.Location = new System.Drawing.Point(77, 135);
            this.lblServerNameTitle.Name = ResourceStrings.LookupString(2076747625);
            this.lblServerNameTitle.Size = new System.Drawing.Size(108, 15);
            this.lblServerNameTitle.TabIndex = 4;
            this.lblServerNameTitle.Text = ResourceStrings.LookupString(2076747644);
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblPort.Location = new System.Drawing.Point(325, 160);
            this.lblPort.Name = ResourceStrings.LookupString(2076747540);
            this.lblPort.Size = new System.Drawing.Size(19, 15);
            this.lblPort.TabIndex = 7;
            this.lblPort.Text = ResourceStrings.LookupString(2076747554);
            // 
            // lblPortTitle
            // 
            this.lblPortTitle.AutoSize = true;
            this.lblPortTitle.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblPortTitle.ForeColor = System.Drawing.Color.Black;
            this.lblPortTitle.Location = new System.Drawing.Point(77, 160);
            this.lblPortTitle.Name = ResourceStrings.LookupString(2076747573);
            this.lblPortTitle.Size = new System.Drawing.Size(77, 15);
            this.lblPortTitle.TabIndex = 6;
            this.lblPortTitle.Text = ResourceStrings.LookupString(2076747579);
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblDescription.ForeColor = System.Drawing.Color.Black;
            this.lblDescription.Location = new System.Drawing.Point(77, 95);
            this.lblDescription.Name = ResourceStrings.LookupString(2076747732);
            this.lblDescription.Size = new System.Drawing.Size(165, 15);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = ResourceStrings.LookupString(2076747739);
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblHeader.Location = new System.Drawing.Point(77, 65);
            this.lblHeader.Name = ResourceStrings.LookupString(2076747651);
            this.lblHeader.Size = new System.Drawing.Size(140, 21);
            this.lblHeader.TabIndex = 122;
            this.lblHeader.Text = ResourceStrings.LookupString(2076747665);
            // 
            // lblSeparator
            // 
            this.lblSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSeparator.Location = new System.Drawing.Point(165, 76);
            this.lblSeparator.Name = ResourceStrings.LookupString(2076747691);
            this.lblSeparator.Size = new System.Drawing.Size(653, 2);
            this.lblSeparator.TabIndex = 123;
            this.lblSeparator.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picIcon
            // 
            this.picIcon.Image = ((System.Drawing.Image)(resources.GetObject(ResourceStrings.LookupString(2076747705))));
            this.picIcon.Location = new System.Drawing.Point(23, 63);
            this.picIcon.Name = ResourceStrings.LookupString(2076747857);
            this.picIcon.Size = new System.Drawing.Size(48, 48);
            this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picIcon.TabIndex = 124;
            this.picIcon.TabStop = false;
            // 
            // SMTPSettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Name = ResourceStrings.LookupString(2076747875);
            this.ShowLicense = true;
            this.Size = new System.Drawing.Size(836, 583);
            this.Load += new System.EventHandler(this.onLoadEvent);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
