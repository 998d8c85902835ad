using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EllaVanLib
{
    public static class HelpFuncs
    {
        /// <summary>A copy of a serializable object and of all it holds.</summary>
        public static T DeepCopy<T>(T source)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
