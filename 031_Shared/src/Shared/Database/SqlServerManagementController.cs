/*
 * Makes sure a SQL Server instance accepts TCP/IP connections, asking the user first. It connects
 * through SqlServerWMIManagement, trying the x64 WMI provider and falling back to x32 when that
 * provider is reported unavailable. It then reads whether TCP/IP is enabled. If it is not, and the
 * user answers Yes in a message box, it enables TCP/IP and restarts the SQL Server service.
 * Failures reach the caller as a message string, not an exception, while
 * WaitForRemoteConnectionsAllowed separately polls a caller-supplied check with pauses.
 */
using System;
using EllaVan.SqlWizard.SharedData.Database.SqlServerManagement;
using System.Windows.Forms;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.SharedData.Constants;
using System.Threading;

namespace EllaVan.SqlWizard.SharedData.Database
{
    public class SqlServerManagementController
    {
        /// <summary>
        /// Probe supplied by the caller. It returns true when the awaited condition holds and may
        /// throw SqlException.
        /// </summary>
        public delegate bool CheckRemoteConnections();

        public string CheckAllowRemoteConnectionsSqlServerSettings( IWin32Window owner, string caption, string sqlServerName )
        {
            return CheckAllowRemoteConnectionsSqlServerSettings( owner, caption, sqlServerName, string.Empty, string.Empty );
        }

        /// <summary>
        /// Returns an empty string when TCP/IP was already on, when the user declines, or after
        /// enabling it; any exception becomes its Message. The wait cursor is shown during the work
        /// and restored on both paths.
        /// </summary>
        public string CheckAllowRemoteConnectionsSqlServerSettings( IWin32Window owner, string caption, string sqlServerName, string userName, string password )
        {
            string serverName;
            string result = string.Empty;
            Cursor customCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                serverName = sqlServerName;

                this.CheckAllowRemoteConnectionsSqlServerSettingsCore( owner, caption, serverName, userName, password );
            }
            catch( Exception ex )
            {
                Cursor.Current = customCursor;
                result = ex.Message;
            }
            finally
            {
                Cursor.Current = customCursor;
            }

            return result;
        }

        /// <summary>
        /// Enabling comes before the restart because the protocol change only takes effect once the
        /// service restarts. The prompt shows the server and service names reported by smc, not the
        /// name passed in.
        /// </summary>
        private void CheckAllowRemoteConnectionsSqlServerSettingsCore( IWin32Window owner, string caption, string sqlServerName, string userName, string password )
        {
            string server = sqlServerName;

            ISqlServerManagement smc = GetSMC( server, userName, password );

            bool isEnabled = smc.IsServerProtocolEnabled( ServerProtocolType.TCPIP );

            if( isEnabled )
                return;

            if( !ShowQuestionForEnablingSqlServerSettings( owner, caption, smc.ServerName, smc.SqlServiceDisplayName ) )
                return;

            bool flag = true;

            smc.EnableServerProtocol( ServerProtocolType.TCPIP, flag );

            smc.RestartSqlServerService();
        }

        /// <summary>
        /// Only WMIProviderNotAvailableException from the x64 attempt triggers the x32 attempt. Any
        /// other exception, and any exception from the x32 attempt, propagates to the caller.
        /// </summary>
        private ISqlServerManagement GetSMC( string sqlServerName, string userName, string password )
        {
            ISqlServerManagement smc = null;
            try
            {
                smc = ConnectToServer_x64( sqlServerName, userName, password );
            }
            catch( WMIProviderNotAvailableException )
            {
                smc = ConnectToServer_x32( sqlServerName, userName, password );
            }

            return smc;
        }

        private bool SQLServerRemoteConnectionsNotConfiguredException( System.Data.SqlClient.SqlException ex )
        {
            // Returns true only for error numbers 10054 and 233. WaitForRemoteConnectionsAllowed
            // retries on these numbers and rethrows every other SqlException.
            if( ex.Number == 10054 )
            {
                return true;
            }

            if( ex.Number == 233 )
            {
                return true;
            }

            return false;
        }

        public void WaitForRemoteConnectionsAllowed( CheckRemoteConnections func )
        {
            // Calls func up to five times and stops at the first true. After each false result or
            // tolerated exception it sleeps 2 seconds, including after the fifth attempt. Five
            // failures therefore take about 10 seconds of sleep and then return normally, with no
            // sign of failure.
            for( int i = 5; i > 0; i-- )
            {
                try
                {
                    var result = func();

                    if( result )
                        break;
                }
                catch( System.Data.SqlClient.SqlException ex )
                {
                    if( !SQLServerRemoteConnectionsNotConfiguredException( ex ) )
                    {
                        throw;
                    }
                }

                Thread.Sleep( 2000 );
            }
        }

        private bool ShowQuestionForEnablingSqlServerSettings( IWin32Window owner, string caption, string sqlServerName, string sqlServiceDisplayName )
        {
            string question = string.Format( SqlServerManagementResources.SqlServerRemoteConnectionsNotConfigured, sqlServerName, sqlServiceDisplayName );
            DialogResult result = MessageBox.Show( owner, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question );

            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Sets the provider architecture, connects with the given credentials, then checks
        /// provider availability. GetSMC depends on an exception from this sequence to decide
        /// whether to try x32.
        /// </summary>
        private ISqlServerManagement ConnectToServer( string sqlServerName, string userName, string password, WMIProviderArchitecture providerArchitecture )
        {
            ISqlServerManagement smc = new SqlServerWMIManagement();

            smc.ProviderArchitecture = providerArchitecture;

            smc.Connect( sqlServerName, userName, password );

            smc.CheckWMIProviderAvailability();

            return smc;
        }

        private ISqlServerManagement ConnectToServer_x64( string sqlServerName, string userName, string password )
        {
            return ConnectToServer( sqlServerName, userName, password, WMIProviderArchitecture.x64 );
        }

        private ISqlServerManagement ConnectToServer_x32( string sqlServerName, string userName, string password )
        {
            return ConnectToServer( sqlServerName, userName, password, WMIProviderArchitecture.x32 );
        }
    }
}
