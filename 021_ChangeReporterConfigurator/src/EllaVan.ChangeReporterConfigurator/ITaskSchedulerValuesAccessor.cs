/*
 * Resolves a schedule account password from one of two sources. A non-empty password from the
 * configuration wins. Otherwise the value kept under a key in LSA storage is read and, if asked,
 * decoded. PasswordInfo records which source supplied the result, and Save writes a password back
 * to that storage, encoded if asked.
 */
using System;
using System.Linq;

namespace EllaVan.ChangeReporterConfigurator
{
    internal static class ScheduleAccountPasswordController
    {
        public enum LoadFrom {Configuration, LegacyStorage}
        /// <summary>
        /// Defaults to Configuration, and InternalLoad switches it to LegacyStorage when storage
        /// yields a non-empty value.
        /// </summary>
        public class PasswordInfo
        {
            public PasswordInfo()
            {
                LoadFrom = ScheduleAccountPasswordController.LoadFrom.Configuration;
            }
            public string Password { get; set; }
            public LoadFrom LoadFrom { get; set; }
        }
        public static string Load(string key, string accountPassword, bool decode)
        {
            return InternalLoad(key, accountPassword, decode).Password;
        }
        public static PasswordInfo LoadPassword(string key, string accountPassword, bool decode)
        {            
            return InternalLoad(key, accountPassword, decode);
        }

        /// <summary>
        /// Example: accountPassword "x" returns "x" with source Configuration and never touches
        /// storage, while null or empty falls through to the storage read.
        /// </summary>
        private static PasswordInfo InternalLoad(string key, string accountPassword, bool decode)
        {
            PasswordInfo info = new PasswordInfo();
            info.Password = accountPassword;
            if (!string.IsNullOrEmpty(accountPassword))
            {
                return info;
            }

            string @value = string.Empty;
            try
            {
                @value = LSAStorageController.Load(key);

                if (decode)
                {
                    @value = EllaVanLib.AD_Utils.DecodeString(@value);
                }

                // An empty stored value counts as nothing found, so the source stays Configuration
                // and the password becomes that empty value.
                info.LoadFrom = string.IsNullOrEmpty(@value) ? LoadFrom.Configuration : LoadFrom.LegacyStorage;
                info.Password = @value;


                System.Diagnostics.Trace.TraceInformation("account password loaded from {0}.", info.LoadFrom.ToString());
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(string.Format("Cannot load the Account password from the LSA. Error: {0}", ex.Message));
            }
            return info;
        }

        /// <summary>
        /// Stores the account password to the Legacy Storage location
        /// </summary>
        /// <param name="encode">false if the password must not be encoded before it is stored</param>
        public static void Save(string key, string accountPassword, bool encode)
        {
            
            if (encode)
            {
                accountPassword = EllaVanLib.AD_Utils.EncodeString(accountPassword);
            }
            LSAStorageController.Save(key, accountPassword);
        }
    }
}
