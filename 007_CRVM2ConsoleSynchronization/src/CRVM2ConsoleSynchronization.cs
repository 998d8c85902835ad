/*
 * Resolves integer ids to strings kept in encrypted form in an embedded manifest resource, caching
 * each result; ResourceText uses it to get the base name for its ResourceManager. On the first
 * miss, LookupString opens the resource and reads a header that picks either one shared key or a
 * key per entry, and it also reads the assembly's public key token. For each id it seeks to an
 * offset derived from the id and reads the entry. Redirect entries send it on to another id. Other
 * entries are decrypted by PayloadDecryptor, may be masked with the token, may be expanded by
 * Unpack, and are then decoded as one byte or two bytes per character. A state integer, changed by
 * checks on the caller's stack frame, decides whether the token mask is applied and whether the
 * decoded text is kept or replaced by a hex string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringTable
{
    /// <summary>
    /// Stays open from the first lookup until the cache holds 14 entries; null means the next miss
    /// reopens the resource.
    /// </summary>
    static BinaryReader reader;
    /// <summary>
    /// Set when the header gives a nonzero length; every entry is then decrypted with these same
    /// bytes.
    /// </summary>
    static byte[] sharedKey;
    /// <summary>
    /// Per-entry key length used when there is no shared key; -1 means each entry stores its own
    /// length.
    /// </summary>
    static short keyLength;
    /// <summary>
    /// Built up by XOR while the resource is opened and compared later with fixed values, so it
    /// decides both the token mask and whether the decoded text is kept.
    /// </summary>
    static int state;
    static byte[] publicKeyToken;
    static readonly Dictionary<int, string> cache = new Dictionary<int, string>(14);

    #region String Resolver
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static String LookupString(int id)
    {
        // Locking on the cache serialises every lookup, so the shared reader position and static
        // fields are never used by two threads at once.
        lock (cache)
        {
            // The loop repeats only after a redirect entry replaces id; the cache is checked again
            // for the new id.
            while (true)
            {
                String ret;
                if (cache.TryGetValue(id, out ret))
                {
                    return ret;
                }

                if (reader == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    state = 1610370;
                    Stream stream = assembly.GetManifestResourceStream("\u2009\u2007\u2001\u2006\u2004\u2006\u200A\u2004\u2001\u2001\u2008\u2006");
                    int depth = 1;
                    // Skipping one frame makes frame 0 the method that called LookupString.
                    StackTrace trace = new StackTrace(depth, false);
                    state ^= 6470 | depth;
                    depth -= 1;
                    StackFrame frame = trace.GetFrame(depth);
                    MethodBase method = frame == null ? null : frame.GetMethod();
                    state ^= depth + 128;
                    Type declaringType = (object)method == null ? null : method.DeclaringType;
                    if (frame == null)
                        state ^= 219315;
                    // The caller counts as suspicious when its declaring type is
                    // RuntimeMethodHandle or cannot be found; each outcome flips different bits of
                    // state.
                    bool suspicious = (object)declaringType == (object)typeof(RuntimeMethodHandle);
                    state ^= 160;
                    if (!suspicious)
                    {
                        suspicious = (object)declaringType == null;
                        if (suspicious)
                            state ^= 219283;
                    }
                    if (suspicious == (trace != null))
                        state ^= 32;
                    state ^= 6502 | (depth + 1);

                    reader = new BinaryReader(stream);
                    // After the XOR, a zero length means per-entry keys and a key-length short
                    // follows; any other value is the byte count of the shared key.
                    short headerLength = (short)(reader.ReadInt16() ^ 19479);
                    if (headerLength == 0)
                        keyLength = (short)(reader.ReadInt16() ^ 18678);
                    else
                        sharedKey = reader.ReadBytes(headerLength);

                    AssemblyName name;
                    // If GetName throws, FullName is parsed into an AssemblyName so the token can
                    // still be read.
                    try
                    { name = assembly.GetName(); }
                    catch { name = new AssemblyName(assembly.FullName); }
                    publicKeyToken = name.GetPublicKeyToken();

                    if ((publicKeyToken != null) && (publicKeyToken.Length == 0))
                        publicKeyToken = null;
                    state = (state & 268435314) ^ 6788;
                }

                // The id XORed with a constant is the byte offset of the entry in the stream, so
                // ids are not indexes.
                int offset = id ^ 1410549529;
                reader.BaseStream.Position = offset;

                byte[] key;
                short length;
                if (sharedKey != null)
                    key = sharedKey;
                else
                {
                    if (keyLength == -1)
                        length = (short)((reader.ReadInt16() ^ 28224) ^ offset);
                    else
                        length = keyLength;
                    if (length == 0)
                        key = null;
                    else
                        key = reader.ReadBytes(length);
                }

                // The size word is unmasked with the offset and constants; -2 marks a redirect
                // whose next four bytes encode another id.
                int size = (reader.ReadInt32() ^ offset) ^ (118596208 ^ -1079089721);
                if (size == -2)
                {
                    byte[] redirect = reader.ReadBytes(4);
                    // The bytes are combined from most to least significant in the order 1, 3, 0,
                    // 2 and then XORed to give the next id.
                    id = ((redirect[2]) | (redirect[3] << 16) | (redirect[0] << 8) | (redirect[1] << 24)) ^ 1195391049;
                    continue;
                }
                // highest bit marks one byte per character
                bool isAscii = ((size & int.MinValue) != 0);
                // next-highest bit marks packed data
                bool packed = ((size & 0x40000000) != 0);
                // The two flag bits are cleared, leaving a 30-bit count of encrypted bytes.
                size &= 0x3fffffff;

                byte[] data = PayloadDecryptor.Decrypt(key, reader.ReadBytes(size));

                // Each byte is XORed with token byte index&7 rotated left by 3 bits. For example,
                // 0x81 becomes 0x0C.
                if ((publicKeyToken != null) == (state == 1607814))
                {
                    for (int index = 0; index < size; index++)
                    {
                        byte tokenByte = publicKeyToken[index & 7];
                        tokenByte = (byte)((tokenByte << 3) | (tokenByte >> 5));
                        data[index] = (byte)(data[index] ^ tokenByte);
                    }
                }

                int check = state - 12;
                byte[] text;
                int textLength;
                if (!packed)
                {
                    text = data;
                    textLength = size;
                }
                else
                {
                    // Packed data starts with the expanded length, built from bytes 1, 0, 3, 2 in
                    // order from most to least significant; Unpack fills text from byte 4 on.
                    textLength = (((data[2]) | (data[0] << 16)) | (data[3] << 8)) | (data[1] << 24);
                    text = new byte[textLength];
                    Unpack(data, 4, text);
                }

                if (isAscii && (check == 1607802))
                {
                    char[] chars = new char[textLength];
                    for (int index = 0; index < textLength; index++)
                    {
                        chars[index] = (char)text[index];
                    }
                    ret = new string(chars);
                }
                else
                {
                    // Encoding.Unicode is UTF-16 little-endian, so two bytes make one character.
                    ret = Encoding.Unicode.GetString(text, 0, text.Length);
                }

                check += (127 + (check & 3)) << 5;
                // If check does not reach the expected value, the text is replaced by a hex string
                // built from id, size and check.
                if (check != 1611930)
                    ret = ((id + size) ^ 936568 ^ (check & 1293)).ToString("X");

                ret = string.Intern(ret);
                // After a redirect the result is cached under the final id, not the id first
                // passed in.
                cache.Add(id, ret);
                // At 14 entries the reader and keys are released; any later miss reopens the
                // resource and reads it again.
                if (cache.Count == 14)
                {
                    reader.Close();
                    reader = null;
                    publicKeyToken = null;
                    sharedKey = null;
                }

                return ret;
            }
        }
    }

    /// <summary>
    /// Back-reference decoder: each flag byte governs the next eight items. A set bit means a
    /// two-byte copy from earlier output and a clear bit means a literal byte. Returns -1 if a
    /// reference points before the start, otherwise 0 once target is full.
    /// </summary>
    static int Unpack(byte[] source, int index, byte[] target)
    {
        int written = 0, flags = 0, mask = 0x80;
        int length = target.Length;

        while (written < length)
        {
            // mask starts at 0x80, so the first shift reaches 0x100 and loads a flag byte; its
            // bits are then used from low to high.
            mask = mask << 1;
            if (mask == 0x100)
            {
                mask = 1;
                flags = source[index++];
            }

            if ((flags & mask) != 0)
            {
                // Count is the top six bits of the first byte plus 3, and distance is the low 10
                // bits of both bytes. For example, 0x08 0x05 gives count 5 and distance 5.
                int count = (source[index] >> 2) + 3;
                int distance = ((source[index] << 8) | source[index + 1]) & 0x3ff;
                index += 2;
                int from = written - distance;
                if (from < 0)
                {
                    return -1;
                }

                // Copying byte by byte lets a copy overlap its own output, so distance 1 repeats
                // the last byte count times; it also stops at the end of target.
                while (((count = count - 1) >= 0) && (written < length))
                {
                    target[written++] = target[from++];
                }
            }
            else
            {
                target[written++] = source[index++];
            }
        }
        return 0;
    }
    #endregion
}

/// <summary>
/// Lazily creates a ResourceManager whose base name comes from StringTable, and stores a culture
/// that callers can set and read.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
sealed class ResourceText
{
    static global::System.Resources.ResourceManager resourceMan = null;
    static global::System.Globalization.CultureInfo resourceCulture = null;

    internal static global::System.Resources.ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.LookupString(1410549041), typeof(ResourceText).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    internal static global::System.Globalization.CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
}

/// <summary>
/// Decodes in place. Key bytes 0 to 2 seed the state, and each output byte is the input XORed with
/// key byte 1, with the previous input byte plus 3, and with one byte from a linear congruential
/// generator.
/// </summary>
static class PayloadDecryptor
{
    public static byte[] Decrypt(byte[] t, byte[] util)
    {
        byte m = t[1];
        int x = util.Length;
        // Starting chain value: for length 5 and t[1] = 0 it is 16 ^ 7 = 23; it also adds n<<3 to
        // the generator seed.
        byte n = (byte)((x + 11) ^ (m + 7));
        uint k = ((uint)t[0] | (((uint)t[2]) << 8)) + (((uint)n) << 3);
        ushort o = 0;
        for (int i = 0; i < x; i++)
        {
            if ((i & 1) == 0)
            {
                // The step wraps modulo 2^32 through uint overflow; its upper 16 bits supply the
                // low byte for even i and the high byte for the following odd i.
                k = (k * 214013U) + 2531011U;
                o = (ushort)(k >> 0x10);
            }
            byte o0 = (byte)o;
            o >>= 8;
            byte u = util[i];
            util[i] = (byte)(u ^ m ^ (n + 3) ^ o0);
            // The chain carries the undecoded input byte, so decoding any byte depends on the byte
            // before it.
            n = u;
        }
        return util;
    }
}
