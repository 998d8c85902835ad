using System;
using Microsoft.Win32;

namespace EllaVanLib
{
    /// <summary>
    /// The licence of a product: the licence code registered for it (kept under HKLM\SOFTWARE\EllaVan\Licenses\&lt;product
    /// code&gt;) and what it grants. A licence code is issued by EllaVan and checked by its licence algorithm, which is not
    /// part of this build: no code is taken, so every product runs unlicensed (or as its free edition).
    /// </summary>
    public class LicenseHelper
    {
        private const string LicensesKey = @"SOFTWARE\EllaVan\Licenses";

        private string productCode;
        private string[] productCodes;
        private bool licensed;

        public string productname;
        public string licenseName = string.Empty;
        public string licenseCount = "0";
        public DateTime licenseExpired = DateTime.MinValue;
        public DateTime licenseSupportExpired = DateTime.MinValue;
        public bool isEnterprise;
        public bool isCommercial;
        public bool bIsSupportExpire;
        public bool bShowGUI;
        public string STR_ERR_CANT_ALL_USER_ABOVE_LICENSE_COUNT = "The licence covers {0} servers only; the servers above it are not monitored.";

        public LicenseHelper(string productCode, string productName, string[] productCodes, bool showGui, bool isFullVersion, int majorVersion, int minorVersion)
        {
            this.productCode = productCode;
            this.productname = productName;
            this.productCodes = productCodes;
            this.bShowGUI = showGui;
        }

        public LicenseHelper(string productCode, string productName, string[] productCodes, bool showGui, bool isFullVersion)
            : this(productCode, productName, productCodes, showGui, isFullVersion, 0, 0)
        {
        }

        /// <summary>The code the licence is kept and looked for under (a provider's web code may replace the product code).</summary>
        public string ProductCode
        {
            get { return productCode; }
            set { productCode = value; }
        }

        public bool IsCanceled
        {
            get { return false; }
        }

        public bool IsLicenseExpired
        {
            get { return licensed && licenseExpired <= DateTime.Now; }
        }

        /// <summary>Whether the registered code is of an older licence generation than this version of the product.</summary>
        public bool IsOldLicenseGeneration
        {
            get { return false; }
        }

        /// <summary>Whether the licence of the SQL change reporter (it counts servers) has expired.</summary>
        public bool IsLicenseExpiredSQLCR
        {
            get { return IsLicenseExpired; }
        }

        public bool IsEval()
        {
            return false;
        }

        public int GetDaysLeft()
        {
            return 0;
        }

        /// <summary>The product the registered licence is for; null when no licence is registered.</summary>
        public string GetActiveProduct()
        {
            return licensed ? productCode : null;
        }

        public bool CheckLicense(string productCode, string productName, string[] productCodes, bool showGui)
        {
            this.productCode = productCode;
            this.productname = productName;
            this.productCodes = productCodes;
            return CheckLicense();
        }

        /// <summary>Reads the licence registered for the product and tells whether it is valid.</summary>
        public bool CheckLicense()
        {
            licensed = false;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(LicensesKey + "\\" + productCode))
            {
                if (key == null)
                    return false;
                string code = (string)key.GetValue("Code");
                if (!CheckLicenseCode(productname, (string)key.GetValue("Version"), code, productCodes))
                    return false;
                licensed = true;
                licenseName = (string)key.GetValue("Company", string.Empty);
                licenseCount = key.GetValue("Count", "0").ToString();
            }
            return true;
        }

        /// <summary>
        /// Whether a licence code is valid for one of the product codes. The codes are made and checked by EllaVan's licence
        /// algorithm, which this build lacks, so no code is valid.
        /// </summary>
        public bool CheckLicenseCode(string company, string version, string licenseCode, string[] productCodes)
        {
            return false;
        }

        public void SaveLicenseCode(string productCode, string company, string version, string licenseCode)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LicensesKey + "\\" + productCode))
            {
                key.SetValue("Code", licenseCode);
                key.SetValue("Company", company);
                key.SetValue("Version", version);
            }
        }

        public void DeleteLicense()
        {
            Registry.LocalMachine.DeleteSubKeyTree(LicensesKey + "\\" + productCode, false);
            licensed = false;
        }

        /// <summary>Warns when the support period of the licence has ended.</summary>
        public void ShowSupportExparation()
        {
            if (licensed && bIsSupportExpire)
                System.Windows.Forms.MessageBox.Show(GetOldLicenseGenerationText(false, licenseSupportExpired), productname);
        }

        /// <summary>The reports' note on an expired support contract; nothing while it has not expired.</summary>
        public string GenSupportExpireInfo(string title)
        {
            return licensed && bIsSupportExpire ? "<p class=notice>The support contract of " + title + " has expired.</p>" : string.Empty;
        }

        /// <summary>The address of the page that tells how to get a licence code of this generation.</summary>
        public static string GetOldLicenseGenerationText(bool forService, string pagePart)
        {
            return "www.ellavan.com/" + pagePart + (forService ? "/service" : string.Empty);
        }

        public static string GetOldLicenseGenerationText(bool forService, DateTime supportExpired)
        {
            return string.Format("The licence code was issued for an earlier version of the product; its support ended on {0:d}. Request a new licence code for this version{1}.",
                supportExpired, forService ? " and restart the service" : string.Empty);
        }
    }
}
