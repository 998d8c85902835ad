/*
 * Returns strings by integer id from an embedded resource stream, and caches each result under a
 * lock. On first use it opens the stream, reads a header giving either a shared key or a per-entry
 * key length, reads the assembly's public key token, and folds several call-stack checks into
 * state. Each lookup seeks to a position derived from the id and reads a size word whose flags
 * mark redirects, single-byte text and compression. It then reverses ByteScrambler, may XOR with
 * the rotated token, decompresses and decodes. Once 42 strings are cached, the reader and key
 * material are released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

static class StringTable
{
    /// <summary>
    /// Open from first use until release; null makes the next cache miss reopen the stream.
    /// </summary>
    static BinaryReader reader;
    static byte[] key;
    /// <summary>
    /// Used only when there is no shared key; the value -1 means each entry stores its own key
    /// length.
    /// </summary>
    static short keyLength;
    /// <summary>
    /// Later steps compare this value with fixed constants to decide on the token XOR and
    /// single-byte decoding, and whether the text or a hex fallback is returned.
    /// </summary>
    static int state;
    static byte[] publicKeyToken;
    /// <summary>
    /// The initial capacity equals the release threshold checked after each insert.
    /// </summary>
    static readonly Dictionary<int, string> cache = new Dictionary<int, string>(42);

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        // All static fields, including the stream position, are read and changed only inside this
        // lock.
        lock (cache)
        {
            // The loop repeats only when an entry redirects to another id, which is then looked up
            // from the cache first.
            while (true)
            {
                string value;
                if (cache.TryGetValue(id, out value))
                    return value;
                if (reader == null)
                {
                    var assembly = Assembly.GetExecutingAssembly();
                    state = 1610370;
                    var stream = assembly.GetManifestResourceStream("\u2007\u2002\u2006\u2005\u2004\u2002\u2007\u2006\u2003\u2006\u200B");
                    int frameIndex = 1;
                    // Skips one frame and inspects the next frame's declaring type. A missing
                    // frame, a null type or RuntimeMethodHandle each XOR a different constant into
                    // state.
                    var trace = new StackTrace(frameIndex, false);
                    state ^= 6470 | frameIndex;
                    frameIndex = frameIndex - 1;
                    var frame = trace.GetFrame(frameIndex);
                    var method = frame == null ? null : frame.GetMethod();
                    state ^= frameIndex + 128;
                    var declaringType = (object)method == null ? null : method.DeclaringType;
                    if (frame == null)
                        state ^= 219315;
                    bool matched = (object)declaringType == (object)typeof(RuntimeMethodHandle);
                    state ^= 160;
                    if (!matched)
                    {
                        matched = (object)declaringType == null;
                        if (matched)
                            state ^= 219283;
                    }
                    if (matched == (trace != null))
                        state ^= 32;
                    state ^= 6502 | frameIndex + 1;
                    reader = new BinaryReader(stream);
                    // After XOR, a zero header means per-entry keys with keyLength read next; any
                    // other value is the byte count of one shared key.
                    short header = (short)(reader.ReadInt16() ^ -5766);
                    if (header == 0)
                    {
                        keyLength = (short)(reader.ReadInt16() ^ 26511);
                    }
                    else
                    {
                        key = reader.ReadBytes(header);
                    }
                    AssemblyName name;
                    try
                    {
                        name = assembly.GetName();
                    }
                    catch
                    {
                        name = new AssemblyName(assembly.FullName);
                    }
                    // An empty token becomes null, so the XOR step below treats the assembly as
                    // having no token.
                    publicKeyToken = name.GetPublicKeyToken();
                    if (publicKeyToken != null && publicKeyToken.Length == 0)
                        publicKeyToken = null;
                    state = state & 268435314 ^ 6788;
                }
                // Example: id 419400637 XOR 419400633 gives position 4.
                int position = id ^ 419400633;
                reader.BaseStream.Position = position;
                byte[] entryKey;
                if (key != null)
                {
                    entryKey = key;
                }
                else
                {
                    short length;
                    if (keyLength == -1)
                        length = (short)(reader.ReadInt16() ^ -9455 ^ position);
                    else
                        length = keyLength;
                    entryKey = length == 0 ? null : reader.ReadBytes(length);
                }
                // The size word is XORed with the position and a constant; the result -2 marks a
                // four-byte redirect.
                int size = reader.ReadInt32() ^ position ^ 1267400025;
                if (size == -2)
                {
                    var redirect = reader.ReadBytes(4);
                    id = 1267400025;
                    // The four bytes are reordered and XORed with -1267400025. Text read after the
                    // redirect is cached under the new id, so the original id reads its redirect
                    // again on every call.
                    id = (redirect[2] | (redirect[3] << 16) | (redirect[0] << 8) | (redirect[1] << 24)) ^ -id;
                    continue;
                }
                // Bit 31 marks single-byte text, bit 30 marks compression, and the low 30 bits
                // give the stored length.
                bool isAnsi = (size & int.MinValue) != 0;
                bool isCompressed = (size & 1073741824) != 0;
                size &= 1073741823;
                var data = ByteScrambler.Scramble(entryKey, reader.ReadBytes(size));
                if ((publicKeyToken != null) == (state == 1607814))
                {
                    for (int index = 0; index < size; ++index)
                    {
                        byte mask = publicKeyToken[index & 7];
                        // Each token byte, chosen by index modulo 8, is rotated left by 3 bits;
                        // for example 0x81 becomes 0x0C.
                        mask = (byte)((mask << 3) | (mask >> 5));
                        data[index] = (byte)(data[index] ^ mask);
                    }
                }
                int check = state - 12;
                byte[] bytes;
                int count;
                if (!isCompressed)
                {
                    bytes = data;
                    count = size;
                }
                else
                {
                    // Compressed data starts with the output length in byte order 1, 0, 3, 2 from
                    // high to low, and the packed body starts at offset 4.
                    count = data[2] | (data[0] << 16) | (data[3] << 8) | (data[1] << 24);
                    bytes = new byte[count];
                    Decompress(data, 4, bytes);
                }
                // Single-byte text maps each byte straight to a char; otherwise the bytes are read
                // as UTF-16 little-endian.
                if (isAnsi && check == 1607802)
                {
                    var chars = new char[count];
                    for (int index = 0; index < count; ++index)
                        chars[index] = (char)bytes[index];
                    value = new string(chars);
                }
                else
                    value = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                // Because + binds tighter than <<, this adds (127 + (check & 3)) << 5.
                check += 127 + (check & 3) << 5;
                if (check != 1611930)
                    value = (id + size ^ 936568 ^ check & 1293).ToString("X");
                // Interning makes equal strings share one instance.
                value = string.Intern(value);
                cache.Add(id, value);
                if (cache.Count == 42)
                {
                    reader.Close();
                    reader = null;
                    publicKeyToken = null;
                    key = null;
                }
                return value;
            }
        }
    }

    /// <summary>
    /// Unpacks one flag byte per eight items, reading from the lowest bit up. A clear bit copies
    /// one literal byte; a set bit reads a two-byte back reference. It returns -1 when a reference
    /// points before the start of the output.
    /// </summary>
    static int Decompress(byte[] source, int offset, byte[] target)
    {
        int written = 0;
        int flags = 0;
        int bit = 128;
        int total = target.Length;
        while (written < total)
        {
            if ((bit <<= 1) == 256)
            {
                bit = 1;
                flags = source[offset++];
            }
            if ((flags & bit) != 0)
            {
                // The top six bits of the first byte give a length of 3 to 66, and the next ten
                // bits give a distance of 0 to 1023. For example, bytes 0x0D 0x05 give length 6
                // and distance 261.
                int count = (source[offset] >> 2) + 3;
                int distance = ((source[offset] << 8) | source[offset + 1]) & 1023;
                offset = offset + 2;

                int from = written - distance;
                if (from < 0)
                    return -1;

                // Copying one byte at a time lets a reference overlap its own output; for example,
                // distance 1 with length 5 repeats the last byte five times.
                while (--count >= 0 && written < total)
                    target[written++] = target[from++];
            }
            else
                target[written++] = source[offset++];
        }
        return 0;
    }
}
