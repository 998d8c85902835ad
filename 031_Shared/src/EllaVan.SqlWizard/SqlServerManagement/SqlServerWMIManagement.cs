/*
 * Locates a SQL Server instance through the SQL Server WMI provider, then reads or changes its
 * network protocols and restarts its service. Connect must run first: it splits the server name
 * into machine and instance, then opens a management scope that every later query uses. It tries
 * three provider namespaces in turn and keeps the first scope that connects and contains the
 * instance. Service lookups and protocol lookups both filter the results of WQL queries. Text
 * values put into those queries are escaped first.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Diagnostics;
using EllaVan.SqlServerManagement;
using EllaVan.SqlWizard.SharedData.Database.SqlServerManagement;
using EllaVan.SqlWizard.SharedData.Constants;
using EllaVan.SqlWizard.SharedData.Database;
using EllaVan.Services;

namespace EllaVan.SqlServerManagement
{
    public class SqlServerWMIManagement : ISqlServerManagement
    {
        /// <summary>
        /// Numeric values are formatted into the WQL SQLServiceType filters; the queries here only
        /// use SqlServer, which is 1.
        /// </summary>
        public enum SqlServiceType
		{
            SqlServer = 1,
            SqlAgent = 2,
            Search = 3,
            SqlServerIntegrationService = 4,
            AnalysisServer = 5,
            ReportServer = 6,
            SqlBrowser = 7,
            NotificationServer = 8
        }

        /// <summary>
        /// Holds the service name and display name read from one SqlService WMI object.
        /// </summary>
        public class ServiceInfo
        {
            public string ServiceName;
            public string ServiceDisplayName;

            public ServiceInfo(string serviceName, string serviceDisplayName)
            {
                ServiceName = serviceName;
                ServiceDisplayName = serviceDisplayName;
            }
        }

        string _serverName;
        string _machineName;
        string _serverInstanceName;
        /// <summary>
        /// This is read when each scope is opened, so it must be set before Connect to take effect.
        /// </summary>
        private WMIProviderArchitecture _wmiProviderArchitecture = WMIProviderArchitecture.x64;

        /// <summary>
        /// Each {0} is replaced by the machine name. Connect tries these scopes from the first to
        /// the last.
        /// </summary>
        static string MSSQL_ProviderName_2010 = @"\\{0}\ROOT\Microsoft\SqlServer\ComputerManagement11";
        static string MSSQL_ProviderName_2008 = @"\\{0}\ROOT\Microsoft\SqlServer\ComputerManagement10";
        static string MSSQL_ProviderName_2005 = @"\\{0}\ROOT\Microsoft\SqlServer\ComputerManagement";

        /// <summary>
        /// Maps each protocol to the ProtocolName value used in ServerNetworkProtocol queries. The
        /// static constructor fills it once.
        /// </summary>
        static Dictionary<ServerProtocolType, string> _serverProtocolProviderNames = new Dictionary<ServerProtocolType, string>();

        ManagementScope _managementScope;

        static string WQL_ServicesQuery = "SELECT * FROM SqlService WHERE SQLServiceType = {0}";
        static string WQL_ProtocolQuery = "SELECT * FROM ServerNetworkProtocol WHERE InstanceName = '{0}' AND ProtocolName = '{1}'";
        static string WQL_ServicesQuery_Instance = "SELECT * FROM SqlService WHERE SQLServiceType = {0} AND ServiceName = '{1}'";
        static string WQL_SqlServerInstancesQuery = "SELECT * FROM SqlService WHERE SQLServiceType = 1 AND (ServiceName = '{0}' OR ServiceName = '{1}')";
        /// <summary>
        /// Named instances run as a service called MSSQL$ followed by the instance name, for
        /// example MSSQL$SQLEXPRESS.
        /// </summary>
        static string SqlServiceName_Instance = "MSSQL${0}";

        /// <summary>
        /// Set only when a scope connection throws and never cleared. Connect reports it if no
        /// scope works.
        /// </summary>
        private Exception _wmiProviderOpenException;

        static SqlServerWMIManagement()
        {

            InitProtocolProviders();
        }


        public SqlServerWMIManagement()
        {
        }

        /// <summary>
        /// Each failed attempt replaces _managementScope, so a later attempt never reuses an
        /// earlier scope. If all three fail, an exception is thrown that carries the last stored
        /// connection error. That error may be null when every scope connected but none contained
        /// the instance.
        /// </summary>
        public void Connect(string serverName, string userName, string password)
        {
            SetSeverNames(serverName);

            string scopeString = string.Format(MSSQL_ProviderName_2010, MachineName);

            if (OpenWMIScope(scopeString, userName, password))
                return;

            scopeString = string.Format(MSSQL_ProviderName_2008, MachineName);
            if (OpenWMIScope(scopeString, userName, password))
                return;

            scopeString = string.Format(MSSQL_ProviderName_2005, MachineName);
            if (OpenWMIScope(scopeString, userName, password))
                return;

            SqlServerNotAvailableException.ThrowExceptionSqlServerNotAvailable(InstanceName, WMIProviderOpenException);
        }

        static void InitProtocolProviders()
        {

            _serverProtocolProviderNames.Add(ServerProtocolType.NamedPipes, "Np");
            _serverProtocolProviderNames.Add(ServerProtocolType.SharedMemory, "Sm");
            _serverProtocolProviderNames.Add(ServerProtocolType.TCPIP, "Tcp");
            _serverProtocolProviderNames.Add(ServerProtocolType.VIA, "Via");
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; the reverse order would double the
        /// backslash just added for each quote. Example: O'Brien becomes O\'Brien.
        /// </summary>
        static string EscapeWqlValue(string value)
        {
            if (value == null)
                return value;

            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// For example, "HOST\SQLEXPRESS" gives machine HOST and instance SQLEXPRESS. A plain
        /// "HOST" gives the default instance MSSQLSERVER. Any parts after the second segment are
        /// ignored.
        /// </summary>
        private void SetSeverNames(string serverName)
        {
            _serverName = serverName;

            string[] nameParts = serverName.Split(new char[] { '\\' });

            _machineName = nameParts[0];

            _serverInstanceName = nameParts.Length > 1 ? nameParts[1] : "MSSQLSERVER";
        }

        /// <summary>
        /// Lists every service of the database engine type in the current scope, whichever instance
        /// it belongs to.
        /// </summary>
        List<ServiceInfo> GetServicesForServer()
        {
            List<ServiceInfo> services = new List<ServiceInfo>();

            ObjectQuery objectQuery = new ObjectQuery(string.Format(WQL_ServicesQuery, (int)SqlServiceType.SqlServer));

            ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(ManagementScope, objectQuery);
            ManagementObjectCollection moCollection = wmiSearcher.Get();

            foreach (ManagementObject managementObject in moCollection)
            {
                string name = (string)managementObject["ServiceName"];
                string displayName = (string)managementObject["DisplayName"];

                ServiceInfo serviceInfo = new ServiceInfo(name, displayName);
                services.Add(serviceInfo);
            }

            return services;
        }

        /// <summary>
        /// Returns the first matching service object, or null if the query finds none.
        /// </summary>
        ManagementObject GetServiceManagementObject(string serviceName)
        {
            ObjectQuery objectQuery = new ObjectQuery(string.Format(WQL_ServicesQuery_Instance, (int)SqlServiceType.SqlServer, EscapeWqlValue(serviceName)));

            ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(ManagementScope, objectQuery);
            ManagementObjectCollection moCollection = wmiSearcher.Get();

            foreach (ManagementObject moService in moCollection)
            {
                return moService;
            }

            return null;
        }

        /// <summary>
        /// Case-insensitive match of a service name to the instance name. This is how the default
        /// instance is found, because its service is named MSSQLSERVER.
        /// </summary>
        bool SameServiceRequired(ServiceInfo info)
        {
             return info.ServiceName.ToUpper().CompareTo(InstanceName.ToUpper()) == 0;
        }

        /// <summary>
        /// First tries a service named exactly like the instance (the default instance). If none
        /// matches, it tries the MSSQL$ form of the name. For instance "sqlexpress", the second
        /// pass compares against MSSQL$SQLEXPRESS. Throws ArgumentException when neither form
        /// matches.
        /// </summary>
        ServiceInfo GetServiceForInstance()
        {
            List<ServiceInfo> services = GetServicesForServer();
            ServiceInfo serviceInfo = services.Find(SameServiceRequired);

            if (serviceInfo != null)
                return serviceInfo;

            serviceInfo = services.Find(delegate(ServiceInfo info)
            {
                return info.ServiceName.ToUpper().CompareTo(string.Format(SqlServiceName_Instance, InstanceName.ToUpper())) == 0;
            });

            if (serviceInfo == null)
                throw new ArgumentException(string.Format("SQL Server instance not found '{0}'", InstanceName));

            return serviceInfo;
        }

        /// <summary>
        /// The result is discarded. The call is made only so that a missing WMI provider surfaces
        /// as WMIProviderNotAvailableException.
        /// </summary>
        public void CheckWMIProviderAvailability()
        {
            GetProtocolManagementObject(ServerProtocolType.TCPIP);  //Any protocal
        }

        /// <summary>
        /// Matches the same two service-name forms as GetServiceForInstance, but in the query
        /// itself. Returns true if at least one engine service is found.
        /// </summary>
        bool TestMSSql()
        {
             ObjectQuery objectQuery = new ObjectQuery(string.Format(WQL_SqlServerInstancesQuery, EscapeWqlValue(InstanceName), EscapeWqlValue(string.Format(SqlServiceName_Instance, InstanceName))));

            ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(ManagementScope, objectQuery);
            Trace.TraceInformation("Searching for instance '{0}'", new object[] { InstanceName });

            ManagementObjectCollection moCollection = wmiSearcher.Get();
            if (moCollection.Count == 0)
                return false;
            return true;

        }

        /// <summary>
        /// Returns the first protocol object for this instance, or null if there is none.
        /// Exceptions that CheckProviderNotAvailable recognises are rethrown as
        /// WMIProviderNotAvailableException. All other exceptions propagate unchanged. A protocol
        /// value missing from the map throws KeyNotFoundException before any query runs.
        /// </summary>
        ManagementObject GetProtocolManagementObject(ServerProtocolType protocol)
        {
            ObjectQuery objectQuery = new ObjectQuery(string.Format(WQL_ProtocolQuery, EscapeWqlValue(InstanceName), _serverProtocolProviderNames[protocol]));

            ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(ManagementScope, objectQuery);
            
            try
            {
                ManagementObjectCollection moProtocolCollection = wmiSearcher.Get();

                foreach (ManagementObject moProtocol in moProtocolCollection)
                {
                    return moProtocol;
                }
            }
            catch (Exception exc)
            {
                if (WMIProviderNotAvailableException.CheckProviderNotAvailable(exc))
                    WMIProviderNotAvailableException.ThrowExceptionProviderNotAvailable(exc);
                else
                    throw;
            }

            return null;
        }

        PropertyDataCollection GetServerProtocolProperties(ServerProtocolType protocol)
        {
            return GetProtocolManagementObject(protocol).Properties;
        }

        /// <summary>
        /// Reads the boolean Enabled property from the protocol object found by
        /// GetProtocolManagementObject.
        /// </summary>
        bool IsProtocolEnabled(ServerProtocolType protocol)
        {
            PropertyDataCollection dataCollection = GetServerProtocolProperties(protocol);
            return (bool)dataCollection["Enabled"].Value;
        }

        /// <summary>
        /// Calls the WMI method SetEnable or SetDisable with no arguments on the protocol object.
        /// </summary>
        void EnableProtocol(ServerProtocolType protocol, bool enable)
        {
            ManagementObject moProtocol = GetProtocolManagementObject(protocol);
            moProtocol.InvokeMethod(enable ? "SetEnable" : "SetDisable", null);
        }

        /// <summary>
        /// Credentials are set only when a user name is given; otherwise the connection uses the
        /// caller's identity. The __ProviderArchitecture context value chooses between the 32-bit
        /// and 64-bit provider. A connection exception is stored and logged, not thrown, and
        /// IsConnected then decides the result. Success needs both a connection and the instance to
        /// be found in that scope.
        /// </summary>
        bool OpenWMIScope(string scopeString, string userName, string password)
        {
            Trace.TraceInformation("OpenWMIScope: attempting scope: {0}", new object[] { scopeString });
            ConnectionOptions conOptions = new ConnectionOptions();

            if (!string.IsNullOrEmpty(userName))
            {
                conOptions.Username = userName;
                conOptions.Password = password;
            }

            conOptions.Context.Add("__ProviderArchitecture", ProviderArchitecture);

            _managementScope = new ManagementScope(scopeString, conOptions);

            try
            {
                ManagementScope.Connect();
            }
            catch (Exception exc)
            {
                SetWMIProviderOpenException(exc);
                Trace.TraceError(string.Format("OpenWMIScope WMIProviderOpenException='{0}'", exc.Message));
            }

            Trace.TraceInformation("OpenWMIScope: WMIScope.IsConnected '{0}'", new object[] { ManagementScope.IsConnected });

            if (!ManagementScope.IsConnected)
                return false;

            return TestMSSql();
        }

        ManagementScope ManagementScope
        {
            get { return _managementScope; }
        }

        Exception WMIProviderOpenException
        {
            get { return _wmiProviderOpenException; }
        }

        void SetWMIProviderOpenException(Exception exc)
        {
            _wmiProviderOpenException = exc;
        }
        #region ISqlServerManagement Members

        /// <summary>
        /// Each read of SqlServiceDisplayName or SqlServiceName runs a new WMI query through
        /// GetServiceForInstance.
        /// </summary>
        public string SqlServiceDisplayName
        {
            get
            {
                return GetServiceForInstance().ServiceDisplayName;
            }
        }

        public string SqlServiceName
        {
            get
            {
                return GetServiceForInstance().ServiceName;
            }
        }

        public string MachineName
        {
            get { return _machineName; }
        }

        public string ServerName
        {
            get { return _serverName; }
        }

        public string InstanceName
        {
            get { return _serverInstanceName; }
        }

        public WMIProviderArchitecture ProviderArchitecture
        {
            get { return _wmiProviderArchitecture; }
            set { _wmiProviderArchitecture = value; }
        }
        #endregion

        #region ISqlManagement Members

        public bool ProtocolExists(ServerProtocolType protocol)
        {
            ManagementObject moProtocol = GetProtocolManagementObject(protocol);
            return moProtocol != null;
        }

        public bool IsServerProtocolEnabled(ServerProtocolType protocol)
        {
            return IsProtocolEnabled(protocol);
        }

        public void EnableServerProtocol(ServerProtocolType protocol, bool enable)
        {
            EnableProtocol(protocol, enable);
        }

        /// <summary>
        /// Resolves the service name for the instance, then restarts that service on MachineName.
        /// </summary>
        public void RestartSqlServerService()
        {
            string serviceName = GetServiceForInstance().ServiceName;
            ServiceRestarter serviceRestarter = new ServiceRestarter();
            serviceRestarter.Restart(serviceName, MachineName);
        }
        #endregion
    }
}
