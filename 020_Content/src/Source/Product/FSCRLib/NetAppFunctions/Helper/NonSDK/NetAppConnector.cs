/*
 * Holds the login, password, server and transport of one storage-system connection. Its
 * NaConnector property copies all four fields out of, or into, another connector. NetAppConfig
 * derives from it.
 */
namespace FSCRLib.NetAppFunctions.Helper.NonSDK
{
    public class NetAppConnector
    {
        protected string password;
        protected string login;
        protected string server;
        protected NetAppTransportType transport;

        public virtual NetAppConnector NaConnector
        {
            get
            {
                // Returns a shallow copy, so later changes to this object's fields do not affect
                // the returned connector.
                return (NetAppConnector)this.MemberwiseClone();
            }
            set
            {
                // Copies all four fields from the given connector; passing null throws
                // NullReferenceException.
                this.login = value.login;
                this.password = value.password;
                this.server = value.server;
                this.transport = value.transport;
            }
        }
        /// <summary>
        /// Write-only: the login and password are set here and read back only through the
        /// NaConnector copy.
        /// </summary>
        public string Login
        {
            set
            {
                this.login = value;
            }
        }
        public string Password
        {
            set
            {
                this.password = value;
            }
        }
        public string Server
        {
            get
            {
                return this.server;
            }
            set
            {
                this.server = value;
            }
        }
        public NetAppTransportType Transport
        {
            get
            {
                return this.transport;
            }
            set
            {
                this.transport = value;
            }
        }
    }
}
