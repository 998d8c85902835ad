/*
 * Reads and changes SQL Server settings on a machine through the SQL Server WMI provider. Connect
 * must run first: it splits the server name into machine and instance, then tries the
 * ComputerManagement namespaces in turn and keeps the first ManagementScope that connects and
 * holds a matching instance. Every later query runs against that shared scope and filters by
 * InstanceName. Protocol calls look up the ServerNetworkProtocol object for the instance. Service
 * calls resolve the instance's SqlService entry, falling back to the default MSSQLSERVER service.
 */
using System;
using System.Collections.Generic;
using System.Management;
using EllaVan.SqlWizard.SharedData.Database;
using EllaVan.SqlWizard.SharedData.Common;
using System.Diagnostics;
using System.Security.Principal;
namespace EllaVan.SqlWizard.SharedData.Database
{
    /// <summary>
    /// Allow to get information from SQL Server using WMI
    /// </summary>
    public class SqlServerWMIManagement : ISqlServerWMIManagement
    {
        #region Nested Types

        /// <summary>
        /// Name and display name of one SqlService row, as read by getAvailableSqlInstances.
        /// </summary>
        public class ServiceInfo
        {
            public string ServiceDisplayName;
            public string ServiceName;

            public ServiceInfo(string serviceName, string serviceDisplayName)
            {
                ServiceName = serviceName;
                ServiceDisplayName = serviceDisplayName;
            }
        }

        /// <summary>
        /// Numbering starts at 1; the int value of SqlServer is written into the SQLServiceType
        /// filter of the WMI queries, so members must keep their order.
        /// </summary>
        public enum SqlServiceType
        {
            /// <summary>
            /// Represents SQL Server service
            /// </summary>
            SqlServer = 1,
            /// <summary>
            /// Represents SQL Agent service
            /// </summary>
            SqlAgent,
            /// <summary>
            /// Represents MS Search service
            /// </summary>
            Search,
            /// <summary>
            /// Represents SQL Server Integration service
            /// </summary>
            SqlServerIntegrationService,
            /// <summary>
            /// Represents Analysis Server service
            /// </summary>
            AnalysisServer,
            /// <summary>
            /// Represents Report Server service
            /// </summary>
            ReportServer,
            /// <summary>
            /// Represents Sql Browser service
            /// </summary>
            SqlBrowser,
            /// <summary>
            /// Represents Notification Service service
            /// </summary>
            NotificationServer
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// Namespace paths, with {0} taking the machine name; Connect tries them in this order.
        /// </summary>
        private static string ConnectionStringFormat90 = @"\\{0}\ROOT\Microsoft\SqlServer\ComputerManagement90";
        private static string ConnectionStringFormat100 = @"\\{0}\ROOT\Microsoft\SqlServer\ComputerManagement10";
        private static string ConnectionStringFormat110 = @"\\{0}\ROOT\Microsoft\SqlServer\ComputerManagement11";
        /// <summary>
        /// Short ProtocolName values used in the ServerNetworkProtocol query; filled once by the
        /// static constructor, and only four protocols are mapped.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<ServerProtocolType, String> ProtocolNameMap =
            new System.Collections.Generic.Dictionary<ServerProtocolType, string>();
        /// <summary>
        /// The LIKE pattern matches service names ending with the instance name; an empty instance
        /// name leaves just '%', which matches every service.
        /// </summary>
        private static string WMIListServicesQueryFormat = "SELECT DISPLAYNAME, NAME FROM SqlService WHERE ServiceName LIKE '%{0}'";
        private static string WMIQueryServiceFormat =
            "select * from SqlService where SQLServiceType = {0} AND ServiceName = '{1}'";
        private static string WMIQueryAvailableInstances = "select * from SqlService where SQLServiceType = {0}";
        private static string WMIQueryProtocolFormat = "select * from ServerNetworkProtocol where InstanceName = '{0}' AND ProtocolName = '{1}'";
        private static string DefultServiceName = "MSSQLSERVER";

