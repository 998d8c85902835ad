/*
 * Checks whether a SQL Server instance accepts TCP/IP connections through a WMI-based management
 * object and, if the user agrees, enables the protocol and restarts the service. Both public
 * CheckAllowRemoteConnectionsSqlServerSettings overloads build that object with
 * GetSqlServerManagement. It tries the x64 WMI provider first and falls back to x32, then hands
 * the object to CheckServerProtocolEnabled, which asks the user in a Yes/No message box.
 * WaitForRemoteConnectionsAllowed is a separate polling helper that retries a check supplied by
 * the caller.
 */
using EllaVan.SqlWizard.SharedData.Database;
using EllaVan.SqlWizard.SharedData.Database.SqlServerManagement;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Management;
using System.Threading;
using System.Windows.Forms;

namespace EllaVan.SqlServerManagement
{
    public class SqlServerManagementController
    {
        private Exception _ex;

        public bool IsError
        {
            get
            {
                return Exception != null;
            }
        }

        public Exception Exception
        {
            get
            {
                return _ex;
            }
        }

        private void SetException(Exception ex)
        {
            _ex = ex;
        }

        public void CheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, string sqlServerName)
        {
            // Forwards to the credential overload with an empty user name and password.
            CheckAllowRemoteConnectionsSqlServerSettings(owner, caption, sqlServerName, string.Empty, string.Empty);
        }

        public void CheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, string sqlServerName, string userName, string password)
        {
            CheckAllowRemoteConnectionsSqlServerSettingsInterior(owner, caption, sqlServerName, userName, password);
        }

        protected void CheckServerProtocolEnabled(IWin32Window owner, string caption, ISqlServerManagement sqlManagement)
        {
            bool tcpIpEnabled = sqlManagement.IsServerProtocolEnabled(ServerProtocolType.TCPIP);

            // When TCP/IP is already enabled, the user is not asked and nothing is restarted.
            if (tcpIpEnabled) return;

            bool enableIt = PopUpServerProtocolNotEnabled(owner, caption, sqlManagement.ServerName, sqlManagement.SqlServiceDisplayName);

            if (!enableIt) return;

            // The enable call is passed true for its restart flag, and RestartSqlServerService is
            // still called afterwards, so a restart is requested in both places, in this order.
            bool need_restart_sql_service = true;
            sqlManagement.EnableServerProtocol(ServerProtocolType.TCPIP, need_restart_sql_service);
            sqlManagement.RestartSqlServerService();
        }

        private void CheckAllowRemoteConnectionsSqlServerSettingsInterior(IWin32Window owner, string caption, string sqlServerName, string userName, string password)
        {
            string sql_instance = sqlServerName;

            ISqlServerManagement sqlManagement = GetSqlServerManagement(sql_instance, userName, password);

            CheckServerProtocolEnabled(owner, caption, sqlManagement);
        }

        protected ISqlServerManagement GetSqlServerManagement(string sqlServerInstance, string userName, string password)
        {
            ISqlServerManagement sqlManagement = null;

            // Exceptions of other types from the x64 attempt propagate to the caller. Any
            // exception from the x32 attempt also propagates, because that call runs inside a
            // catch block.
            try
            {
                Trace.TraceInformation(SqlServerManagementResources.TryToGetSqlServerManagementUsingWMI, sqlServerInstance);
                sqlManagement = GetSqlServerManagementWMI_x64(sqlServerInstance, userName, password);
            }
            catch (WMIProviderNotAvailableException)
            {
                Trace.TraceInformation(SqlServerManagementResources.GetSqlServerManagementUsingWMIProvider_failed, sqlServerInstance);
                sqlManagement = GetSqlServerManagementWMI_x32(sqlServerInstance, userName, password);
            }
            catch (SqlServerNotAvailableException)
            {
                Trace.TraceInformation(SqlServerManagementResources.GetSqlServerManagementUsingWMIProvider_failed, sqlServerInstance);
                sqlManagement = GetSqlServerManagementWMI_x32(sqlServerInstance, userName, password);
            }

            return sqlManagement;
        }

        private bool SqlServerUnavailable(SqlException ex)
        {
            // Only SqlException numbers 10054 and 233 count as the server being temporarily
            // unreachable. WaitForRemoteConnectionsAllowed rethrows any other number.
            return ex.Number == 10054 || ex.Number == 233;
        }

        public delegate bool CheckRemoteConnections();

        /// <summary>
        /// Calls func up to five times and stops at the first true result. A SqlException accepted
        /// by SqlServerUnavailable is swallowed and the loop goes on; any other exception leaves
        /// the method. After every attempt that did not return true it sleeps 2000 ms, including
        /// after the fifth, so five failures take about 10 s. The method then returns without
        /// reporting that the check never passed.
        /// </summary>
        public void WaitForRemoteConnectionsAllowed(CheckRemoteConnections func)
        {
            bool isAllowed = false;

            for (int i = 5; i > 0; i--)
            {
                try
                {
                    isAllowed = func();

                    if (isAllowed) break;
                }
                catch (SqlException sqlExc)
                {
                    if (!SqlServerUnavailable(sqlExc))
                        throw;
                }

                Thread.Sleep(2000);
            }
        }

        private bool PopUpServerProtocolNotEnabled(IWin32Window owner, string captionStr, string sqlServerName, string serviceName)
        {
            // The resource format gets the server name as {0} and the service display name as {1}.
            string text = string.Format(SqlServerManagementResources.SqlServerRemoteConnectionsNotConfigured, sqlServerName, serviceName);

            DialogResult result = MessageBox.Show(owner, text, captionStr, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            // Any result other than Yes counts as refusal and returns false.
            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Sets the provider architecture before Connect, then runs the availability check. If
        /// either step throws, no object is returned, which gives GetSqlServerManagement its chance
        /// to retry with the x32 provider.
        /// </summary>
        private ISqlServerManagement InitializeSqlManagement(string sqlServerInstance, string userName, string password, WMIProviderArchitecture providerArchit)
        {
            ISqlServerManagement sqlManagement = new SqlServerWMIManagement();
            sqlManagement.ProviderArchitecture = providerArchit;
            sqlManagement.Connect(sqlServerInstance, userName, password);
            sqlManagement.CheckWMIProviderAvailability();
            return sqlManagement;
        }

        private ISqlServerManagement GetSqlServerManagementWMI_x64(string sqlServerInstance, string userName, string password)
        {
            return InitializeSqlManagement(sqlServerInstance, userName, password, WMIProviderArchitecture.x64);
        }

        private ISqlServerManagement GetSqlServerManagementWMI_x32(string sqlServerInstance, string userName, string password)
        {
            return InitializeSqlManagement(sqlServerInstance, userName, password, WMIProviderArchitecture.x32);
        }
    }
}
