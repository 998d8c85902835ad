/*
 * Reads and writes a private string value stored under a key through LSA_Utils. Each call creates
 * a new helper for the key, so nothing is cached between calls.
 */
using EllaVanLib;

namespace EllaVan.ChangeReporterConfigurator
{
    public static class LSAStorageController
    {
        public static string Load(string key)
        {
            LSA_Utils lsaUtils = new LSA_Utils(key);
            return lsaUtils.ReadPrivateData();
        }

        public static void Save(string key, string value)
        {
            LSA_Utils lsaUtils = new LSA_Utils(key);
            lsaUtils.SavePrivateData(value);
        }
    }
}
