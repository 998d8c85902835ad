/*
 * Dialog that builds an SMS-gateway mail address from a phone number and a carrier chosen from
 * PhoneProviders.Providers, which the caller reads through MailAddress after an OK result.
 * Validation runs when the form closes with OK, so an invalid entry keeps the dialog open. Verify
 * sends a test message through the SMTP settings passed to the constructor.
 */
namespace EllaVan.ChangeReporterRealTime.Forms
{
    using System.Windows.Forms;
    using System.Collections.Generic;
    using EllaVanLib;
    using EllaVan.ChangeReporterConfigurator;
    using sessioninterfaces;

    public partial class SMSGateEditor : Form
    {
        /// <summary>
        /// Addresses already configured; only the values are compared when checking for duplicates.
        /// </summary>
        private Dictionary<string, string> existingAdresses;
        private SMTPSettings smtpSetting;

        public SMSGateEditor( Dictionary<string, string> existingAdresses, SMTPSettings smtpSettings )
        {
            this.InitializeComponent();

            this.smtpSetting = smtpSettings;
            this.existingAdresses = existingAdresses;
            foreach ( string key in PhoneProviders.Providers.Keys )
            {
                this.cbProviders.Items.Add( key );                
            }
            // Selects the first provider, so the provider list must have at least one entry.
            this.cbProviders.Text = this.cbProviders.Items[0].ToString();
            this.LocalizeForm();
        }
        
        private void LocalizeForm()
        {
            this.Text = Resources2.GetText48();
            this.lPhoneNumber.Text = Resources2.GetText35();
            this.lProvider.Text = Resources2.GetText07();
            this.bOK.Text = Resources2.GetText34();
            this.bCancel.Text = Resources2.GetText06();            
        }       

        public string MailAddress
        {
            get
            {
                string number = this.OnlyDigits( this.phoneTextBox.Text );

                // Keeps only the digits of the typed number and appends the selected provider's
                // domain, so "(555) 123-4567" gives "5551234567@" followed by that domain. The
                // lookup throws if the combo text is not a provider key, and the DropDownList
                // style limits the text to listed keys.
                return string.Format( "{0}@{1}", number, PhoneProviders.Providers[this.cbProviders.Text] );
            }
        }

        #region Private Methods

        private string OnlyDigits( string phone )
        {
            List<char> resList = new List<char>( phone.Length );

            foreach ( char cur in phone )
            {
                // char.IsDigit accepts any Unicode decimal digit, not only 0-9.
                if ( char.IsDigit( cur ) )
                    resList.Add( cur );
            }

            return new string( resList.ToArray() );
        }

        private bool InputIsValid( out string message )
        {
            message  = string.Empty;
            // A number with no digits at all is rejected before the duplicate check, which would
            // otherwise compare an address with an empty part before the @.
            if (string.IsNullOrEmpty(this.OnlyDigits(this.phoneTextBox.Text)))
            {
                message = Resources2.GetText17();
                return false;
            }
            if ( this.existingAdresses.ContainsValue( this.MailAddress ) )
            {
                message = string.Format( Resources2.GetText56(), Resources2.GetText49() );
                return false;
            }
            return true;
        }

        #endregion

        #region EventHandlers

        void SMSGateEditor_FormClosing( object sender, FormClosingEventArgs e )
        {         
            string message;
            // Only a close with OK is checked, and setting Cancel keeps the dialog open so the
            // entry can be corrected, while Cancel or the close box close it without checks.
            if ( this.DialogResult == DialogResult.OK &&
                    !this.InputIsValid( out message ) )
            {
                MessageBox.Show( message, ResourcesEx.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand );
                e.Cancel = true;
            }
        }

        private void BOK_Click( object sender, System.EventArgs e )
        {            
            this.phoneTextBox.SaveChanges();
        }

        private void BVerify_Click( object sender, System.EventArgs e )
        {
            // This test uses the trimmed raw text, not the digit-only form that InputIsValid
            // checks.
            if ( !string.IsNullOrEmpty( this.phoneTextBox.Text.Trim() ) )
            {                
                // With SMTP authentication on, the user name, unencrypted password and SSL flag
                // are passed as well; otherwise only the server, port and sender are.
                if ( this.smtpSetting.UseSmtpAuthChecked )
                {
                    VerifyMail.MailVerify(
                        this.MailAddress,
                        this.smtpSetting.ServerName,
                        this.smtpSetting.Port.ToString(),
                        this.smtpSetting.FromAddress,
                        ResourcesEx.MessageBoxCaption,
                        this.smtpSetting.UserName,
                        this.smtpSetting.UnencryptedUserPassword,
                        this.smtpSetting.UseSSL );
                }
                else
                {
                    VerifyMail.MailVerify(
                        this.MailAddress,
                        this.smtpSetting.ServerName,
                        this.smtpSetting.Port.ToString(),
                        this.smtpSetting.FromAddress,
                        ResourcesEx.MessageBoxCaption );
                }
            }
            else
            {
                MessageBox.Show( Resources2.GetText24(), ResourcesEx.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand );
            }
        }

        #endregion
    }   
}     
