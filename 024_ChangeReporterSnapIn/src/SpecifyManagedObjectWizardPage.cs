/*
 * Collects the managed object name and the account for it on one wizard page, and writes both into
 * the WizardSharedData shared with the other pages. OnActivated fills in defaults each time the
 * page is shown, and the text box's TextChanged handler keeps the Next button enabled only while
 * the name has non-whitespace text. OnNext runs three steps in order: validate the trimmed name
 * against the managed object type's GUID, store the name in shared data, then verify the chosen
 * account and store it. The page stays open whenever validation or account verification fails.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using EllaVanLib.WizardFramework;
using EllaVan;
using EllaVanLib;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.SnapInLib;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.Common;

namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// Represents wizard page in which you can define managed object 
    /// name and credentials.
    /// </summary>
    public class SpecifyManagedObjectWizardPage : WizardPage
    {
        private ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator;
        private WizardSharedData wizardSharedData;
        private sessioninterfaces.SpecifyCredentialsWizardUserControl specifyCredentialsWizardUserControl;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureManagedObject;
        private System.Windows.Forms.TextBox textManagedObject;
        private System.Windows.Forms.Label labelManagedObject;
        
        /// <summary>
        /// Initializes new instance of <see cref="SpecifyManagedObjectWizardPage"/> class.
        /// </summary>
        /// <param name="wizard">The wizard for which this <see cref="SpecifyManagedObjectWizardPage"/></param>
        /// <param name="changeReporterConfigurator">Used for managed object name validation.</param>
        /// <param name="wizardSharedData">Data shared between wizard pages.</param>
        public SpecifyManagedObjectWizardPage(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator, WizardSharedData wizardSharedData):base(wizard)
        {
            this.changeReporterConfigurator = changeReporterConfigurator;
            this.wizardSharedData = wizardSharedData;
            InitializeComponent();
            // Created after InitializeComponent and placed at Top 70, below the designer's label
            // and text box, which end at y 45.
            specifyCredentialsWizardUserControl = new sessioninterfaces.SpecifyCredentialsWizardUserControl();
            specifyCredentialsWizardUserControl.Left = 0;
            specifyCredentialsWizardUserControl.Top = 70;
            this.Controls.Add(specifyCredentialsWizardUserControl);            
            // Next starts disabled; OnActivated and textManagedObject_TextChanged turn it back on
            // once the name has text.
            Wizard.EnableButton(NavButtonType.Next, false);            
        }
        /// <summary>
        /// Called when this page is displayed.
        /// </summary>
        public override void OnActivated()
        {
            try
            {
                //if mo name is empty disable next button.
                Wizard.EnableButton(NavButtonType.Next, !IsManagedObjectNameEmpty());
                DisplayManagedObjectIcon();

                // GetManagedObjectType throws ArgumentException when there are no provider
                // references; the catch below shows it, and the default-name block is then
                // skipped.
                this.InitControlsText();
                this.textManagedObject.Focus();

                // A schedule account name saved in the configuration takes priority over the
                // credentials control's own DefaultUserName.
                string userName = this.changeReporterConfigurator.Configuration.Settings.ScheduleSettings.AccountName;
                string defaultUserName = String.Empty;
                if (String.IsNullOrEmpty(userName))
                {
                    defaultUserName = this.specifyCredentialsWizardUserControl.DefaultUserName;
                }
                else
                {
                	defaultUserName = userName;
                }

                this.specifyCredentialsWizardUserControl.DefaultAccountName = defaultUserName;                   
                
                //when called second time. By design, user input should be left alone.
                string managedObjectName = GetManagedObjectType();
                // Defaults are written only into an empty box, so text typed on an earlier visit
                // survives going back and forth between pages.
                if (String.IsNullOrEmpty(this.textManagedObject.Text))
                {
                    string mo_name = String.Empty;
                    // The type name is compared by exact, case-sensitive string; any other type
                    // gets the generic prompt text.
                    if (managedObjectName == "ActiveDirectory")
                    {
                        //default MO name for Active Directory provider is current domain name
                        TaskInfo ti = new TaskInfo();
                        mo_name = ti.def_DC_name;
                    }
                    else if (managedObjectName == "Windows file system")
                    {
                    	mo_name = "https://203.0.113.10/api";
                    }
                    else if (managedObjectName == "SharePoint Foundation")
                    {
                    	mo_name = "http://";
                    }
                    else 
                    {
                        mo_name = "Enter custom name here";
                    }
                    // Assigning Text raises TextChanged, and every default here is non-empty, so
                    // this also re-enables Next.
                    this.textManagedObject.Text = mo_name;
                }
                
            }
            catch (Exception ex)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText025(), ex, this);
            }

        }

        /// <summary>
        /// Called before the user goes to the next page.
        /// </summary>
        /// <returns>False to stay on the current page.</returns>
        public override bool OnNext()
        {
            // Surrounding spaces are trimmed before validation; SaveManagedObjectSettings trims
            // the text again on its own.
            string managedObjectName = this.textManagedObject.Text.Trim();

            try
            {
                // Validate reports a bad name only by throwing; the exception's message is shown
                // and false keeps the wizard on this page.
                this.Validate(managedObjectName);
            }
            catch (System.Exception ex)
            {
                MessageDisplay.ShowErrorOnWindow(ex.Message, this);
                return false;
            }

            // The name is stored before the account is checked, so it stays in shared data even
            // when verification fails and the page stays open.
            this.SaveManagedObjectSettings();

            return this.SaveAccountSettings();
        }

        /// <summary>
        /// Returns false, leaving the stored account untouched, when verification fails; on success
        /// it writes the flag, name and password together.
        /// </summary>
        private bool SaveAccountSettings()
        {
           string defaultAccountName = this.wizardSharedData.ManagedObject.CurrentAccountName;
           string defaultAccountPassword = this.wizardSharedData.ManagedObject.CurrentAccountPassword;
           // With the default-account option set, the current account already held in shared data
           // is used and the control's user name and password are ignored.
           string accountName = this.specifyCredentialsWizardUserControl.UseDefaultAccount ? defaultAccountName : this.specifyCredentialsWizardUserControl.UserName;
           string accountPassword = this.specifyCredentialsWizardUserControl.UseDefaultAccount ? defaultAccountPassword : this.specifyCredentialsWizardUserControl.Password;

            if (!this.VerifyUserAccount(accountName, accountPassword))
            {
                return false;
            }
            this.wizardSharedData.ManagedObject.UseDefaultAccount = this.specifyCredentialsWizardUserControl.UseDefaultAccount;
            this.wizardSharedData.ManagedObject.AccountName = accountName;
            this.wizardSharedData.ManagedObject.AccountPassword = accountPassword;
            
            return true;
        }

        /// <summary>
        /// Returns true only when IsWrongParameters reports no problem, or when it throws
        /// AccountWarningsException and the user accepts the warning box.
        /// </summary>
        bool VerifyUserAccount(string accountName, String accountPassword)
        {            
            bool retVal = true;
            try
            {
                // The call's result sets retVal only when it returns normally; if it throws,
                // retVal keeps its initial true until a catch block decides.
                retVal = !AccountUtils.IsWrongParameters(accountName, accountPassword, this);
            }
            catch (FormatException ex)
            {
                Trace.TraceError("Specified username or password has incorrect length. Specify a username length of not more than 255 characters and a password length of not more than 40 characters.", accountName);
                MessageBox.Show(ex.Message, UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (AccountWarningsException ex)
            {
                // Declining the warning returns false; accepting it falls through with retVal
                // still true, so the account is accepted despite the warnings.
                if (!AccountWarningsHandlerHelper.WarningBox(ex,this ))
                {
                    return false;
                };
            }
            catch (Exception ex)
            {
                // Any other failure rejects the account; the full exception and account name go to
                // the trace, and only the message goes to the user.
                retVal = false;
                string message = String.Format("{0} Account name: {1}", ex.ToString(), accountName);
                
                Trace.TraceError("Account verification failure: {0}", message);
                string msg = string.Format(Localization.AccessToProviderAccountIsDeniedException_Text, ex.Message);
                MessageBox.Show(msg, UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retVal;
        }
        /// <summary>
        /// saves managed object settings in WizardSharedData.
        /// </summary>
        private void SaveManagedObjectSettings()
        {
            // The trimmed name is passed through ManagedObjectNameConvertor.InternalName before it
            // is stored.
            string managedObjectName = ManagedObjectNameConvertor.InternalName(this.textManagedObject.Text.Trim());
            wizardSharedData.ManagedObject.Name = managedObjectName;

            // Each provider reference gets the same converted name so that all of them agree with
            // ManagedObject.Name.
            wizardSharedData.ManagedObject.ProviderReferences.ForEach(
                delegate(ProviderReference prov)
                {
                    prov.ManagedObjectName = managedObjectName;
                }
                );
        }

        /// <summary>
        /// this method will initialize the controls on this page.
        /// </summary>
        private void InitControlsText()
        {
            base.Headline = String.Format(UiResources.GetText031(), this.GetManagedObjectType());

            // The type name is lowercased and then its first letter is raised; "ActiveDirectory"
            // becomes "Activedirectory" and "Windows file system" stays "Windows file system".
            this.labelManagedObject.Text = String.Format(UiResources.GetText029(), this.GetFriendlyManagedObjectType(this.GetManagedObjectType().ToLower()));

        }

        private string GetFriendlyManagedObjectType(string typeName)
        {
        	string retVal = typeName;
        	// Null, empty and one-character names come back unchanged, which also avoids calling
        	// Substring on them.
        	if (String.IsNullOrEmpty(retVal) || retVal.Length == 1)
        	{
        		return typeName;
        	}
        	return String.Concat(Char.ToUpper(typeName[0]), typeName.Substring(1));        	
        }
        private string GetManagedObjectType()
        {
            // A managed object without provider references is treated as invalid, and callers on
            // this page receive an ArgumentException.
            if (this.wizardSharedData.ManagedObject.ProviderReferences.Count == 0)
            {
                throw new System.ArgumentException();
            }
            return wizardSharedData.ManagedObject.TypeName;
        }


        /// <summary>
        /// Displays managed object icon
        /// </summary>
        private void DisplayManagedObjectIcon()
        {
            // Any icon set on the shared managed object is converted to a bitmap and stretched
            // into the 32×32 picture box.
            this.pictureManagedObject.Image = wizardSharedData.ManagedObject.ManagedObjectIcon.ToBitmap();
        }

        /// <summary>
        /// This method will check whether managed object is empty.
        /// </summary>
        /// <returns>False if managed object is not empty, true otherwise.</returns>
        private bool IsManagedObjectNameEmpty()
        {
            string managedObjectName = this.textManagedObject.Text;
            managedObjectName = managedObjectName.Trim();

            return (managedObjectName.Length == 0) ? true : false;
        }

        /// <summary>
        /// Handels text changed event for the text managed object
        /// TextBox control.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="e">Event parameters.</param>
        private void textManagedObject_TextChanged(object sender, EventArgs e)
        {
            //If MO name is empty disable the next button.
            Wizard.EnableButton(NavButtonType.Next, !this.IsManagedObjectNameEmpty());
        }
        /// <summary>
        /// Checks managed name by the specified managed object type.
        /// If name is incorrect an exception will be thrown.
        /// </summary>
        /// <param name="managedObjectName">The managed object name.</param>
        void Validate(string managedObjectName)
        {
            // Checking depends on the type GUID and the current configuration;
            // ManagedObjectNameChecker signals a bad name by throwing.
            Guid managedObjectTypeGuid = this.wizardSharedData.ManagedObject.ManagedObjectTypeGUID;
            ChangeReporterConfiguration configuration = this.changeReporterConfigurator.Configuration;

            ManagedObjectNameChecker.ValidateObjectName(managedObjectTypeGuid, managedObjectName, configuration);
            
        }
        #region Designer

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
        /// MaxLength 80 limits the name that can be typed, and the TextChanged wiring here is what
        /// keeps Next in step with the text.
        /// </summary>
        private void InitializeComponent()
        {
        	this.pictureManagedObject = new System.Windows.Forms.PictureBox();
        	this.textManagedObject = new System.Windows.Forms.TextBox();
        	this.labelManagedObject = new System.Windows.Forms.Label();
        	((System.ComponentModel.ISupportInitialize)(this.pictureManagedObject)).BeginInit();
        	this.SuspendLayout();
        	// 
        	// pictureManagedObject
        	// 
        	this.pictureManagedObject.Location = new System.Drawing.Point(3, 13);
        	this.pictureManagedObject.Name = "pictureManagedObject";
        	this.pictureManagedObject.Size = new System.Drawing.Size(32, 32);
        	this.pictureManagedObject.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        	this.pictureManagedObject.TabIndex = 9;
        	this.pictureManagedObject.TabStop = false;
        	// 
        	// textManagedObject
        	// 
        	this.textManagedObject.Location = new System.Drawing.Point(53, 25);
        	this.textManagedObject.MaxLength = 80;
        	this.textManagedObject.Name = "textManagedObject";
        	this.textManagedObject.Size = new System.Drawing.Size(446, 20);
        	this.textManagedObject.TabIndex = 0;
        	this.textManagedObject.TextChanged += new System.EventHandler(this.textManagedObject_TextChanged);
        	// 
        	// labelManagedObject
        	// 
        	this.labelManagedObject.AutoSize = true;
        	this.labelManagedObject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        	this.labelManagedObject.Location = new System.Drawing.Point(51, 9);
        	this.labelManagedObject.Name = "labelManagedObject";
        	this.labelManagedObject.Size = new System.Drawing.Size(201, 13);
        	this.labelManagedObject.TabIndex = 7;
        	this.labelManagedObject.Text = "Custom name for the server running PowerShell";
        	// 
        	// SpecifyManagedObjectWizardPage
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        	this.Controls.Add(this.pictureManagedObject);
        	this.Controls.Add(this.textManagedObject);
        	this.Controls.Add(this.labelManagedObject);
        	this.Name = "SpecifyManagedObjectWizardPage";
        	this.Size = new System.Drawing.Size(500, 362);
        	((System.ComponentModel.ISupportInitialize)(this.pictureManagedObject)).EndInit();
        	this.ResumeLayout(false);
        	this.PerformLayout();
        }

        #endregion               
    } //end class.
} //end namespace.
