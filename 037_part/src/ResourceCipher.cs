/// <summary>
/// Decrypts a buffer in place and returns the same array, reading key[0] to key[2], so the key
/// needs at least three bytes; each byte is XORed with key[1], the previous encrypted byte plus 3,
/// and a byte from a linear congruential generator seeded from the key and the length, one step
/// serving two bytes, so 0x1234 yields 0x34 then 0x12.
/// </summary>
internal static class ResourceCipher
{
    public static byte[] Decrypt(byte[] key, byte[] data)
    {
        byte seed = key[1];
        int length = data.Length;
        byte previous = (byte) (length + 11 ^ seed + 7);
        uint generator = (key[0] | (uint) key[2] << 8) + ((uint) previous << 3);
        ushort random = 0;
        for (int index = 0; index < length; index++)
        {
            if ((index & 1) == 0)
            {
                generator = generator * 214013u + 2531011u;
                random = (ushort) (generator >> 16);
            }
            byte mix = (byte) random;
            random >>= 8;
            byte current = data[index];
            data[index] = (byte) (current ^ seed ^ previous + 3 ^ mix);
            previous = current;
        }
        return data;
    }
}
