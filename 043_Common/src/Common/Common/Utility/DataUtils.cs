/*
 * Provides equality helpers for byte arrays and serialized objects. IsEqualSerialized
 * binary-serializes both objects and compares the resulting bytes with ByteArrayEqual.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;



namespace UAVR.Common
{
    public static class DataUtils
    {
        /// <summary>
        /// Arrays of different lengths are unequal without entering the byte loop, and a null
        /// argument throws NullReferenceException.
        /// </summary>
        public static bool ByteArrayEqual(byte[] a1, byte[] a2)
        {
            if (a1.Length != a2.Length)
                return false;
            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != a2[i])
                    return false;
            }
            return true;
        }

        public static bool IsEqualSerialized(object a, object b)
        {
            using (MemoryStream s1 = new MemoryStream())
            {
                // BinaryFormatter needs both objects' types to be serializable, or Serialize
                // throws.
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(s1, a);
                using (MemoryStream s2 = new MemoryStream())
                {
                    formatter.Serialize(s2, b);
                    return ByteArrayEqual(s1.ToArray(), s2.ToArray());
                }
            }
        }
    }

}
