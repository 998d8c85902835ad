using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

namespace EllaVan.CommonHelper
{
    /// <summary>
    /// Controller for object serialization/deserialization
    /// </summary>
    /// <typeparam name="SerializeType">Type of serialization.</typeparam>
    public static class XmlSerializeController<SerializeType>
    {
        /// <summary>
        /// Loads object from xml stream.
        /// </summary>
        /// <param name="reader">Context of serialized object.</param>
        public static SerializeType Load(Stream reader)
        {
            // Disposing the XmlTextReader also closes the caller's stream.
            using (var xmlReader = new XmlTextReader(reader))
            {
                return InternalLoad(xmlReader);
            }
        }

        /// <summary>
        /// Loads object from xml text.
        /// </summary>
        /// <param name="xmlText">Context of serialized object.</param>
        public static SerializeType Load(string xmlText)
        {
            using (TextReader reader = new StringReader(xmlText))
            {
                return Load(reader);
            }
        }

        /// <summary>
        /// Loads object from xml stream.
        /// </summary>
        /// <param name="reader">Context of serialized object.</param>
        public static SerializeType Load(TextReader reader)
        {
            using (var xmlReader = new XmlTextReader(reader))
            {
                return InternalLoad(xmlReader);
            }
        }

        /// <summary>
        /// Internal load logic
        /// </summary>
        /// <param name="xmlReader">Reader object</param>
        private static SerializeType InternalLoad(XmlTextReader xmlReader)
        {
            xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
            // With no resolver, external DTDs and entities are not fetched.
            xmlReader.XmlResolver = null;
            var serializer = new XmlSerializer(typeof(SerializeType));
            return (SerializeType)serializer.Deserialize(xmlReader);
        }
        /// <summary>
        /// Serializes object.
        /// </summary>
        /// <param name="writer">Context of serialized object.</param>
        public static void Save(TextWriter writer, SerializeType serializeObject)
        {
            var serializer = new XmlSerializer(typeof(SerializeType));
            serializer.Serialize(writer, serializeObject);
        }

        /// <summary>
        /// Serializes object.
        /// </summary>
        public static string Save(SerializeType serializeObject)
        {
            TextWriter writer = new StringWriter();
            Save(writer, serializeObject);
            // StringWriter reports UTF-16, so the XML declaration says utf-16.
            return writer.ToString();
        }
    }
}
