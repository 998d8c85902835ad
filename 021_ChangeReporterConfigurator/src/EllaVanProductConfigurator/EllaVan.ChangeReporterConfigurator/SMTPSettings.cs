/*
 * Serializable SMTP settings. Every property setter also copies its value into a static field of
 * MailAddressForm, so that form always shows the values from the instance written last. The
 * password is kept in plaintext only in non-serialized, XML-ignored fields. It is persisted in two
 * encrypted forms: User_Password uses the legacy scheme and Internal_FIPS_User_Password uses FIPS
 * AES. Setting the FIPS plaintext raises PasswordChangedEvent.
 */
using System;
using System.Xml.Serialization;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    [Serializable]
    public class SMTPSettings
    {
        /// <summary>
        /// The backing field of the event is excluded from binary serialization, so subscribers are
        /// not serialized with the settings.
        /// </summary>
        [field: NonSerialized]
        internal event Action<SMTPSettings> PasswordChangedEvent;

        private string _ServerName = "";
		/// <summary>
		/// 25 is the standard SMTP port.
		/// </summary>
		private int _Port = 25;
		private string _FromAddress = "";
		private bool useSmtpAuthChecked;
        private string userName = "";
        private bool useSSL;
        private bool _UseSSLImpliced;
        [field: NonSerialized]
        private string userPasswod = "";
        [field: NonSerialized]
        private string _FIPSUnenctryptedUserPassword = string.Empty;
        private string _Base64EncryptedSMTPPassword = string.Empty;

        public string ServerName
        {
            get
            {
                return _ServerName;
            }
            set
            {
                _ServerName = value;
                // MailAddressForm fields are static and shared by all instances. Setting a
                // property on any SMTPSettings object overwrites what the form holds.
                MailAddressForm._SMTP_server = _ServerName;
            }
        }
        
        public int Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
                MailAddressForm._SMTP_port = _Port.ToString();
            }
        }

        public string FromAddress
        {
            get
            {
                return _FromAddress;
            }
            set
            {
                _FromAddress = value;
                MailAddressForm._SMTP_From = _FromAddress;
            }
        }
        
        public bool UseSmtpAuthChecked
        {
            get
            {
                return useSmtpAuthChecked;
            }
            set
            {
                useSmtpAuthChecked = value;
                MailAddressForm._SMTP_useSmtpAuthChecked = useSmtpAuthChecked;
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                MailAddressForm._SMTP_userName = userName;
            }
        }

        public bool UseSSL
        {
            get
            {
                return useSSL;
            }
            set
            {
                useSSL = value;
                MailAddressForm._SMTP_useSSL = useSSL;
            }
        }

        public bool UseSSLImpliced
        {
            get
            {
                return _UseSSLImpliced;
            }
            set
            {
                _UseSSLImpliced = value;
                MailAddressForm._SSLImpliced = _UseSSLImpliced;
            }
        }

        /// <summary>
        /// The plaintext is skipped by XmlSerializer through XmlIgnore and by binary serialization
        /// through the NonSerialized backing field.
        /// </summary>
        [XmlIgnore]
        public string UnencryptedUserPassword
        {
            get
            {
                return userPasswod;
            }
            set
            {
                userPasswod = value;
                MailAddressForm._SMTP_userPasswod = userPasswod;
            }
        }

        //legacy non-FIPS encription
        public string User_Password
        {
            // The getter has a side effect. Each read encrypts the current plaintext again and
            // stores the result in Base64EncryptedSMTPPassword.
            get
            {
                Base64EncryptedSMTPPassword = EllaVanLegacyEncryption.Encrypt(UnencryptedUserPassword);
                return Base64EncryptedSMTPPassword;
            }
            set
            {
                // The ciphertext is stored first and then decrypted into UnencryptedUserPassword,
                // whose setter also updates MailAddressForm.
                Base64EncryptedSMTPPassword = value;
                UnencryptedUserPassword = EllaVanLegacyEncryption.Decrypt(Base64EncryptedSMTPPassword);
            }
        }

        [XmlIgnore]
        public string FIPSUnencryptedUserPassword
        {
            get
            {
                return _FIPSUnenctryptedUserPassword;
            }
            set
            {
                _FIPSUnenctryptedUserPassword = value;
                // This writes the same static form field as UnencryptedUserPassword. Whichever
                // password property was set last decides what the form holds.
                MailAddressForm._SMTP_userPasswod = _FIPSUnenctryptedUserPassword;

                // Only the FIPS path raises PasswordChangedEvent. Setting the legacy password does
                // not.
                RisePasswordChangedEvent();
            }
        }

        //FIPS encription
        public string Internal_FIPS_User_Password
        {
            get
            {
                // Nothing is cached. Each read encrypts the current FIPS plaintext again.
                return EllaVanEncription.Encrypt(FIPSUnencryptedUserPassword);
            }
            set
            {
                // Decryption names AES_FIPS explicitly. The result goes through the FIPS plaintext
                // setter, so deserializing this property also updates the form and raises
                // PasswordChangedEvent.
                FIPSUnencryptedUserPassword = EllaVanEncription.Decrypt(value, EllaVanEncryptionAlgorithmTypes.AES_FIPS);
            }
        }


        private void RisePasswordChangedEvent()
        {
            // With no subscribers the event field is null and nothing is raised.
            if (PasswordChangedEvent != null)
                PasswordChangedEvent(this);
        }


        /// <summary>
        /// A name that is only whitespace counts as not set. For example, "  " trims to "" and has
        /// length 0, so the method returns false.
        /// </summary>
        public bool IsSMTPSettingsEstablished()
        {
            string trimmedServerName = ServerName;
            trimmedServerName = trimmedServerName.Trim();
            return trimmedServerName.Length != 0;
        }

        /// <summary>
        /// Gives internal readers the last legacy ciphertext. The private setter is used only by
        /// User_Password, in its getter and its setter.
        /// </summary>
        [XmlIgnore]
        internal string Base64EncryptedSMTPPassword
        {
            get
            {
                return _Base64EncryptedSMTPPassword;
            }
            private set
            {
                _Base64EncryptedSMTPPassword = value;
            }
        }
    }
}
