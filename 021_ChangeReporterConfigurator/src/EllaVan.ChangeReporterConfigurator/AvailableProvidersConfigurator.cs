/*
 * Reads and writes the available-providers configuration as XML and keeps the most recently
 * deserialized object for callers. Load with no argument opens the configured file read-only with
 * shared read access and deserializes it. Load with a string parses that text instead. Save
 * serializes the held object back to the same file path. The property returns whatever the last
 * successful load produced, so it is null until a load has run.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using EllaVan.ChangeReporterProviderInterfaces;
namespace EllaVan.ChangeReporterConfigurator
{
    /// <summary>
    /// Loads the available providers configuration XML file into the Available Providers Configuration Object.  Allows for accessing and updating the 
    /// Available Providers Configuration Settings.
    /// </summary>
    public class AvailableProvidersConfigurator
    {
        #region Fields
        /// <summary>
        /// Null until a load succeeds, and each load replaces it as a whole rather than merging
        /// into it.
        /// </summary>
        private AvailableProvidersConfiguration _AvailableProvidersConfiguration;
        #endregion Fields

        public AvailableProvidersConfigurator()
        {
        }

        #region Methods
        public void Load()
        {
            LoadAvailableProvidersFromFile();
        }

        public void Load(string content)
        {
            LoadAvailableProviders(content);
        }
        public void Save()
        {
            SaveConfig();
        }
        #endregion Methods
        #region Properties
            public AvailableProvidersConfiguration AvailableFeaturesConfiguration
            {
                get
                {
                    return _AvailableProvidersConfiguration;
                }
            }
        #endregion Properties
        #region Private Methods
        private void LoadAvailableProvidersFromFile()
        {
            using (FileStream fileStream = new FileStream(ConfigurationSettings.EllaVanAvailableProvidersConfigFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                LoadAvailableProviders(fileStream);
            }
        }
        private void LoadAvailableProviders(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AvailableProvidersConfiguration));
            // A zero-length file leaves the configuration loaded earlier untouched, so on a first
            // load the property stays null.
            if (stream.Length > 0)
            {
                _AvailableProvidersConfiguration = (AvailableProvidersConfiguration)serializer.Deserialize(stream);
            }
        }
        private void LoadAvailableProviders(string content)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AvailableProvidersConfiguration));
            // Unlike the file overload, this one has no length check, so the content must be a
            // complete XML document.
            using (TextReader textReader = new StringReader(content))
            {
                _AvailableProvidersConfiguration = (AvailableProvidersConfiguration)serializer.Deserialize(textReader);
            }
        }
        private void SaveConfig()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AvailableProvidersConfiguration));
            // StreamWriter creates the file, or truncates an existing one, so the serialized
            // object replaces the whole file.
            using (TextWriter textWriter = new StreamWriter(ConfigurationSettings.EllaVanAvailableProvidersConfigFilePath))
            {
                serializer.Serialize(textWriter,_AvailableProvidersConfiguration);
            }
        }
        #endregion Private Methods
    }
}
