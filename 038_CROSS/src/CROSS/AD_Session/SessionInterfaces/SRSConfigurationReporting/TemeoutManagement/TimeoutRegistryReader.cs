/*
 * Reads the database connection and operation timeouts from the SRSConfiguration settings under
 * DBConnectionProviderSettings, on every property access. When a setting is missing, it falls back
 * to 600 and 1800.
 */
using System.Diagnostics;
using EllaVanLib;
using sessioninterfaces.SRSConfigurationReporting;

namespace sessioninterfaces.SRSConfigurationReporting.TemeoutManagement
{
    public class TimeoutRegistryReader : IDatabaseTimeout
    {
        private int connectionTimeout = 600;
        private int operationTimeout = 1800;

        public TimeoutRegistryReader()
        {
        }

        public int ConnectionTimeout
        {
            get
            {
                return this.getTimeoutValue(this.getRealTimeoutValue("ConnectionTimeout"), this.connectionTimeout);
            }
        }

        public int OperationTimeout
        {
            get
            {
                return this.getTimeoutValue(this.getRealTimeoutValue("OperationTimeout"),this.operationTimeout);
            }
        }
        /// <summary>
        /// A null setting keeps the default. Otherwise the value's text is parsed, and because
        /// TryParse writes 0 on failure, a value that does not parse yields 0 rather than the
        /// default. For example, "900" gives 900, and null gives 1800 for the operation timeout.
        /// </summary>
        private int getTimeoutValue(object timeout, int defaultValue)
        {
            int result = defaultValue;
            if (timeout != null)
                try
                {
                    string connTmng = timeout.ToString();
                    System.Int32.TryParse(connTmng, out result);
                } catch( System.Exception e)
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
