/*
 * Command input carrying SMTP settings: server, port, sender address, and the authentication, SSL
 * and implicit-SSL flags, plus a user name and password. The connection settings have private
 * setters, but UserName and Password have public setters, so the credentials can be changed after
 * construction. The SMTPSettingsChanged command type names this class.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class SMTPSettingsChangedParameter :
        ProviderCommandInputParameter
    {
        public SMTPSettingsChangedParameter(
            IChangeReporterProviderClientProxy providerProxy,
            string server,
            int port,
            string senderAddress,
            bool useAuthentication,
            bool useSSL,
            bool useSSLImplicit,
            string userName,
            string password
            ) :
            base(providerProxy)
        {
            Server = server;
            // Port is kept as given with no range check; TaskInfo's default port is 25.
            Port = port;
            SenderAddress = senderAddress;
            UseAuthentication = useAuthentication;
            UseSSL = useSSL;
            UseSSLImplicit = useSSLImplicit;
            UserName = userName;
            Password = password;
        }

        public string Server { get; private set; }

        public int Port { get; private set; }

        public string SenderAddress { get; private set; }

        public bool UseAuthentication { get; private set; }

        public bool UseSSL { get; private set; }

        public bool UseSSLImplicit { get; private set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