        #endregion

        #region Instance Fields

        private string m_InstanceName;
        private string m_MachineName;
        private string m_ServerName;
        /// <summary>
        /// Null until Connect runs; each connect attempt replaces it, so after Connect it holds the
        /// last scope tried.
        /// </summary>
        private ManagementScope m_ManagementScope;
        /// <summary>
        /// Read only inside connect, so it must be set before Connect to take effect.
        /// </summary>
        private WMIProviderArchitecture m_ProviderArchitecture = WMIProviderArchitecture.x64;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SqlServerWMIManagement()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tries the three namespace paths in order and returns at the first that connects. An
        /// ArgumentException from the instance check inside connect is not caught here, so a
        /// reachable namespace without the instance stops the search. If all three fail, an
        /// ArgumentException is thrown.
        /// </summary>
        public void Connect(string serverName, string userName, string password)
        {
            ParseConnectionString(serverName);
            String connectionString = String.Format(ConnectionStringFormat90, MachineName);
            if(connect(connectionString, userName, password))
            {
                return;
            }

            connectionString = String.Format(ConnectionStringFormat100, MachineName);
            if (connect(connectionString, userName, password))
            {
                return;
            }

            connectionString = String.Format(ConnectionStringFormat110, MachineName);
            if (connect(connectionString, userName, password))
            {
                return;
            }
            throw new ArgumentException(String.Format("Cannot connect to WMI server on '{0}'", MachineName));
        }

        /// <summary>
        /// True when the protocol query returns an object for this instance; provider errors from
        /// getProtocolId propagate.
        /// </summary>
        public bool ProtocolExists(ServerProtocolType protocol)
        {
            ManagementObject protocolid = getProtocolId(protocol);
            // if the instance was found
            return protocolid != null;
        }

        public bool IsServerProtocolEnabled(ServerProtocolType protocol)
        {
            return checkProtocolStatus(protocol);
        }

        public void EnableServerProtocol(ServerProtocolType protocol, bool enable)
        {
            enableProtocol(protocol, enable);
        }

        /// <summary>
        /// The service name is resolved again through WMI on each call, then restarted on
        /// MachineName.
        /// </summary>
        public void RestartSqlServerService()
        {
            string serviceName = getDbInstanceService().ServiceName;
            ServiceRestarter restarter = new ServiceRestarter();
            restarter.Restart(serviceName, MachineName);

        }

        /// <summary>
        /// Each read runs a fresh WMI query through getDbInstanceService and can throw if the
        /// instance is not found.
        /// </summary>
        public string SqlServiceDisplayName
        {
            get
            {
                return getDbInstanceService().ServiceDisplayName;
            }
        }

        public string SqlServiceName
        {
            get
            {
                return getDbInstanceService().ServiceName;
            }
        }

        public string MachineName
        {
            get
            {
                return m_MachineName;
            }
        }

        public string ServerName
        {
            get { return m_ServerName; }
        }

        public string InstanceName
        {
            get
            {
                return m_InstanceName;
            }
        }

        public WMIProviderArchitecture ProviderArchitecture
        {
            get
            {
                return m_ProviderArchitecture;
            }
            set
            {
                m_ProviderArchitecture = value;
            }
        }

        private ManagementScope getManagementScope()
        {
            return m_ManagementScope;
        }

        /// <summary>
        /// Runs the TCP/IP protocol query only for its side effect: provider errors surface as
        /// exceptions, and the result is discarded.
        /// </summary>
        public void CheckWMIProviderAvailability()
        {
            getProtocolId(ServerProtocolType.TCPIP);
        }

        #endregion

        #region Static Constructor

        static SqlServerWMIManagement()
        {
            addProtocolMapItems();
        }

        #endregion

        #region Utility Methods

