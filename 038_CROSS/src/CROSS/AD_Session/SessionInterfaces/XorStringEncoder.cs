/*
 * Reversibly masks strings. Encode XORs each character with a one-byte key, then encodes the
 * result as UTF-8 and then Base64, and Decode undoes these steps in reverse. Null or empty input
 * returns an empty string both ways.
 */
using System;

namespace sessioninterfaces
{
    public static class XorStringEncoder
    {
        private static readonly byte _key = 45;
        public static string Encode(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            char[] arrayChar = toXorArray(str.ToCharArray());

            byte[] arrayByte = System.Text.Encoding.UTF8.GetBytes(arrayChar);

            return Convert.ToBase64String(arrayByte);

        }

        public static string Decode(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            byte[] arrayByte = Convert.FromBase64String(str);

            char[] arrayChar = toXorArray(System.Text.Encoding.UTF8.GetChars(arrayByte));

            string result = new string(arrayChar);
            return result;
        }

        /// <summary>
        /// Changes the passed array in place and returns it. XOR with the same key is its own
        /// inverse, so one routine serves both directions.
        /// </summary>
        private static char[] toXorArray(char[] source)
        {
            for (int i = 0; i < source.Length; i++)
            {
                source[i] = Convert.ToChar(source[i] ^ _key);
            }

            return source;
        }
    }
}
