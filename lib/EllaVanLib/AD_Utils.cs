using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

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

        /// <summary>
        /// Encodes a secret (a password) for the registry and the configuration: Base64 of its UTF-16 text.
        /// </summary>
        public static string EncodeString(string text)
        {
            return Convert.ToBase64String(Encoding.Unicode.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// Decodes a secret made by <see cref="EncodeString"/>; nothing stored decodes to an empty string.
        /// </summary>
        public static string DecodeString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return Encoding.Unicode.GetString(Convert.FromBase64String(text));
        }

        /// <summary>
        /// The Unicode form of a server or domain name (an internationalized name given in its ASCII form).
        /// </summary>
        public static string GetUnicName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            try
            {
                return new IdnMapping().GetUnicode(name.Trim());
            }
            catch (ArgumentException)
            {
                return name.Trim();
            }
        }

        /// <summary>
        /// The product version (major and minor) of an assembly's file.
        /// </summary>
        public static void GetProductVersionByAssembly(Assembly assembly, out int major, out int minor)
        {
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);
            major = info.ProductMajorPart;
            minor = info.ProductMinorPart;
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
