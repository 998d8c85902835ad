/*
 * Looks up strings by integer id in an embedded resource stream, decrypting them with
 * ResourceCipher, optionally decompressing, converting to text and caching the interned result.
 * The reader, the key material and the state value are opened lazily on the first miss and
 * released after the seventh cached string, so a later miss opens them again. Every call runs
 * under one lock on the cache, which also serializes use of the shared stream position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;


#nullable disable
internal static class ResourceDecoder
{
    private static BinaryReader reader;
    private static byte[] sharedKey;
    /// <summary>
    /// Read only when the header has no shared key; -1 means each entry carries its own key length.
    /// </summary>
    private static short keyLength;
    /// <summary>
    /// Built by a series of XORs during setup; later steps compare it against fixed values to
    /// choose how the text is produced.
    /// </summary>
    private static int state;
    private static byte[] publicKeyToken;
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(7);

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int value)
    {
      lock (ResourceDecoder.cache)
      {
        while (true)
        {
          string cached;
          if (ResourceDecoder.cache.TryGetValue(value, out cached))
            return cached;
          if (ResourceDecoder.reader == null)
          {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            ResourceDecoder.state = 1610370;
            Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("\u2007\u2005\u2003\u2006\u2001\u2001\u2007\u2005\u2004\u200B");
            int frameIndex = 1;
            StackTrace stackTrace = new StackTrace(frameIndex, false);
            ResourceDecoder.state ^= 6470 | frameIndex;
            frameIndex = frameIndex - 1;
            StackFrame frame = stackTrace.GetFrame(frameIndex);
            MethodBase method = frame == null ? null : frame.GetMethod();
            ResourceDecoder.state ^= frameIndex + 128;
            Type declaringType = method == null ? null : method.DeclaringType;
            if (frame == null)
              ResourceDecoder.state ^= 219315;
            bool flag = (object) declaringType == (object) typeof (RuntimeMethodHandle);
            ResourceDecoder.state ^= 160;
            if (!flag)
            {
              flag = (object) declaringType == null;
              if (flag)
                ResourceDecoder.state ^= 219283;
            }
            if (flag == (stackTrace != null))
              ResourceDecoder.state ^= 32;
            ResourceDecoder.state ^= 6502 | (frameIndex + 1);
            ResourceDecoder.reader = new BinaryReader(manifestResourceStream);
            // A header length other than zero means one key shared by all entries; zero means a
            // key length follows instead.
            short headerLength = (short) (ResourceDecoder.reader.ReadInt16() ^ 32285);
            if (headerLength == 0)
              ResourceDecoder.keyLength = (short) (ResourceDecoder.reader.ReadInt16() ^ -14331);
            else
              ResourceDecoder.sharedKey = ResourceDecoder.reader.ReadBytes((int) headerLength);
            AssemblyName assemblyName;
            try
            {
              assemblyName = executingAssembly.GetName();
            }
            catch
            {
              assemblyName = new AssemblyName(executingAssembly.FullName);
            }
            // An empty token is treated as none, so the token XOR step only runs for assemblies
            // that have a token.
            ResourceDecoder.publicKeyToken = assemblyName.GetPublicKeyToken();
            if (ResourceDecoder.publicKeyToken != null && ResourceDecoder.publicKeyToken.Length == 0)
              ResourceDecoder.publicKeyToken = null;
            ResourceDecoder.state = ResourceDecoder.state & 268435314 ^ 6788;
          }
          // The id maps to a byte offset in the stream, and each entry begins at its own offset.
          int position = value ^ 280906163;
          ResourceDecoder.reader.BaseStream.Position = (long) position;
          byte[] key;
          if (ResourceDecoder.sharedKey != null)
          {
            key = ResourceDecoder.sharedKey;
          }
          else
          {
            short count = ResourceDecoder.keyLength == -1 ? (short) (ResourceDecoder.reader.ReadInt16() ^ 31872 ^ position) : ResourceDecoder.keyLength;
            key = count == 0 ? null : ResourceDecoder.reader.ReadBytes((int) count);
          }
          // The value -2 marks a redirect whose next four bytes form another id, which the loop
          // then resolves; any other value packs flags and a length.
          int entryHeader = ResourceDecoder.reader.ReadInt32() ^ position ^ -1435008005;
          if (entryHeader == -2)
          {
            byte[] buffer = ResourceDecoder.reader.ReadBytes(4);
            // The bytes are reordered as [1], [0], [2], [3] from high to low before the XOR.
            value = (buffer[2] | buffer[3] << 16 | buffer[0] << 8 | buffer[1] << 24) ^ 1435008005;
            continue;
          }
          // Bit 31 marks one byte per character and bit 30 marks compressed data; the low 30 bits
          // are the stored byte count.
          bool isAscii = (entryHeader & int.MinValue) != 0;
          bool isCompressed = (entryHeader & 1073741824) != 0;
          entryHeader &= 1073741823;
          byte[] numArray = ResourceCipher.Decrypt(key, ResourceDecoder.reader.ReadBytes(entryHeader));
          if ((ResourceDecoder.publicKeyToken != null) != (ResourceDecoder.state != 1607814))
          {
            for (int index = 0; index < entryHeader; ++index)
            {
              // Each token byte, picked by the index modulo 8, is rotated left by three bits, so
              // 0x81 becomes 0x0C.
              byte tokenByte = ResourceDecoder.publicKeyToken[index & 7];
              tokenByte = (byte) (tokenByte << 3 | tokenByte >> 5);
              numArray[index] = (byte) (numArray[index] ^ tokenByte);
            }
          }
          int check = ResourceDecoder.state - 12;
          byte[] bytes;
          int charCount;
          if (!isCompressed)
          {
            bytes = numArray;
            charCount = entryHeader;
          }
          else
          {
            // Compressed entries start with their decompressed length in four bytes, ordered [1],
            // [0], [3], [2] from high to low; decompression then starts at offset 4.
            charCount = numArray[2] | numArray[0] << 16 | numArray[3] << 8 | numArray[1] << 24;
            bytes = new byte[charCount];
            ResourceDecoder.Decompress(numArray, 4, bytes);
          }
          string str1;
          // Text is widened byte by byte only when the ASCII flag is set and the state check
          // matches; otherwise the bytes are decoded as UTF-16.
          if (isAscii && check == 1607802)
          {
            char[] chars = new char[charCount];
            for (int index = 0; index < charCount; ++index)
              chars[index] = (char) bytes[index];
            str1 = new string(chars);
          }
          else
            str1 = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
          check += 127 + (check & 3) << 5;
          // If the adjusted state differs from the expected value, the result becomes a
          // hexadecimal number computed from the id and the length instead of the decoded text.
          if (check != 1611930)
            str1 = (value + entryHeader ^ 936568 ^ check & 1293).ToString("X");
          string str3 = string.Intern(str1);
          ResourceDecoder.cache.Add(value, str3);
          // When the cache reaches seven entries the stream is closed and the keys are dropped;
          // later calls are answered from the cache unless an id is new.
          if (ResourceDecoder.cache.Count == 7)
          {
            ResourceDecoder.reader.Close();
            ResourceDecoder.reader = null;
            ResourceDecoder.publicKeyToken = null;
            ResourceDecoder.sharedKey = null;
          }
          return str3;
        }
      }
    }

    /// <summary>
    /// Expands a back-reference scheme until target is full; returns -1 if a reference points
    /// before the start of the output, otherwise 0.
    /// </summary>
    private static int Decompress(byte[] source, int offset, byte[] target)
    {
      int written = 0;
      int flags = 0;
      int mask = 128;
      int length = target.Length;
      while (written < length)
      {
        // The mask starts at 128, so the first pass reads a flag byte; each flag byte then governs
        // the next eight items, lowest bit first.
        if ((mask <<= 1) == 256)
        {
          mask = 1;
          flags = (int) source[offset++];
        }
        if ((flags & mask) != 0)
        {
          // A reference takes two bytes: the length is the first byte shifted right by 2, plus 3,
          // and the distance is the low 10 bits of both bytes, so 0x05 0x10 copies 4 bytes from
          // 272 back.
          int count = ((int) source[offset] >> 2) + 3;
          int distance = ((int) source[offset] << 8 | (int) source[offset + 1]) & 1023;
          offset += 2;
          int from = written - distance;
          if (from < 0)
            return -1;
          // Copying forward one byte at a time lets a reference overlap the bytes it is producing,
          // which repeats a short run.
          while (--count >= 0 && written < length)
            target[written++] = target[from++];
        }
        else
          target[written++] = source[offset++];
      }
      return 0;
    }
}
