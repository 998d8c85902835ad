using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace EllaVanLib
{
    /// <summary>
    /// XML serialization helpers: objects to XML strings and back, XML strings to and from files.
    /// </summary>
    public static class XmlUtility
    {
        public static T XmlStr2Obj<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static string Obj2XmlStr<T>(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;
            using (StringWriter writer = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
                {
                    serializer.Serialize(xmlWriter, obj);
                }
                return writer.ToString();
            }
        }

        public static bool WriteToFile(string data, string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(path, data, Encoding.UTF8);
            return true;
        }

        public static string ReadFromFile(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
