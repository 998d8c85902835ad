using System.Collections;

namespace EllaVanLib
{
    /// <summary>
    /// The licence state of each product the console manages (the legacy providers' table, keyed by provider).
    /// </summary>
    public class LicenseHelperNMC
    {
        public static Hashtable htLicInfoAllProducts;
    }
}
