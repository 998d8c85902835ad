using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>
    /// Asks the vendor's web site whether a newer version of a product is out: it answers the update page of the product
    /// code with the latest version number. The check runs on a worker thread; a newer version is offered to the user.
    /// </summary>
    public class Updater
    {
        private const string UpdateUrlFormat = "http://www.product.example/update/{0}.txt";

        private readonly string productName;
        private readonly string updateCode;
        private readonly string version;
        private readonly string productCode;
        private readonly bool silent;

        public Updater()
            : this(string.Empty, string.Empty, string.Empty, string.Empty, true, null)
        {
        }

        public Updater(string productName, string updateCode, string version, string productCode)
            : this(productName, updateCode, version, productCode, false, null)
        {
        }

        public Updater(string productName, string updateCode, string version, string productCode, bool silent, object owner)
        {
            this.productName = productName;
            this.updateCode = updateCode;
            this.version = version;
            this.productCode = productCode;
            this.silent = silent;
        }

        public void StartUpdate(LicenseHelper licenseHelper, bool showNoUpdates)
        {
            Thread thread = new Thread(() => CheckForUpdate(showNoUpdates));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>The key of a product under HKEY_LOCAL_MACHINE: Software\EllaVan\[product].</summary>
        public static string GetKey(string productCode)
        {
            return @"Software\EllaVan\" + productCode;
        }

        /// <summary>Whether the product checks for updates when it starts (the UpdateOn value of its key).</summary>
        public static bool IsUpdateOn(string productCode)
        {
            return Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + GetKey(productCode), "UpdateOn", false));
        }

        /// <summary>The latest version of the product the vendor's site offers; empty when the site does not answer.</summary>
        public string GetUpdateInfo(string productCode, string version)
        {
            try
            {
                using (WebClient client = new WebClient())
                    return client.DownloadString(string.Format(UpdateUrlFormat, Uri.EscapeDataString(productCode))).Trim();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("The update check of {0} failed: {1}", productCode, ex.Message);
                return string.Empty;
            }
        }

        /// <summary>Offers a newer version of the product; the page to download it from, empty when there is none.</summary>
        public string CheckUpdates(string productCode, string version, bool showDialog, bool showNoUpdates, string title)
        {
            string latest = GetUpdateInfo(productCode, version);
            Version current, offered;
            if (!Version.TryParse(version, out current) || !Version.TryParse(latest, out offered) || offered <= current)
            {
                if (showNoUpdates)
                    MessageBox.Show(string.Format("{0} is up to date.", title), title);
                return string.Empty;
            }
            if (showDialog)
                MessageBox.Show(string.Format("{0} {1} is available (installed: {2}).", title, latest, version), title);
            return "http://www.product.example/download/" + productCode;
        }

        /// <summary>The line of a report that names the product and version that wrote it.</summary>
        public static string GenerateUpdateInfo(string title, string productCode, string version, string productId)
        {
            return string.Format("<p class=footer>{0} {1} ({2})</p>", WebUtility.HtmlEncode(title), WebUtility.HtmlEncode(version), productCode);
        }

        private void CheckForUpdate(bool showNoUpdates)
        {
            try
            {
                string latest;
                using (WebClient client = new WebClient())
                    latest = client.DownloadString(string.Format(UpdateUrlFormat, Uri.EscapeDataString(string.IsNullOrEmpty(updateCode) ? productCode : updateCode))).Trim();
                Version current;
                if (Version.TryParse(version, out current) && new Version(latest) > current)
                    MessageBox.Show(string.Format("{0} {1} is available (installed: {2}).", productName, latest, version), productName);
                else if (showNoUpdates && !silent)
                    MessageBox.Show(string.Format("{0} is up to date.", productName), productName);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("The update check of {0} failed: {1}", productName, ex.Message);
            }
        }
    }
}