        private static void addProtocolMapItems()
        {
            ProtocolNameMap.Add(ServerProtocolType.NamedPipes, "Np");
            ProtocolNameMap.Add(ServerProtocolType.SharedMemory, "Sm");
            ProtocolNameMap.Add(ServerProtocolType.TCPIP, "Tcp");
            ProtocolNameMap.Add(ServerProtocolType.VIA, "Via");
        }

        /// <summary>
        /// Doubles backslashes, then escapes quotes, so that values fit inside the quoted WQL
        /// literals; for example O'Brien becomes O\'Brien. Null is returned as is.
        /// </summary>
        private static string escapeWqlValue(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Splits on backslash: "HOST\SQLEXPRESS" gives machine HOST and instance SQLEXPRESS, while
        /// "HOST" gives instance empty. Parts after the second backslash are ignored.
        /// </summary>
        private void ParseConnectionString(string serverName)
        {
            m_ServerName = serverName;
            string[] nameParts = serverName.Split(new char[] {'\\'});
            m_MachineName = nameParts[0];
            m_InstanceName = nameParts.Length > 1 ? nameParts[1] : string.Empty;
        }

        /// <summary>
        /// Lists every SqlService of type SqlServer in the current scope, reading ServiceName and
        /// DisplayName from each.
        /// </summary>
        private List<ServiceInfo> getAvailableSqlInstances()
        {
            var results = new List<ServiceInfo>();
            ObjectQuery query = new ObjectQuery(string.Format(WMIQueryAvailableInstances, (int) SqlServiceType.SqlServer));
            var searcher = new ManagementObjectSearcher(getManagementScope(), query);
            ManagementObjectCollection queryCollection = searcher.Get();
            foreach (ManagementObject m in queryCollection)
            {
                var name = (string) m["ServiceName"];
                var displayName = (string)m["DisplayName"];
                var serviceInfo = new ServiceInfo(name, displayName);
                results.Add(serviceInfo);
            }
            return results;
        }

        /// <summary>
        /// Returns the first SqlServer service whose name equals serviceName, or null when the
        /// query finds none.
        /// </summary>
        private ManagementObject getServerWMIPropertiesObject(string serviceName)
        {
            ObjectQuery wmiQuery =
                new ObjectQuery(string.Format(WMIQueryServiceFormat, (int) SqlServiceType.SqlServer, escapeWqlValue(serviceName)));
            var wmiPropSearcher = new ManagementObjectSearcher(getManagementScope(), wmiQuery);
            ManagementObjectCollection wmiPropCollection = wmiPropSearcher.Get();
            foreach (ManagementObject m in wmiPropCollection)
            {
                return m;
            }
            return null;
        }

        /// <summary>
        /// The format string has no placeholder, so InstanceName does not change it; the check is a
        /// case-insensitive match against MSSQLSERVER.
        /// </summary>
        private bool isDefaultServer(ServiceInfo o)
        {
            return o.ServiceName.ToUpper().CompareTo(string.Format(DefultServiceName, InstanceName.ToUpper())) == 0;
        }

        /// <summary>
        /// First looks for a service named exactly like the instance or ending in "$" plus it,
        /// case-insensitively. For example, instance sqlexpress matches MSSQL$SQLEXPRESS. Failing
        /// that, it takes the MSSQLSERVER service, and if there is none it throws
        /// ArgumentException.
        /// </summary>
        private ServiceInfo getDbInstanceService()
        {
            var availableInstances = getAvailableSqlInstances();
            ServiceInfo result = availableInstances.Find((ServiceInfo o) => o.ServiceName.ToUpper().CompareTo(InstanceName.ToUpper()) == 0
                || (InstanceName.Length > 0 && o.ServiceName.ToUpper().EndsWith("$" + InstanceName.ToUpper())));
            if (result != null)
            {
                return result;
            }
            result = availableInstances.Find(isDefaultServer);
            if (result == null)
            {
                throw new ArgumentException(String.Format("Instance {0} wasn't found.", InstanceName));
            }
            return result;
        }

        /// <summary>
        /// Only validates: throws when no service name ends with the instance name, and keeps
        /// nothing from the result.
        /// </summary>
        private void initializeServiceInstance()
        {
            var query = new ObjectQuery(string.Format(WMIListServicesQueryFormat, escapeWqlValue(InstanceName)));
            var searcher = new ManagementObjectSearcher(getManagementScope(), query);
            ManagementObjectCollection queryCollection = searcher.Get();
            if (queryCollection.Count == 0)
            {
                throw new ArgumentException(String.Format(@"The instance {0} was not found on the specified machine", InstanceName));
            }
        }

        /// <summary>
        /// Returns the first matching protocol object, or null. A protocol missing from
        /// ProtocolNameMap throws KeyNotFoundException before the query runs. Query failures that
        /// WMIProviderNotAvailableException recognises are passed to its Throw helper; others are
        /// rethrown unchanged.
        /// </summary>
        private ManagementObject getProtocolId(ServerProtocolType serverProtocol)
        {
            var query = new ObjectQuery(string.Format(WMIQueryProtocolFormat, escapeWqlValue(InstanceName), ProtocolNameMap[serverProtocol]));
            var searcher = new ManagementObjectSearcher(getManagementScope(), query);
            try
            {
                var queryCollection = searcher.Get();

                foreach (ManagementObject m in queryCollection)
                {
                    return m;
                }
            }
            catch (Exception ex)
            {
                if (WMIProviderNotAvailableException.CheckProviderNotAvailable(ex))
                {
                    WMIProviderNotAvailableException.ThrowExceptionProviderNotAvailable(ex);
                }
                throw;
            }

            return null;
        }

        private PropertyDataCollection getProtocolProperties(ServerProtocolType serverProtocol )
        {
            return getProtocolId(serverProtocol).Properties;
        }

        /// <summary>
        /// Casts the Enabled property of the protocol object to bool.
        /// </summary>
        private bool checkProtocolStatus(ServerProtocolType serverProtocol)
        {
            PropertyDataCollection properties = getProtocolProperties(serverProtocol);
            return (bool) properties["Enabled"].Value;
        }

        /// <summary>
        /// Calls the WMI method SetEnable or SetDisable on the protocol object, with no arguments.
        /// </summary>
        private void enableProtocol(ServerProtocolType serverProtocol, bool enable )
        {
            ManagementObject instanceResult = getProtocolId(serverProtocol);
            instanceResult.InvokeMethod(enable ? "SetEnable" : "SetDisable", null);
        }

        /// <summary>
        /// Credentials are set only when a user name is given; otherwise the current identity is
        /// used.
        /// </summary>
        private bool connect(string connectionString, string userName, string password)
        {
            Trace.TraceInformation("Connect to {0}", connectionString);
            ConnectionOptions options = new ConnectionOptions();

            if (!String.IsNullOrEmpty(userName))
            {
                options.Username = userName;
                options.Password = password;
            }

            // The __ProviderArchitecture context value tells WMI which bitness of provider to
            // load.
            options.Context.Add("__ProviderArchitecture", ProviderArchitecture);

            m_ManagementScope = new ManagementScope(
                connectionString,
                options);

            // Connect failures are only traced, so that the IsConnected check below decides the
            // result and Connect can try the next namespace.
            try
            {
                m_ManagementScope.Connect();
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Cannot connect to namespace due to the following error: {0}", ex.Message));
            }
            // The instance is validated only on a live scope, and its exception leaves this
            // method.
            if(m_ManagementScope.IsConnected)
            {
                initializeServiceInstance();
            }
            Trace.TraceInformation("Connect result is {0}", m_ManagementScope.IsConnected);
            return m_ManagementScope.IsConnected;
        }

        #endregion
    }
}
