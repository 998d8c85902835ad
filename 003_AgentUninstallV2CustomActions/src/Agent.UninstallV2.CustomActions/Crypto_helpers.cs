/// <summary>
/// Scrambles data in place and returns the same array. Each byte is XORed with key[1], with the
/// previous input byte plus 3, and with one byte from a linear congruential generator seeded from
/// key[0], key[2] and the length. Each generator step yields two mask bytes. The key needs at least
/// three bytes.
/// </summary>
static class ByteScrambler
{
    public static byte[] Scramble(byte[] key, byte[] data)
    {
        byte keyByte = key[1];
        int length = data.Length;
        byte previous = (byte)(length + 11 ^ keyByte + 7);
        uint seed = (uint)((key[0]) | (key[2] << 8)) + ((uint)previous << 3);
        ushort random = 0;

        for (int i = 0; i < length; i++)
        {
            if ((i & 1) == 0)
            {
                // Update on even one.
                seed = seed * 0x0343FD + 0x269EC3;
                random = (ushort)(seed >> 16);
            }
            byte mask = (byte)random;
            random >>= 8;
            byte current = data[i];
            data[i] = (byte)(current ^ keyByte ^ previous + 3 ^ mask);
            previous = current;
        }
        return data;
    }
}
