using System.Diagnostics;
using System.Net;

namespace EllaVanLib
{
    /// <summary>
    /// The online update check of a product program and the version line of its reports. No update service is here:
    /// the check only notes that it was skipped.
    /// </summary>
    public class Updater
    {
        private readonly string title;
        private readonly string productCode;
        private readonly string version;

        public Updater(string title, string productCode, string version, string productId)
        {
            this.title = title;
            this.productCode = productCode;
            this.version = version;
        }

        /// <summary>Starts the update check; a product whose support has expired gets no updates.</summary>
        public void StartUpdate(LicenseHelper license, bool topmost)
        {
            if (license != null && license.licenseSupportExpired)
                return;
            Trace.TraceInformation("{0} {1} ({2}): no update service is reachable; the update check is skipped.", title, version, productCode);
        }

        /// <summary>The line of a report that names the product and version that wrote it.</summary>
        public static string GenerateUpdateInfo(string title, string productCode, string version, string productId)
        {
            return string.Format("<p class=footer>{0} {1} ({2})</p>", WebUtility.HtmlEncode(title), WebUtility.HtmlEncode(version), productCode);
        }
    }
}
