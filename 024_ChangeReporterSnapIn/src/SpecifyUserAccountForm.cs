/*
 * Modal dialog that asks for a user name, a password and a confirmation, and passes them to an
 * IAccountInformationSaver. Clicking OK runs three checks in order: the trimmed passwords must
 * match, the account is verified only if the constructor asked for that, and then the saver must
 * report success. Only when all three pass is DialogResult set to OK, which closes the form.
 * Otherwise it stays open after showing an error. Cancel and Esc close it through the designer's
 * DialogResult.Cancel button.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using EllaVanLib.Controls;
using EllaVan.SnapInLib;
using EllaVan.ChangeReporterSnapIn.Common;

namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// Represents form for specifing user account.
    /// </summary>
    public partial class SpecifyUserAccountForm : Form
    {
        /// <summary>
        /// Receives the final user name and password; its Save result decides whether the dialog
        /// closes.
        /// </summary>
        private IAccountInformationSaver accountInformationSaver;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.PictureBox pictureBoxIcon;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelSeparator;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxConfirmPassword;
        private System.Windows.Forms.Label labelConfirmPassword;
        private System.Windows.Forms.LinkLabel linkLabel;
        /// <summary>
        /// Fixed at construction; when false, OK skips the account check and goes straight from the
        /// password comparison to the save.
        /// </summary>
        private bool verifyUserAccount;
		
        private bool _chPar = true;
    	/// <summary>
    	/// Initializes a new instance of the <see cref="SpecifyUserAccountForm"/> class.
    	/// Only an instance of <see cref="SnapIn"/> snapin can create this form.
    	/// </summary>
    	/// <param name="AccountInformationSaver">Saves account info.</param>
    	/// <param name="verifyUserAccount">Verify user account.</param>
    	public SpecifyUserAccountForm(IAccountInformationSaver AccountInformationSaver, bool verifyUserAccount)
        {
            this.InitializeComponent();           
            this.accountInformationSaver = AccountInformationSaver;
            this.textBoxPassword.Focus();

            this.SetVerifyUserAccount(verifyUserAccount);               
        }

        /// <summary>
    	/// Gets or sets the user name to specify.
    	/// </summary>
    	/// <value>The name of the user.</value>
    	public string UserName
        {
            get {
              return this.textBoxUserName.Text;  
            }
            set {
                this.textBoxUserName.Text = value;
            }
        }
        /// <summary>
        /// Gets or sets the password to specify.
        /// </summary>
        /// <value>The user password.</value>
        public string UserPassword
        {
            get {
                return this.textBoxPassword.Text;                
            }
            set {
                // Both boxes are filled so that a preset password passes the confirmation check
                // without retyping.
                this.textBoxPassword.Text = value; 
                textBoxConfirmPassword.Text = value;
            }
        }
        /// <summary>
    	/// Sets the red formatted text.
    	/// </summary>
    	/// <value>The red text.</value>
    	public string RedText 
        { 
            set 
            {
                this.linkLabel.Text = value;
                // LinkArea(0, 0) leaves no part of the replacement text clickable, unlike the
                // designer text, where a section is marked as a link.
                this.linkLabel.LinkArea = new LinkArea(0,0);
            } 
        }
        /// <summary>
    	/// Gets a value indicating whether to verify user account.
    	/// </summary>
    	/// <value>
    	/// 	<c>true</c> if it is necessary to verify user account; 
    	/// otherwise, <c>false</c>.
    	/// </value>
    	private bool VerifyUserAccount
        {
            get {
                return this.verifyUserAccount;
            }
        }
        /// <summary>
    	/// Sets whether to verify user account.
    	/// </summary>
    	/// <param name="val">
    	/// if set to <c>true</c> [val].
    	/// </param>
    	private void SetVerifyUserAccount(bool val)
        {
            this.verifyUserAccount = val;
        }
        private bool SaveAndVerifyAccount()
        {
            return this.accountInformationSaver.Save(this.UserName, this.UserPassword);
        }

        void OnOkButton(object sender, EventArgs e)
        {
           
            // WaitCursor is disposed when the block ends, including the early returns, so the
            // cursor is restored before any error leaves the form open.
            using (new WaitCursor())
            {
                if (!this.IsAccountPasswordsEqual())
                {
                    return;
                }
                if (!this.VerifyUserAccountMethod())
                {
                    return;
                }
                if (!this.SaveAndVerifyAccount())
                {
                    return;
                }
            }
            // Reached only when all three checks pass; setting DialogResult on a modal form closes
            // it.
            DialogResult = DialogResult.OK;
        }

    	private bool VerifyUserAccountMethod()
        {
            bool retVal = true;
            // Verification is skipped entirely when the flag is false, and that counts as success.
            if (!this.VerifyUserAccount)
            {
                return true;
            }
            try
            {
        		// The outcome depends on which exception is thrown, if any; a normal return leaves
        		// retVal true.
        		AccountUtils.IsWrongParameters(this.UserName, this.UserPassword, this);
                
            }
            catch (FormatException ex)
            {
                Trace.TraceError("Specified username or password has incorrect length. Specify a username length of not more than 255 characters and a password length of not more than 40 characters.", this.UserName);
                MessageBox.Show(ex.Message, UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (AccountWarningsException ex)
            {
                // Accepting the warning box leaves retVal true, so the account passes with
                // warnings; declining it keeps the dialog open.
                if (!AccountWarningsHandlerHelper.WarningBox(ex, this))
                {
                    return false;
                };
            }
            catch (Exception ex)
            {
                // Any other exception rejects the account; the trace gets the full exception and
                // user name, and the user gets only its message.
                retVal = false;
                string message = String.Format("{0} Account name: {1}", ex.ToString(), this.UserName);                
                Trace.TraceError("Account verification failure: {0}", message);

                string msg = string.Format(Localization.AccessToProviderAccountIsDeniedException_Text, ex.Message);
                MessageBox.Show(msg, UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retVal;   
        }

    	private bool IsAccountPasswordsEqual()
    	{
    		// Both values are trimmed before comparing, so "secret" and "secret " count as equal.
    		string orgPassword = this.UserPassword.Trim();
    		string confPassword = this.textBoxConfirmPassword.Text.Trim();
    		if (orgPassword != confPassword)
    		{
    			System.Windows.Forms.MessageBox.Show(SecondaryResources.GetSecondaryText026(),UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Error );
    			
    			return false;
    		}
    		return true;
    	}

        /// <summary>
        /// Exposes the _chPar flag, which starts as true.
        /// </summary>
        public bool CheckParams
        {
            get
            { return this._chPar; }
            set {
                this._chPar = value;
            }
        }

        private void LinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
              // Any failure to start the process is caught and ignored, so a click never raises an
              // error to the user.
              Process.Start("http://www.product.example/active_directory_change_reporter_v_announcement.html");
            }
            catch (Exception){ }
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
        /// AcceptButton and CancelButton map Enter to OnOkButton and Esc to Cancel, and both
        /// password boxes mask their input with the system password character.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecifyUserAccountForm));
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelSeparator = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxConfirmPassword = new System.Windows.Forms.TextBox();
            this.labelConfirmPassword = new System.Windows.Forms.Label();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.labelTitle.Location = new System.Drawing.Point(49, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(327, 32);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Specify the user account";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(12, 75);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(370, 20);
            this.textBoxUserName.TabIndex = 2;
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.labelUserName.Location = new System.Drawing.Point(9, 59);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(66, 15);
            this.labelUserName.TabIndex = 1;
            this.labelUserName.Text = "User name:";
            // 
            // labelSeparator
            // 
            this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator.Location = new System.Drawing.Point(10, 266);
            this.labelSeparator.MinimumSize = new System.Drawing.Size(0, 2);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(370, 2);
            this.labelSeparator.TabIndex = 7;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(307, 278);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(226, 278);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 8;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.OnOkButton);
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.Image = SecondaryResources.GetSecondaryImage039();
            this.pictureBoxIcon.Location = new System.Drawing.Point(11, 12);
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxIcon.TabIndex = 14;
            this.pictureBoxIcon.TabStop = false;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(12, 121);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(370, 20);
            this.textBoxPassword.TabIndex = 4;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.labelPassword.Location = new System.Drawing.Point(7, 105);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(60, 15);
            this.labelPassword.TabIndex = 3;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxConfirmPassword
            // 
            this.textBoxConfirmPassword.Location = new System.Drawing.Point(12, 164);
            this.textBoxConfirmPassword.Name = "textBoxConfirmPassword";
            this.textBoxConfirmPassword.Size = new System.Drawing.Size(371, 20);
            this.textBoxConfirmPassword.TabIndex = 6;
            this.textBoxConfirmPassword.UseSystemPasswordChar = true;
            // 
            // labelConfirmPassword
            // 
            this.labelConfirmPassword.AutoSize = true;
            this.labelConfirmPassword.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.labelConfirmPassword.Location = new System.Drawing.Point(9, 148);
            this.labelConfirmPassword.Name = "labelConfirmPassword";
            this.labelConfirmPassword.Size = new System.Drawing.Size(107, 15);
            this.labelConfirmPassword.TabIndex = 5;
            this.labelConfirmPassword.Text = "Confirm password:";
            // 
            // linkLabel
            // 
            this.linkLabel.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.linkLabel.LinkArea = new System.Windows.Forms.LinkArea(110, 46);
            this.linkLabel.Location = new System.Drawing.Point(8, 193);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(374, 57);
            this.linkLabel.TabIndex = 16;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "The specified account is used to collect data and to generate reports. It must have sufficient rights on the audited objects. Click here to learn more about it.";
            this.linkLabel.UseCompatibleTextRendering = true;
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelLinkClicked);
            // 
            // SpecifyUserAccountForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(394, 309);
            this.Controls.Add(this.linkLabel);
            this.Controls.Add(this.textBoxConfirmPassword);
            this.Controls.Add(this.labelConfirmPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelSeparator);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.pictureBoxIcon);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.labelUserName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpecifyUserAccountForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Specify User Account";
            this.Load += new System.EventHandler(this.SpecifyUserAccountForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    } //end class.
    
} //end namespace.
