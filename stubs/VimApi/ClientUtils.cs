// ClientUtils: stands in for the connection helper of the VMware vSphere SDK samples (ClientBase with its ClientInfo,
// ServiceUtil and SvcConnection). The arguments are the server URL, the user name and the password; connecting logs on
// to the stand-in vCenter of VimService.cs.
using VimApi;

namespace ClientUtils
{
    public class ClientBase
    {
        public ClientInfo clientInfo;

        public ClientBase(string appName, string[] args)
        {
            clientInfo = new ClientInfo(appName, args);
        }
    }

    public class ClientInfo
    {
        private readonly string[] args;

        public ServiceUtil SvcUtil;
        public SvcConnection Connection;

        public ClientInfo(string appName, string[] args)
        {
            this.args = args;
        }

        public void InitConnection()
        {
            Connection = new SvcConnection(args[0]);
            SvcUtil = new ServiceUtil(Connection, args[1], args[2]);
        }
    }

    public class ServiceUtil
    {
        private readonly SvcConnection connection;
        private readonly string userName;
        private readonly string password;

        public ServiceUtil(SvcConnection connection, string userName, string password)
        {
            this.connection = connection;
            this.userName = userName;
            this.password = password;
        }

        public void ClientConnect()
        {
            connection.Connect(userName, password);
        }

        public void ClientDisconnect()
        {
            connection.Disconnect();
        }
    }

    public class SvcConnection
    {
        public string Url;
        public VimService Service;
        public ServiceContent ServiceContent;

        public SvcConnection(string url)
        {
            Url = url;
        }

        public void Connect(string userName, string password)
        {
            Service = new VimService(VimService.InventoryFile);
            ServiceContent = Service.Login(userName, password);
        }

        public void Disconnect()
        {
            if (Service != null)
                Service.Logout();
        }
    }
}
