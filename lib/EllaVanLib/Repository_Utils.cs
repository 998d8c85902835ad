using System;
using System.Globalization;

namespace EllaVanLib
{
    /// <summary>Helpers for the values kept in the snapshots of the change reporters.</summary>
    public static class Repository_Utils
    {
        private static readonly string[] Formats = { "yyyyMMddHHmmss.0Z", "yyyyMMddHHmmss", "yyyy_MM_dd_HH_mm_ss", "o" };

        /// <summary>
        /// A time as a snapshot keeps it (UTC: yyyyMMddHHmmss[.0Z], the session form or ISO 8601) or in the current
        /// culture; no value is DateTime.MinValue, a value that is no time throws FormatException.
        /// </summary>
        public static DateTime ParseDateTime(string value)
        {
            if (string.IsNullOrEmpty(value))
                return DateTime.MinValue;
            DateTime result;
            if (DateTime.TryParseExact(value.Trim(), Formats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result))
                return result;
            return DateTime.Parse(value, CultureInfo.CurrentCulture);
        }
    }
}
