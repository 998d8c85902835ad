/*
 * Command input describing changed SQL and reporting settings for one provider. It carries the
 * provider name and managed object, whether reporting is on, the SQL server and database, the
 * report server and report manager, and credentials with an integrated-security flag. Every
 * property has a private setter and only the constructor assigns them, so outside code can read
 * the values it was built with but not replace them. The provider proxy is handed to the base
 * class, and the ProviderSQLSettingsChanged command type names this class.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class ProviderSQLSettingsChangedParameter :
        ProviderCommandInputParameter
    {
        private string _ProviderName;

        public string ProviderName
        {
            get { return _ProviderName; }
            private set { _ProviderName = value; }
        }

        /// <summary>
        /// Typed as object and stored by reference as passed in, so the caller and any reader share
        /// the same managed object instance.
        /// </summary>
        private object _ManagedObject;

        public object ManagedObject
        {
            get { return _ManagedObject; }
            private set { _ManagedObject = value; }
        }

        private bool _ReportingEnabled;

        public bool ReportingEnabled
        {
            get { return _ReportingEnabled; }
            private set { _ReportingEnabled = value; }
        }

        private string _SQLServer;

        public string SQLServer
        {
            get { return _SQLServer; }
            private set { _SQLServer = value; }
        }

        private string _DataBase;

        public string DataBase
        {
            get { return _DataBase; }
            private set { _DataBase = value; }
        }

        private string _SRSReportServer;

        public string SRSReportServer
        {
            get { return _SRSReportServer; }
            private set { _SRSReportServer = value; }
        }

        private string _SRSReportManager;

        public string SRSReportManager
        {
            get { return _SRSReportManager; }
            private set { _SRSReportManager = value; }
        }

        private bool _IsIntegratedSecurityEnabled;

        public bool IsIntegratedSecurityEnabled
        {
            get { return _IsIntegratedSecurityEnabled; }
            private set { _IsIntegratedSecurityEnabled = value; }
        }

        private string _UserName;

        public string UserName
        {
            get { return _UserName; }
            private set { _UserName = value; }
        }

        private string _Password;

        public string Password
        {
            get { return _Password; }
            private set { _Password = value; }
        }

        /// <summary>
        /// Initializes a new instance of the ProviderSQLSettingsChangedParameter class.
        /// </summary>
        public ProviderSQLSettingsChangedParameter(
            IChangeReporterProviderClientProxy providerProxy,
            string providerName,
            object managedObject,
            bool reportingEnabled,
            string SQLServer,
            string dataBase,
            string SRSReportServer,
            string SRSReportManager,
            bool isIntegratedSecurityEnabled,
            string userName,
            string password
            )
            : base(providerProxy)
        {
            // Values are stored exactly as passed, with no null, empty or format checks, so any
            // omitted string reads back as whatever the caller gave, including null.
            ProviderName = providerName;
            ManagedObject = managedObject;
            ReportingEnabled = reportingEnabled;
            // SQLServer, SRSReportServer and SRSReportManager parameters share their property
            // names, so "this." is what makes each line set the property; without it the parameter
            // would be assigned to itself and the property would stay null.
            this.SQLServer = SQLServer;
            DataBase = dataBase;
            this.SRSReportServer = SRSReportServer;
            this.SRSReportManager = SRSReportManager;
            IsIntegratedSecurityEnabled = isIntegratedSecurityEnabled;
            UserName = userName;
            Password = password;
        }
    }
}
