/*
 * Reads and writes one provider's SQL retention settings, an enabled flag and a number of days to
 * keep data, through registry-backed database settings keyed by product, product code and value
 * name. Every property read goes to storage. A missing value falls back to the public defaults,
 * and so does any failure while reading or converting it. Equality and hashing compare the values
 * currently stored, not the product or code.
 */
using System;
using EllaVanLib;

namespace EllaVan.ChangeReporterConfigurator
{
    public class SQLRetensionSettings
    {
        private string productCode;
        private string product;
        private string sqlRetensionEnabledRegName = "store_enabled";
        /// <summary>
        /// Returned when the stored flag is missing or cannot be read.
        /// </summary>
        public bool DefaultRetentionEnabled = false;

        private string storeDaysRegName = "store_info";
        /// <summary>
        /// Returned when the stored day count is missing or cannot be read.
        /// </summary>
        public int DefaultStoreDays = 5;

        /// <summary>
        /// конструктор класса
        /// </summary>
        /// <param name="productCode">код провайдера (FC, FSO, EP и т.д.)</param>
        public SQLRetensionSettings(string productCode, string product)
        {
            this.productCode = productCode;
            this.product = product;
        }

        /// <summary>
        /// имя переменной в реестре
        /// </summary>
        public string SQLRetensionEnabledRegName
        {
            get { return sqlRetensionEnabledRegName; }
            set { sqlRetensionEnabledRegName = value; }
        }

        /// <summary>
        /// имя переменной в реестре
        /// </summary>
        public string StoreDaysRegName
        {
            get { return storeDaysRegName; }
            set { storeDaysRegName = value; }
        }

        /// <summary>
        /// сохраняет или загружает из реестра информацию о наличии SQL Retension у провайдера
        /// </summary>
        public bool RetensionEnabled
        {
            get
            {
                bool result;
                try
                {
                    object setting = this.LoadSetting(this.productCode, this.SQLRetensionEnabledRegName);
                    // A stored value that Convert.ToBoolean cannot handle lands in the catch below
                    // and yields the default instead of an error.
                    result = (setting != null) ? Convert.ToBoolean(setting) : DefaultRetentionEnabled;
                }
                catch
                {
                    result = DefaultRetentionEnabled;
                }

                return result;
            }
            set
            {
                // The flag is stored as an int, 1 for true and 0 for false, and read back through
                // Convert.ToBoolean.
                this.SaveSetting(this.productCode, this.SQLRetensionEnabledRegName, Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// сохраняет или загружает из реестра количество дней хранения сессия для SQL Retension
        /// </summary>
        public int StoreDays
        {
            get
            {
                int result;
                try
                {
                    object setting = this.LoadSetting(this.productCode, this.StoreDaysRegName);
                    result = (setting != null) ? Convert.ToInt32(setting) : DefaultStoreDays;
                }
                catch
                {
                    result = DefaultStoreDays;
                }

                return result;
            }
            set
            {
                // Writes are not wrapped in try, so storage errors reach the caller, unlike reads.
                this.SaveSetting(this.productCode, this.StoreDaysRegName, Convert.ToInt32(value));
            }
        }

        private object LoadSetting(string productCode, string settingName)
        {
            return DB_Utils.GetRegistryDBSetting(this.product, productCode, settingName);
        }

        private void SaveSetting(string productCode, string name, object value)
        {
            DB_Utils.SetRegistryDBSetting(this.product, productCode, name, value);
        }

        #region IEquatable overrides
        //не разбивал условия для Equals на два метода, т.к не обнаружил места
        //где был требуется бы ReferenceEquals
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Two instances for different products compare equal when their stored flag and day
            // count match. Each comparison reads storage four times.
            SQLRetensionSettings other = obj as SQLRetensionSettings;
            if (other == null)
                return false;
            else
                return (this.RetensionEnabled == other.RetensionEnabled
                    && this.StoreDays == other.StoreDays);
        }

        public bool Equals(SQLRetensionSettings settings)
        {
            if (settings == null)
                return false;
            else
                return (this.RetensionEnabled == settings.RetensionEnabled && this.StoreDays == settings.StoreDays);
        }

        public override int GetHashCode()
        {
            // Example: enabled with 5 days gives 1 ^ 5 = 4, and disabled with 4 days gives 0 ^ 4 =
            // 4. Both hash alike, and Equals then tells them apart.
            return (this.RetensionEnabled ? 1 : 0) ^ this.StoreDays;
        }

        #endregion
    }
}
