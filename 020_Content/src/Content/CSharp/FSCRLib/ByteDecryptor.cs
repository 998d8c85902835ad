/// <summary>
/// Restores a byte array in place and returns the same array. Each byte is XORed with three values:
/// the key's second byte, the previous input byte plus 3, and one byte of a linear congruential
/// generator. The generator is seeded from key bytes 0 and 2 and the data length, and it advances
/// once per pair of bytes.
/// </summary>
internal static class ByteDecryptor {
    public static byte[] DecryptBytes(byte[] key, byte[] data) {
        byte seed = key[1];
        int length = data.Length;
        byte previous = unchecked((byte)(length + 11 ^ seed + 7));
        uint state = unchecked((key[0] | ((uint)key[2] << 8)) + ((uint)previous << 3));
        ushort random = 0;
        for (int index = 0; index < length; index++) {
            if ((index & 1) == 0) {
                state = unchecked(state * 214013U + 2531011U);
                random = unchecked((ushort)(state >> 16));
            }
            byte mask = unchecked((byte)random);
            random >>= 8;
            byte current = data[index]; data[index] = unchecked((byte)(current ^ seed ^ previous + 3 ^ mask)); previous = current;
        }
        return data;
    }
}
