using System.IO;
using System.Xml.Serialization;
using Configuration;

namespace EllaVan.UAVRProvider
{
    /// <summary>
    /// The provider's configuration of one managed object: the XML text that the console keeps in the provider
    /// reference (ProviderConfiguration), read into a ServerConfiguration and written back.
    /// </summary>
    public class UAVRConfigurator
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ServerConfiguration));

        public ServerConfiguration Configuration { get; private set; }

        public UAVRConfigurator()
        {
            Configuration = new ServerConfiguration();
        }

        public void Load(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                Configuration = new ServerConfiguration();
                return;
            }
            using (var reader = new StringReader(xml))
                Configuration = (ServerConfiguration)serializer.Deserialize(reader);
        }

        public string Save()
        {
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, Configuration);
                return writer.ToString();
            }
        }
    }
}
