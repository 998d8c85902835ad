using System.IO;
using System.Xml.Serialization;

namespace SyslogLib
{
    /// <summary>
    /// Writes an object to an XML file and reads it back.
    /// </summary>
    public static class Serializator<T>
    {
        public static void SaveTo(string file, T obj)
        {
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            using (FileStream stream = File.Create(file))
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
        }

        public static T LoadFrom(string file)
        {
            using (FileStream stream = File.OpenRead(file))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
