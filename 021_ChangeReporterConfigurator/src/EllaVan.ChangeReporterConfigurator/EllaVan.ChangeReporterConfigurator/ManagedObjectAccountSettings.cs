/*
 * Loads and saves a managed object account password through ScheduleAccountPasswordController. The
 * storage key is the SHA-256 hash of the given name. When the FIPS algorithm group policy is in
 * effect, nothing is stored: Load returns the password it was given and Save does nothing. Any
 * exception is traced as a warning. After an error, Load falls back to the password it was given.
 */
using System;
using System.Diagnostics;

namespace EllaVan.ChangeReporterConfigurator
{
    internal static class ManagedObjectAccountPasswordOldStorageAccessor
    {
        public static string Load(string name, string accountPassword)
        {
            try
            {
                if (EllaVanLib.GroupPolicySettingsManager.FipsAlgorithmPolicyUsed)
                    return accountPassword;

                // The hash of the name is used as the key, not the name itself, so Save and Load
                // must receive the same name to find the same entry.
                var computerNameHash = EllaVanLib.Crypto.Hash.SHA256(name);
                return ScheduleAccountPasswordController.Load(computerNameHash, accountPassword, true);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(string.Format("Cannot load the Managed Object Account password from the LSA. Error: {0}", ex.Message));
            }
            return accountPassword;
        }

        public static void Save(string name, string accountPassword)
        {
            try
            {
                if (EllaVanLib.GroupPolicySettingsManager.FipsAlgorithmPolicyUsed)
                    return;

                var computerNameHash = EllaVanLib.Crypto.Hash.SHA256(name);
                ScheduleAccountPasswordController.Save(computerNameHash, accountPassword, true);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(string.Format("Cannot load the Managed Object Account password from the LSA. Error: {0}", ex.Message));
            }
        }
    }
}
