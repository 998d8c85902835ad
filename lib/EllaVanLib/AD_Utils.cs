using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace EllaVanLib
{
    /// <summary>
    /// Common helpers of the Change Reporter products.
    /// </summary>
    public class AD_Utils
    {
        private const string SessionDateFormat = "yyyy_MM_dd_HH_mm_ss";

        /// <summary>The maker's name that starts the names of the products' tasks.</summary>
        public const string PROGRAM_NAME = "EllaVan ";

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
        /// The name of this machine, as a report or a mail names the server it comes from.
        /// </summary>
        public static string GetServer()
        {
            return Environment.MachineName;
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

        /// <summary>The schedule of a real-time task: every day from midnight, repeated all day every 10 minutes.</summary>
        public static TaskScheduler.DailyTrigger GetRealTimeTrigger()
        {
            return GetRealTimeTrigger(10);
        }

        /// <summary>The schedule of a real-time task: every day from midnight, repeated all day every intervalMinutes.</summary>
        public static TaskScheduler.DailyTrigger GetRealTimeTrigger(int intervalMinutes)
        {
            TaskScheduler.DailyTrigger trigger = new TaskScheduler.DailyTrigger(0, 0);
            trigger.IntervalMinutes = intervalMinutes;
            trigger.DurationMinutes = 24 * 60;
            return trigger;
        }

        public static void Perform_GC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>The date part of a file name: yyyy_MM_dd_HH_mm_ss.</summary>
        public static string ConstructFileName(DateTime time)
        {
            return time.ToString(SessionDateFormat, CultureInfo.InvariantCulture);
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
        /// <summary>
        /// Escapes a value for a snapshot line "name=value;": the signs of the line (; = \ %) and line breaks become
        /// %XX (their hex code), so a line splits on its plain ; and = signs.
        /// </summary>
        public static string EscapeString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            StringBuilder escaped = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == '%' || c == ';' || c == '=' || c == '\\' || c == '\r' || c == '\n')
                    escaped.Append('%').Append(((int)c).ToString("X2"));
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        /// <summary>The value escaped by <see cref="EscapeString"/>.</summary>
        public static string UnescapeString(string text)
        {
            return string.IsNullOrEmpty(text) ? text : Uri.UnescapeDataString(text);
        }

        /// <summary>
        /// The DNS name of a domain and the logon form (DOMAIN\user) of the current user in it; throws when the domain
        /// cannot be reached.
        /// </summary>
        public static void GetDomainParameters(string domainName, ref string fqDomainName, ref string domainLogin)
        {
            using (Domain domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, domainName)))
            {
                fqDomainName = domain.Name;
            }
            domainLogin = domainName + "\\" + Environment.UserName;
        }

        /// <summary>The non-empty lines of a text file, trimmed; none where the file does not exist.</summary>
        public static List<string> LoadTxtToList(string fileName)
        {
            List<string> lines = new List<string>();
            if (File.Exists(fileName))
                foreach (string line in File.ReadAllLines(fileName))
                    if (line.Trim().Length > 0)
                        lines.Add(line.Trim());
            return lines;
        }

        /// <summary>Whether a value matches a pattern with the wildcards * and ? (case does not matter).</summary>
        public static bool IsInWildcards(string value, string pattern)
        {
            return IsInWildcards2(value, pattern, null, false);
        }

        /// <summary>
        /// Whether a value matches a pattern with the wildcards * and ? (case does not matter); the texts the *s matched
        /// are added to the placeholders, in order. With omitBrackets the [ and ] signs count in neither.
        /// </summary>
        public static bool IsInWildcards2(string value, string pattern, List<string> placeholders, bool omitBrackets)
        {
            if (value == null || pattern == null)
                return false;
            if (omitBrackets)
            {
                value = value.Replace("[", string.Empty).Replace("]", string.Empty);
                pattern = pattern.Replace("[", string.Empty).Replace("]", string.Empty);
            }
            string expression = "^" + Regex.Escape(pattern).Replace("\\*", "(.*)").Replace("\\?", ".") + "$";
            Match match = Regex.Match(value, expression, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (match.Success && placeholders != null)
            {
                for (int i = 1; i < match.Groups.Count; i++)
                    placeholders.Add(match.Groups[i].Value);
            }
            return match.Success;
        }

        /// <summary>The report line that names the computer and the time the report was made on.</summary>
        public static string GetServerWhereGeneratedString()
        {
            return Environment.MachineName + " " + DateTime.Now.ToString();
        }

        /// <summary>The encoding of a text file by its byte order mark; the system's ANSI code page without one.</summary>
        public static Encoding DetectEncoding(string fileName)
        {
            byte[] bom = new byte[3];
            int read;
            using (FileStream stream = File.OpenRead(fileName))
                read = stream.Read(bom, 0, 3);
            if (read >= 2 && bom[0] == 0xFF && bom[1] == 0xFE)
                return Encoding.Unicode;
            if (read >= 2 && bom[0] == 0xFE && bom[1] == 0xFF)
                return Encoding.BigEndianUnicode;
            if (read == 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
                return Encoding.UTF8;
            return Encoding.Default;
        }
    }
}
