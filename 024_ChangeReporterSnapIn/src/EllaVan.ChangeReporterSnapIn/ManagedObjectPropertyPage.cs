/*
 * Provides an MMC property page for choosing the account a managed object uses: either the
 * schedule's default account or a user name and password typed on the page. The user control loads
 * its fields from the managed object while a changing flag is set, and after that it marks the
 * page dirty on each edit. On Apply or OK, the page works out the effective credentials, checks
 * them, writes the entered values to the managed object, pushes the object's current account to
 * every installed provider reference, and saves the configuration. If the user confirms an account
 * warning, the values are applied without checking again.
 */
using System;
using System.Linq;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Drawing.Drawing2D;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ProviderInteropController;
using System.Net.NetworkInformation;
using EllaVan.SnapInLib;
using EllaVan.ChangeReporterSnapIn.Common;
using EllaVan.ChangeReporterSnapIn.Nodes;

namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// A property page for the account settings of a managed object.
    /// </summary>
    public class ManagedObjectPropertyPage : PropertyPage
    {
        // Define class variables
        private NodeManagedObject nodeManagedObject;
        private ManagedObjectPropertyPageUserControl userControl;
        private EllaVan.ChangeReporterConfigurator.ManagedObject managedObject;

        /// <summary>
        /// Property Constructor
        /// </summary>
        /// <param name="nodeManagedObject"></param>
        /// <param name="managedObject"></param>
        public ManagedObjectPropertyPage(NodeManagedObject nodeManagedObject, EllaVan.ChangeReporterConfigurator.ManagedObject managedObject)
        {
            this.nodeManagedObject = nodeManagedObject;
            this.managedObject = managedObject;
            this.Title = "Account settings";
            // The control gets a reference to this page so its event handlers can set Dirty.
            // Assigning it to Control makes it the page's visible content.
            this.userControl = new ManagedObjectPropertyPageUserControl(this, managedObject);
            this.Control = this.userControl;
        }

        #region Properties

        /// <summary>
        /// returns user name entered on the page.
        /// </summary>
        public string UserName
        {
            get { return this.userControl.UserName; }
        }

        /// <summary>
        /// returns password entered on the page.
        /// </summary>
        public string UserPassword
        {
            get { return this.userControl.Password; }
        }

        /// <summary>
        /// determine if the default account is selected on the page.
        /// </summary>
        public bool UseDefaultAccount
        {
            get { return this.userControl.UseDefaultAccount; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Builds the effective credentials first, so choosing the default account checks the
        /// schedule's account rather than the empty text boxes. The &amp;&amp; short-circuits:
        /// ApplyParameters runs only when IsWrongParameters returns false. Exceptions are not
        /// caught here and reach OnApply.
        /// </summary>
        private bool ValidateParameters()
        {
            AccountCredentials credentials = new AccountCredentials();
            credentials.Initialize(UserName, UserPassword, UseDefaultAccount, this.managedObject.Configuration.Settings.ScheduleSettings);
            string accountName = credentials.GetAccountName();
            string password = credentials.GetPassword();
            return !AccountUtils.IsWrongParameters(accountName, password, Control) && ApplyParameters();
        }

        /// <summary>
        /// Applies the property page's changes.
        /// </summary>
        /// <returns>
        /// true if the changes are successfully applied; otherwise, false.
        /// </returns>
        protected override bool OnApply()
        {
            // An untouched page has nothing to write, so it reports success without checking or
            // saving.
            if (!Dirty)
            {
                return true;
            }

            try
            {
                return ValidateParameters();
            }
            catch (FormatException ex)
            {
                // Only the account name is written to the trace, not the password. This dialog is
                // shown with MessageBox.Show directly, not through the parent sheet.
                Trace.TraceError("Wrong account format: account={0}.", UserName);
                MessageBox.Show(ex.Message, UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (AccountWarningsException ex)
            {
                // If the user accepts the warnings, the values are applied without running
                // IsWrongParameters again. If the user declines, the result is false.
                if(AccountWarningsHandlerHelper.WarningBox(ex,Control))
                {
                    return ApplyParameters();
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The error is traced and shown through the sheet. This handler has no return of
                // its own, so control reaches the final return true.
                Trace.TraceError("Error appling changes to managed object: error={0}; account={1}.", ex.ToString(), UserName);
                string message = String.Format("Failed to apply changes to domain property page: {0}.", ex.Message);
                ShowMessageBox(message, UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return true;
        }

        /// <summary>
        /// Routes the dialog through ParentSheet.ShowDialog so MMC shows it for the property sheet.
        /// The caller gets back the button the user pressed.
        /// </summary>
        private DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            MessageBoxParameters mbParams = new MessageBoxParameters();
            mbParams.Text = text;
            mbParams.Caption = caption;
            mbParams.Buttons = buttons;
            mbParams.Icon = icon;
            return this.ParentSheet.ShowDialog(mbParams);
        }
               

        /// <summary>
        /// OK Button pressed.
        /// </summary>
        /// <returns></returns>
        protected override bool OnOK()
        {
            // OK behaves exactly like Apply, including the early true when nothing changed, and
            // passes on the same result.
            return OnApply();
        }       

        /// <summary>
        /// The entered values are stored even when the default account is chosen. The provider
        /// calls then use the managed object's CurrentAccountName and CurrentAccountPassword, not
        /// these fields directly.
        /// </summary>
        private bool ApplyParameters()
        {
            this.managedObject.UseDefaultAccount = this.UseDefaultAccount;
            this.managedObject.AccountName = this.UserName;
            this.managedObject.AccountPassword = this.UserPassword;
            // Make dirty so the configuration file saves
            Dirty = true;
            // The first failing provider ends the loop with false. Providers handled before it
            // keep their new account, and the configuration is not saved.
            foreach (ProviderReference pr in managedObject.ProviderReferences)
            {
                try
                {
                    // Providers that ProviderChecker reports as not installed are skipped without
                    // any message.
                    if (ProviderChecker.IsInstalled(pr))
                    {
                        // Passes the provider's interfaces and priority together with the account,
                        // then calls Update on the reference.
                        ProviderInteropController.ProviderInteropController.SetAccount(managedObject.CurrentAccountName, managedObject.CurrentAccountPassword, pr.ProviderInterfaces, pr, pr.ProviderPriority);
                        pr.Update();
                    }
                }
                catch (COMException ex)
                {
                    MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, Control);
                    return false;
                }
                catch (UnauthorizedAccessException ex)
                {
                    MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, Control);
                    return false;
                }
                catch (Exception ex)
                {
                    // Unlike COM and access errors, other exceptions are only traced. The user
                    // sees no message, but apply still fails.
                    Trace.TraceError("Common exception: error=" + ex.ToString());
                    return false;
                }
            }
            //Save Configuration
            SaveConfiguration();
            return true;
        }

        private void SaveConfiguration()
        {
            this.managedObject.Configuration.Configurator.Save();
        }

        #endregion // Methods

        /// <summary>
        /// Account name and password that are actually used for the managed object.
        /// </summary>
        private sealed class AccountCredentials
        {
            /// <summary>
            /// Hold the account name and password actually in effect. They are set only through
            /// Initialize and read through the getters.
            /// </summary>
            private string accountName;
            private string password;

            public void Initialize(string userName, string userPassword, bool useDefaultAccount, ScheduleSettings scheduleSettings)
            {
                // With useDefaultAccount true, the name comes from ScheduleSettings.AccountName
                // and the password from decoding ScheduleSettings.AccountPassword. With false, the
                // entered name and password are used unchanged. Either way, the values from the
                // other source are ignored.
                SetAccountName(useDefaultAccount ? scheduleSettings.AccountName : userName);
                SetPassword(useDefaultAccount ? DecodePassword(scheduleSettings.AccountPassword) : userPassword);
            }

            private static string DecodePassword(string encodedPassword)
            {
                // The schedule settings keep their password encoded, so it is decoded here before
                // it is checked.
                return ScheduleSaver.DecodePassword(encodedPassword);
            }

            public string GetAccountName()
            {
                return this.accountName;
            }

            private void SetAccountName(string value)
            {
                accountName = value;
            }

            public string GetPassword()
            {
                return this.password;
            }

            private void SetPassword(string value)
            {
                password = value;
            }
        }
    }

    /// <summary>
    /// ManagedObject Property Page  User Control
    /// </summary>
    public class ManagedObjectPropertyPageUserControl : UserControl
    {
        // Define class variables
        #region ControlDeclerations
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox ObjectName;
        private System.Windows.Forms.Label ObjectNameLabel;
        private System.Windows.Forms.RadioButton UseDefaultAccountRadio;
        private System.Windows.Forms.RadioButton UseAnotherAccountRadio;
        private System.Windows.Forms.Label EnterNtAccountRadio;
        private System.Windows.Forms.TextBox UserPassword;
        private System.Windows.Forms.TextBox UserNameBox;
        private System.Windows.Forms.Label UserNameLabel;
        private System.Windows.Forms.Label EnterNetworkAccountLabel;
        private System.Windows.Forms.Label EnterPasswordLabel;
        #endregion
        /// <summary>
        /// Back-reference used only to set the page's Dirty flag from the event handlers.
        /// </summary>
        ManagedObjectPropertyPage propertyPage;
        EllaVan.ChangeReporterConfigurator.ManagedObject managedObject;
        /// <summary>
        /// While true, text and radio changes made in code do not count as user edits, so loading
        /// the fields leaves the page clean.
        /// </summary>
        bool changing = false;

        /// <summary>
        /// The User Control is where all the visable controls are defined
        /// </summary>
        /// <param name="propertyPage"></param>
        /// <param name="managedObject"></param>
        public ManagedObjectPropertyPageUserControl(ManagedObjectPropertyPage propertyPage, EllaVan.ChangeReporterConfigurator.ManagedObject managedObject)
        {
            // Controls must exist before FillFields writes to them.
            InitializeComponent();
            this.propertyPage = propertyPage;
            this.managedObject = managedObject;
            FillFields();
        }

        /// <summary>
        /// Clean-up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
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
        /// The visual hookup required for designer support.
        /// Constructs GUI, initializes labels and radio buttons 
        /// </summary>
        private void InitializeComponent()
        {
            this.ObjectName = new System.Windows.Forms.TextBox();
            this.ObjectNameLabel = new System.Windows.Forms.Label();
            this.UseDefaultAccountRadio = new System.Windows.Forms.RadioButton();
            this.UseAnotherAccountRadio = new System.Windows.Forms.RadioButton();
            this.EnterNtAccountRadio = new System.Windows.Forms.Label();
            this.UserPassword = new System.Windows.Forms.TextBox();
            this.UserNameBox = new System.Windows.Forms.TextBox();
            this.UserNameLabel = new System.Windows.Forms.Label();
            this.EnterNetworkAccountLabel = new System.Windows.Forms.Label();
            this.EnterPasswordLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ObjectName
            // 
            this.ObjectName.Location = new System.Drawing.Point(115, 12);
            this.ObjectName.Name = "ObjectName";
            this.ObjectName.ReadOnly = true;
            this.ObjectName.Size = new System.Drawing.Size(229, 20);
            this.ObjectName.TabIndex = 0;
            // 
            // ObjectNameLabel
            // 
            this.ObjectNameLabel.AutoSize = true;
            this.ObjectNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ObjectNameLabel.Location = new System.Drawing.Point(15, 14);
            this.ObjectNameLabel.Name = "ObjectNameLabel";
            this.ObjectNameLabel.Size = new System.Drawing.Size(42, 15);
            this.ObjectNameLabel.TabIndex = 1;
            this.ObjectNameLabel.Text = "Object";
            // 
            // UseDefaultAccountRadio
            // 
            this.UseDefaultAccountRadio.AutoSize = true;
            this.UseDefaultAccountRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.UseDefaultAccountRadio.Location = new System.Drawing.Point(19, 74);
            this.UseDefaultAccountRadio.Name = "UseDefaultAccountRadio";
            this.UseDefaultAccountRadio.Size = new System.Drawing.Size(79, 19);
            this.UseDefaultAccountRadio.TabIndex = 2;
            this.UseDefaultAccountRadio.TabStop = true;
            this.UseDefaultAccountRadio.Text = "Use {0} account";
            this.UseDefaultAccountRadio.UseVisualStyleBackColor = true;
            this.UseDefaultAccountRadio.CheckedChanged += new System.EventHandler(this.UseADefaultAccountRadio_CheckedChanged);
            // 
            // UseAnotherAccountRadio
            // 
            this.UseAnotherAccountRadio.AutoSize = true;
            this.UseAnotherAccountRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.UseAnotherAccountRadio.Location = new System.Drawing.Point(19, 99);
            this.UseAnotherAccountRadio.Name = "UseAnotherAccountRadio";
            this.UseAnotherAccountRadio.Size = new System.Drawing.Size(67, 19);
            this.UseAnotherAccountRadio.TabIndex = 3;
            this.UseAnotherAccountRadio.TabStop = true;
            this.UseAnotherAccountRadio.Text = "Use the";
            this.UseAnotherAccountRadio.UseVisualStyleBackColor = true;
            this.UseAnotherAccountRadio.CheckedChanged += new System.EventHandler(this.UseADefaultAccountRadio_CheckedChanged);
            // 
            // EnterNtAccountRadio
            // 
            this.EnterNtAccountRadio.AutoSize = true;
            this.EnterNtAccountRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.EnterNtAccountRadio.Location = new System.Drawing.Point(16, 52);
            this.EnterNtAccountRadio.Name = "EnterNtAccountRadio";
            this.EnterNtAccountRadio.Size = new System.Drawing.Size(144, 15);
            this.EnterNtAccountRadio.TabIndex = 4;
            this.EnterNtAccountRadio.Text = "Enter a network account:";
            // 
            // UserPassword
            // 
            this.UserPassword.Location = new System.Drawing.Point(115, 150);
            this.UserPassword.Name = "UserPassword";
            this.UserPassword.Size = new System.Drawing.Size(229, 20);
            this.UserPassword.TabIndex = 5;
            this.UserPassword.UseSystemPasswordChar = true;
            this.UserPassword.TextChanged += new System.EventHandler(this.NotificationFieldsChanged);
            // 
            // UserNameBox
            // 
            this.UserNameBox.Location = new System.Drawing.Point(115, 124);
            this.UserNameBox.Name = "UserName";
            this.UserNameBox.Size = new System.Drawing.Size(229, 20);
            this.UserNameBox.TabIndex = 4;
            this.UserNameBox.TextChanged += new System.EventHandler(this.NotificationFieldsChanged);
            // 
            // UserNameLabel
            // 
            this.UserNameLabel.AutoSize = true;
            this.UserNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.UserNameLabel.Location = new System.Drawing.Point(35, 126);
            this.UserNameLabel.Name = "UserNameLabel";
            this.UserNameLabel.Size = new System.Drawing.Size(66, 15);
            this.UserNameLabel.TabIndex = 8;
            this.UserNameLabel.Text = "User name:";
            // 
            // EnterNetworkAccountLabel
            // 
            this.EnterNetworkAccountLabel.AutoSize = true;
            this.EnterNetworkAccountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.EnterNetworkAccountLabel.Location = new System.Drawing.Point(35, 152);
            this.EnterNetworkAccountLabel.Name = "EnterNetworkAccountLabel";
            this.EnterNetworkAccountLabel.Size = new System.Drawing.Size(60, 15);
            this.EnterNetworkAccountLabel.TabIndex = 9;
            this.EnterNetworkAccountLabel.Text = "Password:";
            // 
            // EnterPasswordLabel
            // 
            this.EnterPasswordLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.EnterPasswordLabel.Location = new System.Drawing.Point(115, 58);
            this.EnterPasswordLabel.Name = "EnterPasswordLabel";
            this.EnterPasswordLabel.Size = new System.Drawing.Size(229, 2);
            this.EnterPasswordLabel.TabIndex = 140;
            this.EnterPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ManagedObjectPropertyPageUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.EnterNetworkAccountLabel);
            this.Controls.Add(this.UserNameLabel);
            this.Controls.Add(this.UserNameBox);
            this.Controls.Add(this.UserPassword);
            this.Controls.Add(this.EnterNtAccountRadio);
            this.Controls.Add(this.UseAnotherAccountRadio);
            this.Controls.Add(this.UseDefaultAccountRadio);
            this.Controls.Add(this.ObjectNameLabel);
            this.Controls.Add(this.ObjectName);
            this.Controls.Add(this.EnterPasswordLabel);
            this.Name = "ManagedObjectPropertyPageUserControl";
            this.Size = new System.Drawing.Size(350, 198);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Initiallizes GUI with information passed in on constructor.
        /// </summary>
        private void FillFields()
        {
           
            // Raise the flag before any assignment below fires TextChanged or CheckedChanged.
            changing = true;
            ObjectName.Text = managedObject.DisplayName; // Fill Object Name Text Box
            //update default account name           
            string currentAccountName =string.IsNullOrEmpty(Configuration.Settings.ScheduleSettings.AccountName)?SnapinConstants.DefaultAccountName:Configuration.Settings.ScheduleSettings.AccountName;
            // Replaces the SnapinConstants.DefaultNameDesriptor placeholder in the radio text with
            // the schedule account name. If that name is null or empty,
            // SnapinConstants.DefaultAccountName is used instead. Because the replacement works on
            // the current text, later calls find no placeholder to replace.
            UseDefaultAccountRadio.Text = UseDefaultAccountRadio.Text.Replace(SnapinConstants.DefaultNameDesriptor, currentAccountName); 

            // Each Checked assignment can fire the shared CheckedChanged handler. That handler
            // also sets the text boxes' Enabled state, but the flag stops it from marking the page
            // dirty.
            UseDefaultAccountRadio.Checked = managedObject.UseDefaultAccount; // Set Radio buttons
            UseAnotherAccountRadio.Checked = !managedObject.UseDefaultAccount;
            UserPassword.Enabled = !managedObject.UseDefaultAccount; // Set Account Info
            UserNameBox.Enabled = !managedObject.UseDefaultAccount;
            // With the default account in use, both boxes start empty. UserName and Password then
            // return empty strings unless the user types into them.
            UserNameBox.Text = UseAnotherAccountRadio.Checked ? managedObject.AccountName : string.Empty;
            UserPassword.Text = managedObject.UseDefaultAccount ? string.Empty : managedObject.AccountPassword;
            // From here on, every edit marks the page dirty.
            changing = false;
        }

        #region Properties
        /// <summary>
        /// Retrieves the managed object associated with this control.
        /// </summary>
        public EllaVan.ChangeReporterConfigurator.ManagedObject ManagedObject
        {
            get { return this.managedObject; }
        }

        /// <summary>
        /// Tell the property page we are dirty
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationFieldsChanged(object sender, EventArgs e)
        {
            // Shared TextChanged handler for the name and password boxes. Only edits made outside
            // FillFields reach Dirty.
            if (!Changing)
            {
                propertyPage.Dirty = true;
            }
        }

        /// <summary>
        /// determine if radio button UseDefaultAccount was checked.
        /// </summary>
        public bool UseDefaultAccount
        {
            get
            {
                return UseDefaultAccountRadio.Checked;
            }
        }
        /// <summary>
        /// returns user name attribute from text box.
        /// </summary>
        public string UserName
        {
            get
            {
                return UserNameBox.Text;
            }
        }
        /// <summary>
        /// returns password attribute from text box.
        /// </summary>
        public string Password
        {
            get { return UserPassword.Text; }
        }

        /// <summary>
        /// get instance of ChangeReporterConfiguration from managedObject
        /// </summary>
        private ChangeReporterConfiguration Configuration
        {
            get { return managedObject.Configuration; }
        }
        /// <summary>
        /// tells that the fields are being filled, so changes are not user edits.
        /// </summary>
        private bool Changing
        {
            get { return changing; }
        }

        #endregion

        /// <summary>
        /// Both radio buttons share this handler, so switching between them fires it twice: once
        /// for the button being unchecked and once for the button being checked.
        /// </summary>
        private void UseADefaultAccountRadio_CheckedChanged(object sender, System.EventArgs e)
        {
            
            if (!Changing)
            {
                propertyPage.Dirty = true;
            }
            // The name and password boxes are editable only while the other-account radio is
            // checked. Otherwise both are disabled.
            if (UseAnotherAccountRadio.Checked){
                UserNameBox.Enabled = UseAnotherAccountRadio.Checked;
                UserPassword.Enabled = UseAnotherAccountRadio.Checked;
            }
            else
            {
                UserNameBox.Enabled = false;
                UserPassword.Enabled = false;
            }
        }
    }
}
