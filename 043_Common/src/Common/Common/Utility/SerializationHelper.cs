/*
 * XmlSerializer helpers that save objects to files, load them back, render them as strings and
 * hash their XML form with SHA-1. Saving uses FileMode.Create, which replaces any existing file.
 * Loading opens the file read-only and throws if the file is missing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.IO.Compression;


using System.Security.Cryptography;

namespace UAVR.Common.Helpers
{
    public static class SerializationHelper
    {
         public static void Obj2XmlFile<T>(T obj, string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (FileStream s = new FileStream(filename, FileMode.Create))
                serializer.Serialize(s, obj);
        }

        /// <summary>
        /// Used when the type is known only at run time.
        /// </summary>
        public static void Obj2XmlFile(object obj, Type type, string filename)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            using (FileStream s = new FileStream(filename, FileMode.Create))
                serializer.Serialize(s, obj);
        }

        public static T XmlFile2Obj<T>(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (FileStream s = new FileStream(filename, FileMode.Open, FileAccess.Read))
                return (T)serializer.Deserialize(s);
        }

        public static byte[] GetXmlContentHash<T>(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream s = new MemoryStream())
            {
                serializer.Serialize(s, obj);
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                // Serialize leaves the stream at its end; without this rewind the hash would cover
                // no bytes.
                s.Seek(0, SeekOrigin.Begin);
                return sha1.ComputeHash(s);
            }
           
        }

        public static string Obj2XmlStr<T>(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // Writing to a StringWriter makes the XML declaration name UTF-16 as the encoding.
            using (StringWriter s = new StringWriter())
            {
                serializer.Serialize(s, obj);
                return s.ToString();
            }
        }
    }


}
