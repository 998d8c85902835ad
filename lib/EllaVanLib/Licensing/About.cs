using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>
    /// The About box of the product the console shows: its name, version, icon, licence state and the vendor links.
    /// The callers fill the fields (Set*), then Show opens the box.
    /// </summary>
    public static class About
    {
        private const string VendorUrl = "http://www.product.example/";
        private const int ABOUT_MENU_ID = 775;
        private const int MF_STRING = 0x0;
        private const int MF_SEPARATOR = 0x800;

        public static string title = string.Empty;
        public static string version = string.Empty;
        public static string productCode = string.Empty;
        public static Bitmap iconImage;
        public static string orderUrl = string.Empty;
        public static string techSupportUrl = string.Empty;
        public static string licenseStatus = string.Empty;
        public static LicenseHelper licenseHelperInfo;
        public static bool bShowChangeLicenseButton;
        public static bool bShowUpdSettingsBtn;
        /// <summary>The name of the users' column of a program's lists.</summary>
        public static string UsersReportAppName = "Login";
        public static string supportEMail = "support@product.example";
        /// <summary>Set when the user asked for the box (the About item of a program's system menu).</summary>
        public static bool IsVisible;

        /// <summary>Takes the product name and version from the program's assembly.</summary>
        public static void SetProductInfoByAssembly()
        {
            SetProductInfoByAssembly(Assembly.GetEntryAssembly());
        }

        /// <summary>Takes the product name and version from the product's assembly.</summary>
        public static void SetProductInfoByAssembly(Assembly assembly)
        {
            if (assembly == null)
                return;
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            title = product != null ? product.Product : assembly.GetName().Name;
            version = assembly.GetName().Version.ToString();
        }

        public static void SetProductTypeAndStatus(LicenseHelper licenseHelper)
        {
            if (licenseHelper == null)
                licenseStatus = "Unlicensed";
            else if (licenseHelper.isEnterprise)
                licenseStatus = "Enterprise edition";
            else if (licenseHelper.isCommercial)
                licenseStatus = "Commercial edition";
            else
                licenseStatus = string.IsNullOrEmpty(licenseHelper.GetActiveProduct()) ? "Unlicensed" : "Licensed";
        }

        public static void SetUrlsDefault(string orderUrlPart)
        {
            orderUrl = VendorUrl + orderUrlPart;
        }

        public static void SetTechSupportDefault()
        {
            techSupportUrl = VendorUrl + "support";
        }

        public static void SetCheckLicenseInfo(LicenseHelper licenseHelper)
        {
            licenseHelperInfo = licenseHelper;
        }

        public static void Show()
        {
            using (Form box = new Form())
            {
                box.Text = "About " + title;
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.MaximizeBox = box.MinimizeBox = false;
                box.StartPosition = FormStartPosition.CenterParent;
                box.ClientSize = new Size(380, 170);
                box.Controls.Add(new PictureBox { Image = iconImage, Location = new Point(12, 12), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom });
                box.Controls.Add(new Label { Text = title + Environment.NewLine + "Version " + version + Environment.NewLine + licenseStatus, Location = new Point(56, 12), Size = new Size(310, 60) });
                LinkLabel order = new LinkLabel { Text = orderUrl, Location = new Point(56, 80), Size = new Size(310, 18) };
                order.LinkClicked += (sender, e) => Open(orderUrl);
                LinkLabel support = new LinkLabel { Text = techSupportUrl, Location = new Point(56, 100), Size = new Size(310, 18) };
                support.LinkClicked += (sender, e) => Open(techSupportUrl);
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(293, 135) };
                box.Controls.AddRange(new Control[] { order, support, ok });
                box.AcceptButton = ok;
                box.ShowDialog();
            }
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

        private static void Open(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot open {0}: {1}", url, ex.Message);
            }
        }
    }
}
