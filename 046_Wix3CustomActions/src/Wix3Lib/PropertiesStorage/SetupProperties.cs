using System;
using System.Collections.Generic;

namespace Wix3Lib.PropertiesStorage
{
    /// <summary>
    /// Simple "PropertiesStorage.SetupProperties" class to store all assembly property
    /// </summary>
    [Serializable]
    public sealed class SetupProperties
    {
        /// <summary>
        /// Values returns this dictionary itself, so callers can add or change entries directly.
        /// </summary>
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        /// <summary>
        /// property uses to get value from "m_values" dictionary
        /// </summary>
        public Dictionary<string, string> Values
        {
            get { return m_values; }
        }

        /// <summary>
        /// to get property value by key
        /// </summary>
        public string this[string key]
        {
            // A missing key reads as an empty string instead of throwing. A null key still throws
            // from ContainsKey.
            get { return Values.ContainsKey(key) ? Values[key] : string.Empty; }
        }
    }
}
