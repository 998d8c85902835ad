/*
 * Holds the SMTP connection settings that SubscriptionDeliveryHelper.SendSubscriptions passes,
 * unchanged, to the delivery controller it loads. The constructor sets every value once through
 * private setters. UserName and Password are the only properties with public setters, so they are
 * the only values that can change after the object is built.
 */
namespace EllaVan.SubscriptionHelper
{
    public class SMTPSettings
    {
        private string _server;
        private int _port;
        private string _senderAddress;
        private bool _useAuthentication;
        private bool _useSSL;
        private bool _useSSLImplicit;
        private string _userName;
        private string _password;

        /// <summary>
        /// Stores each argument as given, with no checks. Null or empty strings, a zero, negative
        /// or out-of-range port, and any combination of the three booleans are all kept unchanged.
        /// </summary>
        public SMTPSettings(string server, int port, string senderAddress, bool useAuthentication, bool useSSL, bool useSSLImplicit, string userName, string password)
        {
            Server = server;
            Port = port;
            SenderAddress = senderAddress;
            UseAuthentication = useAuthentication;
            UseSSL = useSSL;
            UseSSLImplicit = useSSLImplicit;
            UserName = userName;
            Password = password;
        }

        public string Server
        {
            get
            {
                return _server;
            }
            private set
            {
                _server = value;
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
            private set
            {
                _port = value;
            }
        }

        public string SenderAddress
        {
            get
            {
                return _senderAddress;
            }
            private set
            {
                _senderAddress = value;
            }
        }

        public bool UseAuthentication
        {
            get
            {
                return _useAuthentication;
            }
            private set
            {
                _useAuthentication = value;
            }
        }

        public bool UseSSL
        {
            get
            {
                return _useSSL;
            }
            private set
            {
                _useSSL = value;
            }
        }

        public bool UseSSLImplicit
        {
            get
            {
                return _useSSLImplicit;
            }
            private set
            {
                _useSSLImplicit = value;
            }
        }

        /// <summary>
        /// Unlike the other settings, the credentials have public setters. Any code holding the
        /// instance can replace them after construction, and every caller sharing the same object
        /// then sees the new value.
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        /// <summary>
        /// Same as UserName: the password is stored and returned exactly as set, with no
        /// transformation, so null is kept as null.
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }
    }
}
