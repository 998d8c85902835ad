/*
 * Maps integer identifiers to strings stored in encoded form in an embedded resource of the
 * executing assembly. On first use, GetString opens the resource and reads a header that holds
 * either one shared key or a rule for per-entry keys. Each lookup then seeks to a position derived
 * from the identifier, reads a key and a flagged length, and decrypts the bytes with
 * BufferDecryptor. It may then apply a further XOR with the assembly's public key token, may
 * decompress, and decodes the text as one byte per char or as UTF-16. Results are interned and
 * cached under a lock, and a running state value, updated while the caller's frame is inspected,
 * gates several decoding steps.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;

#pragma warning disable 1591

internal static class StringTable {
    private static BinaryReader reader;
    private static Byte[] keyBuffer;
    private static Int16 keyLength;
    private static Int32 state;
    private static Byte[] publicKeyToken;
    private static readonly Dictionary<Int32, String> cache = new Dictionary<Int32, String>(32);

    /// <summary>
    /// The whole lookup runs under the cache lock, so only one thread at a time touches the shared
    /// reader, key and state fields.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] internal static String GetString(Int32 numString) {
        lock(cache) {
            while(true) {
                // Check if we have the string cached
                String result;
                if(cache.TryGetValue(numString, out result)) return result;
                // reader is null on the first call and again after the reader has been released,
                // so this setup block can run more than once.
                if(reader == null) {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    state = 1610370;
                    Stream resourceStream = executingAssembly.GetManifestResourceStream("\u2001\u200B\u2000\u2006\u2004\u2008\u2003\u2009\u200B");
                    // The stack is captured without this frame, so frame 0 is the caller of
                    // GetString. A missing frame, or a declaring type that is null or
                    // RuntimeMethodHandle, changes state.
                    StackTrace stack = new StackTrace(1, false);
                    state ^= 6471;
                    StackFrame callingFrame = stack.GetFrame(0);
                    MethodBase callingMethod = callingFrame != null ? callingFrame.GetMethod() : null;
                    state ^= 128;
                    Type declaringType = callingMethod != null ? callingMethod.DeclaringType : null;
                    if(callingFrame == null) state ^= 219315;
                    Boolean runtimeCaller = declaringType == typeof(RuntimeMethodHandle);
                    state ^= 160;
                    if(!runtimeCaller) {
                        runtimeCaller = declaringType == null;
                        if(runtimeCaller) state ^= 219283;
                    }
                    if(runtimeCaller == (stack != null)) state ^= 32;
                    state ^= 6503;
                    reader = new BinaryReader(resourceStream);
                    // A header of zero means entries carry their own key material, governed by
                    // keyLength. Any other value is the byte count of one key shared by every
                    // entry.
                    Int16 header = (Int16)(reader.ReadInt16() ^ -4949);
                    if(header == 0) keyLength = (Int16)(reader.ReadInt16() ^ -31768);
                    else keyBuffer = reader.ReadBytes(header);
                    AssemblyName assemblyName;
                    try {
                        assemblyName = executingAssembly.GetName();
                    } catch {
                        assemblyName = new AssemblyName(executingAssembly.FullName);
                    }
                    publicKeyToken = assemblyName.GetPublicKeyToken();
                    // An empty token is turned into null so that later checks depend only on
                    // whether the assembly has a token at all.
                    if(publicKeyToken != null && publicKeyToken.Length == 0) publicKeyToken = null;
                    state = (state & 268435314) ^ 6788;
                }
                // Jump to the requested string
                Int32 position = numString ^ -2060407431;
                reader.BaseStream.Position = position;
                Byte[] hashBuffer;
                if(keyBuffer != null) hashBuffer = keyBuffer;
                else {
                    // With keyLength -1, each entry starts with its own key size, and a size of
                    // zero gives a null key.
                    Int16 size = keyLength == -1 ? (Int16)(reader.ReadInt16() ^ 18648 ^ position) : keyLength;
                    hashBuffer = size == 0 ? null : reader.ReadBytes(size);
                }
                // The length word is also mixed with the position, so it reads correctly only at
                // this offset.
                Int32 length = reader.ReadInt32() ^ position ^ (-357240673 ^ -2015202500);
                // A length of -2 marks a redirect. The next four bytes, in a shuffled byte order,
                // give another identifier and the loop repeats. Because numString is overwritten,
                // the result is cached under the target identifier, not the one requested.
                if(length == -2) {
                    Byte[] offs = reader.ReadBytes(4);
                    numString = (offs[2] | offs[3] << 16 | offs[0] << 8 | offs[1] << 24) ^ -1834386339;
                    continue;
                }
                // The top bit marks one-byte characters and the next bit marks compression; the
                // low 30 bits are the byte count.
                Boolean isAnsi = (length & Int32.MinValue) != 0, isCompressed = (length & 0x40000000) != 0;
                length &= 0x3fffffff;
                // Decrypt the string data
                Byte[] encoded = BufferDecryptor.Decrypt(hashBuffer, reader.ReadBytes(length));
                // The token XOR runs when token presence and the state test disagree. Byte i is
                // XORed with token byte i mod 8 rotated left by 3 bits.
                if((publicKeyToken != null) != (state != 1607814)) {
                    for(Int32 i = 0; i < length; ++i) {
                        Byte x = publicKeyToken[i&7]; x=(Byte)(x<<3|x>>5);
                        encoded[i] = (Byte)(encoded[i] ^ x);
                    }
                }
                Int32 check = state - 12, encodedLength = length;
                Byte[] encodedString;
                if(isCompressed) {
                    // A compressed payload begins with its decoded length in four bytes, in a
                    // shuffled order, and decompression starts after them.
                    encodedLength = encoded[2]|encoded[0]<<16|encoded[3]<<8|encoded[1]<<24;
                    encodedString = new Byte[encodedLength];
                    Decompress(encoded, sizeof(Int32), encodedString);
                } else encodedString = encoded;
                // Bytes are widened one per char only when the state check also holds; otherwise
                // they are read as UTF-16 little-endian.
                if(isAnsi && check == 1607802) {
                    Char[] decodedStringBuffer = new Char[encodedLength];
                    for(Int32 i=0; i<encodedLength; ++i) decodedStringBuffer[i] = (Char)encodedString[i];
                    result = new String(decodedStringBuffer);
                } else result = Encoding.Unicode.GetString(encodedString, 0, encodedString.Length);
                check += (127 + (check & 3)) << 5;
                // If the state no longer matches, the text is replaced with a hexadecimal number
                // built from the identifier and the length.
                if(check != 1611930) result = ((numString + length) ^ 936568 ^ (check & 1293)).ToString("X");
                // Store the string in the cache and return
                result = String.Intern(result);
                // cache.Add never meets a duplicate, because every pass of the loop checks the
                // cache under the same lock first.
                cache.Add(numString, result);
                // The reader and keys are released when the cache reaches 32 entries, and a later
                // miss reopens them through the setup block.
                if(cache.Count == 32) {
                    reader.Close();
                    reader = null; publicKeyToken = null; keyBuffer = null;
                }
                return result;
            }
        }
    }

    /// <summary>
    /// LZ-style decoder. It fills decodedData completely from encodedData, starting at dataEnd. It
    /// returns -1 if a back-reference points before the start of the output and 0 otherwise.
    /// </summary>
    private static Int32 Decompress(Byte[] encodedData, Int32 dataEnd, Byte[] decodedData) {
        Int32 dataIndex, flags = dataIndex = 0, flag = 0x80, decodedLength=decodedData.Length;
        while(dataIndex<decodedLength) {
            // advance by one flag bit for each iteration
            if((flag=flag<<1) == 0x100) {
                flag=1; flags=encodedData[dataEnd++];
            }
            // Each bit distinguishes the two cases of either a character or a reference to a pair of an (offset,length)
            if((flags & flag) != 0) {
                // A reference takes two bytes. The top six bits of the first give length minus 3
                // (3 to 66), and the low ten bits of the pair give the distance back (0 to 1023).
                // For example, 0x0D 0x05 gives length 6 and distance 0x105, which is 261.
                Int32 length = (encodedData[dataEnd]>>2) + 3;
                Int32 offset = (encodedData[dataEnd] << 8 | encodedData[dataEnd+1]) & 0x03ff;
                dataEnd+=2;
                Int32 dataSearch = dataIndex-offset;
                if(dataSearch<0) return -1;
                while(--length >= 0 && dataIndex<decodedLength) decodedData[dataIndex++] = decodedData[dataSearch++];
            } else decodedData[dataIndex++] = encodedData[dataEnd++];
        }
        return 0;
    }
}

internal static class BufferDecryptor {
    /// <summary>
    /// Decodes data in place and returns the same array; key must hold at least three bytes.
    /// </summary>
    public static Byte[] Decrypt(Byte[] key, Byte[] data) {
        Byte seed = key[1];
        Int32 length = data.Length;
        // The starting value mixes the data length with the seed, so identical bytes decode
        // differently at different lengths.
        Byte previous = (Byte)((length + 11) ^ (seed + 7));
        UInt32 generator = (key[0] | (UInt32)key[2] << 8) + ((UInt32)previous << 3);
        UInt16 random = 0;
        for(Int32 i = 0; i < length; i++) {
            if((i & 1) == 0) {
                // A linear congruential step; each 16-bit output serves two bytes, low byte first.
                generator = generator * 214013u + 2531011u;
                random = (UInt16)(generator >> 16);
            }
            Byte mask = (Byte)random;
            random >>= 8;
            Byte current = data[i];
            data[i] = (Byte)(current ^ seed ^ (previous + 3) ^ mask);
            // The chain uses the previous encoded byte, not the decoded one, so each byte depends
            // only on the encoded stream and the mask.
            previous = current;
        }
        return data;
    }
}
#pragma warning restore 1591
