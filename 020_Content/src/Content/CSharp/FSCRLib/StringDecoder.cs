/*
 * Turns integer ids into strings stored in an embedded resource and caches them. Each id is XORed
 * into a stream offset. The record at that offset holds an optional key, a size word with flag
 * bits, and encrypted bytes that ByteDecryptor restores. The bytes may then be XORed with the
 * assembly's public key token and decompressed. A size marker of -2 redirects to another id, and
 * the loop continues until it reaches a real record. Results are interned and cached under a lock;
 * after 471 entries the reader and keys are released, and a later miss reopens the resource.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringDecoder {
    /// <summary>
    /// Sized to 471, the same count at which DecodeString releases the reader and keys.
    /// </summary>
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(471);
    private static BinaryReader reader;
    private static byte[] sharedKey;
    private static short defaultKeyLength;
    private static int state;
    private static byte[] publicKeyToken;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string DecodeString(int id) {
        // The whole lookup, including stream positioning, runs under this lock because the reader,
        // its position, the keys and state are all shared static fields.
        lock (cache) {
            while (true) {
                string value;
                if (cache.TryGetValue(id, out value))
                    return value;

                if (reader == null) {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    state = 1610370;
                    Stream stream = assembly.GetManifestResourceStream("\u200B\u2004\u2004\u2008\u2002\u2003\u2008\u2009\u2003\u2005");
                    int frameIndex = 1;
                    // The immediate caller's frame is inspected. Whether the frame exists, and
                    // whether its declaring type is null or RuntimeMethodHandle, each change
                    // state. State later decides whether the token mask is applied and whether the
                    // decoded text or a hexadecimal fallback is returned.
                    StackTrace stackTrace = new StackTrace(frameIndex, false);
                    state ^= 6470 | frameIndex;
                    frameIndex--;

                    StackFrame frame = stackTrace.GetFrame(frameIndex);
                    MethodBase method = frame == null ? null : frame.GetMethod();
                    state ^= frameIndex + 128;
                    Type declaringType = method == null ? null : method.DeclaringType;
                    if (frame == null)
                        state ^= 219315;

                    bool unexpectedCaller = declaringType == typeof(RuntimeMethodHandle);
                    state ^= 160;
                    if (!unexpectedCaller) {
                        unexpectedCaller = declaringType == null;
                        if (unexpectedCaller)
                            state ^= 219283;
                    }
                    if (unexpectedCaller == (stackTrace != null))
                        state ^= 32;
                    state ^= 6502 | frameIndex + 1;

                    reader = new BinaryReader(stream);
                    // A header of zero means records use either a fixed default key length or
                    // their own per-record length. A nonzero header is the length of a single key
                    // shared by all records.
                    short header = (short)(reader.ReadInt16() ^ unchecked((short)(772013524 ^ -771984658)));
                    if (header == 0)
                        defaultKeyLength = (short)(reader.ReadInt16() ^ 12821);
                    else
                        sharedKey = reader.ReadBytes(header);

                    AssemblyName assemblyName;
                    try {
                        assemblyName = assembly.GetName();
                    }
                    catch {
                        assemblyName = new AssemblyName(assembly.FullName);
                    }
                    // An empty token is stored as null so the mask step later treats it exactly
                    // like having no token.
                    publicKeyToken = assemblyName.GetPublicKeyToken();
                    if (publicKeyToken != null && publicKeyToken.Length == 0)
                        publicKeyToken = null;
                    state = state & 268435314 ^ 6788;
                }

                // The id is XORed with a constant to give the byte offset of its record within the
                // resource stream.
                int offset = id ^ 1412861870;
                reader.BaseStream.Position = offset;

                byte[] key;
                if (sharedKey != null) {
                    key = sharedKey;
                } else {
                    short keyLength;
                    // A default length of -1 means each record starts with its own key length,
                    // which is XORed with the offset. A length of 0 gives no key.
                    if (defaultKeyLength == -1)
                        keyLength = (short)(reader.ReadInt16() ^ -15006 ^ offset);
                    else
                        keyLength = defaultKeyLength;

                    key = keyLength == 0 ? null : reader.ReadBytes(keyLength);
                }

                // The size word is unmasked with the offset and a constant. The value -2 marks a
                // redirect: the next four bytes, in a shuffled order, give a new id, and the loop
                // restarts with it. The result is then cached under the final id, not under the id
                // first requested.
                int size = reader.ReadInt32() ^ offset ^ (2102713 ^ 1587453337);
                if (size == -2) {
                    byte[] redirect = reader.ReadBytes(4);
                    id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -1589544992;
                    continue;
                }

                // The top bit marks one byte per character and the next bit marks compression; the
                // low 30 bits hold the stored length. For example, 0x40000010 is a compressed
                // 16-byte record.
                bool isSingleByte = (size & int.MinValue) != 0;
                bool isCompressed = (size & 0x40000000) != 0;
                size &= 0x3FFFFFFF;

                byte[] data = ByteDecryptor.DecryptBytes(key, reader.ReadBytes(size));
                if ((publicKeyToken != null) != (state != 1607814)) {
                    for (int index = 0; index < size; index++) {
                        // Each byte is XORed with a token byte, cycling through all eight, after
                        // that byte is rotated left by 3 bits. For example, token byte 0x81 gives
                        // the mask 0x0C.
                        byte mask = publicKeyToken[index & 7];
                        mask = (byte)(mask << 3 | mask >> 5);
                        data[index] = (byte)(data[index] ^ mask);
                    }
                }

                int check = state - 12;
                byte[] bytes;
                int count;
                if (!isCompressed) {
                    bytes = data;
                    count = size;
                } else {
                    // A compressed record begins with its uncompressed length in four bytes in a
                    // mixed byte order, and the compressed payload follows them.
                    count = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                    bytes = new byte[count];
                    Decompress(data, 4, bytes);
                }

                // When state has its expected value, single-byte records widen each byte to a
                // char. All other records are read as UTF-16 little-endian.
                if (isSingleByte && check == 1607802) {
                    char[] chars = new char[count];
                    for (int index = 0; index < count; index++) {
                        chars[index] = (char)bytes[index];
                    }
                    value = new string(chars);
                } else {
                    value = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                }

                check += (127 + (check & 3)) << 5;
                // If state differs from its expected value, the returned string is a hexadecimal
                // number derived from the id and size rather than the decoded text.
                if (check != 1611930)
                    value = (id + size ^ 936568 ^ check & 1293).ToString("X");

                value = string.Intern(value);
                cache.Add(id, value);
                // Once the cache holds 471 entries, the stream and keys are released; a later miss
                // rebuilds them through the initialization block above.
                if (cache.Count == 471) {
                    reader.Close();
                    reader = null;
                    publicKeyToken = null;
                    sharedKey = null;
                }
                return value;
            }
        }
    }
    /// <summary>
    /// LZ-style decoder. A flag byte governs the next eight items: a set bit copies a
    /// back-reference and a clear bit copies one literal byte. Output stops once target is full.
    /// </summary>
    private static int Decompress(byte[] source, int offset, byte[] target) {
        int written = 0;
        int flags = 0;
        int bit = 0x80;
        int length = target.Length;
        while (written < length) {
            if ((bit <<= 1) == 0x100) {
                bit = 1;
                flags = source[offset++];
            }
            if ((flags & bit) != 0) {
                // The top six bits of the first byte hold the copy length minus 3, and the low ten
                // bits across both bytes hold the distance. For example, bytes 0x0C 0x05 copy 6
                // bytes from 5 positions back.
                int count = (source[offset] >> 2) + 3;
                int distance = ((source[offset] << 8) | source[offset + 1]) & 0x3FF;
                offset += 2;
                int from = written - distance;
                // A distance reaching before the start of the output ends decoding at once with
                // -1, and the rest of target is not filled.
                if (from < 0)
                    return -1;
                // Copying one byte at a time lets a distance shorter than the length repeat recent
                // output; for example, distance 1 repeats the last byte.
                while (--count >= 0 && written < length) {
                    target[written++] = target[from++];
                }
            } else {
                target[written++] = source[offset++];
            }
        }

        return 0;
    }
}
