using System.Diagnostics;

namespace EllaVanLib
{
    /// <summary>
    /// The licence of a product program. The licence store and its validator are not part of this build: no licence is
    /// installed, so the check of a full version fails and each product runs as its free edition.
    /// </summary>
    public class LicenseHelper
    {
        private readonly string productId;
        internal readonly bool isFullVersion;
        public bool bShowGUI;
        public bool licenseExpired;
        public bool licenseSupportExpired;
        public bool IsOldLicenseGeneration;

        public LicenseHelper(string productId, string sourceName, string[] productCodes, bool bShowGUI, bool isFullVersion, int majorVersion, int minorVersion)
        {
            this.productId = productId;
            this.bShowGUI = bShowGUI;
            this.isFullVersion = isFullVersion;
        }

        /// <summary>Checks the installed licence of the full version; there is none, so it counts as expired.</summary>
        public bool CheckLicense()
        {
            licenseExpired = true;
            Trace.TraceWarning("No licence of {0} is installed.", productId);
            return false;
        }

        /// <summary>Whether the licence is an evaluation licence; without a licence it is not.</summary>
        public bool IsEval()
        {
            return false;
        }

        /// <summary>The days left of an evaluation licence.</summary>
        public int GetDaysLeft()
        {
            return 0;
        }

        /// <summary>The reports' note on an expired support contract; nothing while it has not expired.</summary>
        public string GenSupportExpireInfo(string title)
        {
            return licenseSupportExpired ? "<p class=notice>The support contract of " + title + " has expired.</p>" : string.Empty;
        }
    }
}
