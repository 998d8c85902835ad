/*
 * Supplies connection and operation timeouts from registry values under the product key, with
 * fixed defaults. Each property read queries the registry again, and a missing or non-numeric
 * value falls back to the default.
 */
using System;
using EllaVan.SqlWizard.SharedData.Common;
using System.Diagnostics;
using sessioninterfaces.SRSConfigurationReporting;

namespace EllaVan.SqlWizard.SharedData.Database
{
    public class TimeoutRegistryReader:IDatabaseTimeout
    {
        /// <summary>
        /// Defaults used when the registry has no usable value: 30 for connections and 1800 (30 *
        /// 60) for operations.
        /// </summary>
        private int m_DefaultConnectionTimeout = 30;
        private int m_DefaultOperationTimeout = 30 * 60;

        public TimeoutRegistryReader()
        {
        }
        #region IDatabaseTimeout Members

        public int ConnectionTimeout
        {
            get
            {
                return getTimeoutValue(getTimeoutFromRegistry("ConnectionTimeout"),
                    m_DefaultConnectionTimeout);
            }
        }

        public int OperationTimeout
        {
            get
            {
                return getTimeoutValue(getTimeoutFromRegistry("OperationTimeout"),
                    m_DefaultOperationTimeout);
            }
        }

        #endregion

        /// <summary>
        /// Null gives defaultValue. Otherwise the value's text is parsed as an int. For example,
        /// "45" gives 45 and "abc" gives the default, 30 for connections. The reassignment is
        /// needed because TryParse sets result to 0 on failure.
        /// </summary>
        private int getTimeoutValue(object registryValue, int defaultValue)
        {
            string value;
            int result = defaultValue;

            if (registryValue != null)
            {
                try
                {
                    value = registryValue.ToString();
                    if (!Int32.TryParse(value, out result))
                    {
                        result = defaultValue;
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Invalid timeout registry value {0}", ex.ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Passes the base key, the value name "Timeouts" and the requested name as the section to
        /// GetRegistryDBSetting; the call returns the raw object, or null.
        /// </summary>
        private object getTimeoutFromRegistry(string regSubKey)
        {
            string regBaseKey = "Software\\EllaVan\\SqlWizard";
            string regValue = "Timeouts";
            string regSection = regSubKey;
            return CommonUtils.GetRegistryDBSetting(regBaseKey, regValue, regSection);
        }

    }
}
