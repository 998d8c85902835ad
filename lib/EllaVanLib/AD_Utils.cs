using System;
using System.Globalization;
using System.IO;

namespace EllaVanLib
{
    /// <summary>
    /// Common helpers of the Change Reporter products.
    /// </summary>
    public class AD_Utils
    {
        private const string SessionDateFormat = "yyyy_MM_dd_HH_mm_ss";

        /// <summary>
        /// Tells whether the product is licensed as the full version. The licence store and its validator are not
        /// part of this build, so no product is full here: every product runs as the free edition.
        /// </summary>
        public static bool IsFullVersion(string productCode)
        {
            return false;
        }

        public static void Perform_GC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Reads the session date from a snapshot file name "[prefix]yyyy_MM_dd_HH_mm_ss[.ext]".
        /// </summary>
        public static DateTime ParseDateTime(string fileName, string prefix)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            if (!string.IsNullOrEmpty(prefix) && name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                name = name.Substring(prefix.Length);
            if (name.Length > SessionDateFormat.Length)
                name = name.Substring(name.Length - SessionDateFormat.Length);

            DateTime result;
            if (DateTime.TryParseExact(name, SessionDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            return File.Exists(fileName) ? File.GetCreationTime(fileName) : DateTime.MinValue;
        }
    }
}
