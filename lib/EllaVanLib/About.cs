using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>
    /// What a product program tells about itself: name, version, edition, web page and support; shown from the About
    /// item that AppendSystemMenu adds to a window's system menu.
    /// </summary>
    public static class About
    {
        private const int ABOUT_MENU_ID = 775;
        private const int MF_STRING = 0x0;
        private const int MF_SEPARATOR = 0x800;

        public static string title = string.Empty;
        public static string version = string.Empty;
        public static string productCode = string.Empty;
        public static string productType = string.Empty;
        public static string url = string.Empty;
        public static string supportEMail = string.Empty;
        public static LicenseHelper licenseHelperInfo;
        public static bool bShowUpdSettingsBtn;
        public static bool IsVisible;

        /// <summary>Takes the name and version from the program's assembly.</summary>
        public static void SetProductInfoByAssembly()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
            title = titleAttribute != null ? titleAttribute.Title : assembly.GetName().Name;
            version = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion ?? assembly.GetName().Version.ToString();
        }

        public static void SetProductTypeAndStatus(LicenseHelper license)
        {
            if (license == null || !license.isFullVersion)
                productType = "Free edition";
            else
                productType = license.IsEval() ? "Evaluation" : (license.licenseExpired ? "Licence expired" : "Full version");
        }

        public static void SetUrlsDefault(string productPage)
        {
            url = "https://www.ellavan.com/" + productPage;
        }

        public static void SetTechSupportDefault()
        {
            supportEMail = "support@ellavan.com";
        }

        public static void SetCheckLicenseInfo(LicenseHelper license)
        {
            licenseHelperInfo = license;
        }

        public static void Show()
        {
            if (!IsVisible)
                return;
            MessageBox.Show(title + " " + version + Environment.NewLine + productType + Environment.NewLine + url + Environment.NewLine + "Support: " + supportEMail,
                "About " + title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            IsVisible = false;
        }

        /// <summary>Adds the About item to the system menu of a window (Windows only).</summary>
        public static void AppendSystemMenu(int hwnd)
        {
            try
            {
                IntPtr menu = GetSystemMenu(new IntPtr(hwnd), false);
                AppendMenu(menu, MF_SEPARATOR, 0, null);
                AppendMenu(menu, MF_STRING, ABOUT_MENU_ID, "&About " + title + "...");
            }
            catch (TypeLoadException)
            {
                Trace.TraceInformation("This system has no system menu to add the About item to.");
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool AppendMenu(IntPtr hMenu, int uFlags, int uIDNewItem, string lpNewItem);
    }
}
