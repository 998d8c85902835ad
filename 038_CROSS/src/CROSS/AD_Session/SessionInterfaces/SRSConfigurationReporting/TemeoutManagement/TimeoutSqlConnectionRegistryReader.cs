/*
 * Reads the connection timeout from the same ConnectionTimeout setting as TimeoutRegistryReader,
 * but with a default of 10000. TimeoutOpenSqlConnection uses it as the pause in milliseconds
 * between connection attempts.
 */
using System.Diagnostics;
using EllaVanLib;

namespace sessioninterfaces.SRSConfigurationReporting
{
    public class TimeoutSqlConnectionRegistryReader
    {
        private int connectionTimeout = 10000;

        public TimeoutSqlConnectionRegistryReader()
        {
        }

        public int ConnectionTimeout
        {
            get
            {
                return this.getTimeoutValue(this.getRealTimeoutValue("ConnectionTimeout"), this.connectionTimeout);
            }
        }

        /// <summary>
        /// Null keeps 10000. A value that does not parse yields 0, which makes the caller skip its
        /// pause.
        /// </summary>
        private int getTimeoutValue(object timeout, int defaultValue)
        {
            int result = defaultValue;
            if (timeout != null)
                try
                {
                    string connTmng = timeout.ToString();
                    System.Int32.TryParse(connTmng, out result);
                }
                catch (System.Exception e)
                {
                    Trace.TraceWarning("Exception on getting tmeout settings from registry {0}", e.ToString());
                }
            return result;
        }

        private object getRealTimeoutValue(string propertyName)
        {
            return DB_Utils.GetRegistryDBSetting("SRSConfiguration", "DBConnectionProviderSettings", propertyName);
        }
    }
}
