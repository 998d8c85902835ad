/*
 * Opens a shared SqlConnection with up to three attempts. It first closes a Broken connection and
 * does nothing if the connection is already open.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Data.SqlClient;
using sessioninterfaces.SRSConfigurationReporting.TemeoutManagement;

namespace sessioninterfaces.SRSConfigurationReporting
{
    public class TimeoutOpenSqlConnection:IOpenConnectionOperation
    {
        private SqlConnection connection;
        private TimeoutSqlConnectionRegistryReader connectionTimeout = new TimeoutSqlConnectionRegistryReader();

        public TimeoutOpenSqlConnection( SqlConnection connection)
        {
            this.connection = connection;
        }

        public void Open()
        {
            int attemptCounter = 3;
            // Read once per Open call, so a settings change takes effect from the next call.
            int connTmng = this.connectionTimeout.ConnectionTimeout;
            while (true)
            {
                try
                {
                    if (connection.State.Equals(System.Data.ConnectionState.Broken))
                        connection.Close();

                    if (connection.State.Equals(System.Data.ConnectionState.Closed))
                        connection.Open();
                }
                catch (Exception e)
                {
                    attemptCounter--;
                    Trace.TraceError("Exception on openning SqlConnection, exception {0}, message {1}, attempt counter {2}", e.GetType(), e.Message, attemptCounter);
                    if (e is SqlException)
                        Trace.TraceError("SQLException {0}", ((SqlException)e).Number);

                    // The counter goes 2, 1, 0 and throws on the third failure. With the default
                    // 10000 ms, that means two pauses, 20 seconds in total, before the error
                    // surfaces.
                    if ( attemptCounter <= 0 )
                        throw e;

                    // A zero or negative setting retries without waiting.
                    if (connTmng > 0)
                        Thread.Sleep(connTmng);

                    continue;
                }
                break;
            }
        }
    }
}
