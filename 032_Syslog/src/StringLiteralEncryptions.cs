/*
 * Resolves integer ids to text stored in an embedded resource stream. Each id is XORed into a
 * stream offset, and the record there is unscrambled by PayloadDecoder. It may then be mixed with
 * the assembly's public key token and expanded by Decompress, and is finally read as one-byte
 * characters or UTF-16. Results are interned and cached under a lock. The reader and key state
 * open on the first miss and are released when the cache reaches 220 entries. A caller check feeds
 * integrityState, which gates the token mixing and decides whether the real text or a hex number
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringResolver
{
	private static BinaryReader reader;

	private static byte[] sharedKey;

	private static short keyLength;

	private static int integrityState;

	private static byte[] publicKeyToken;

	/// <summary>
	/// The capacity matches the count at which the reader and key material are released.
	/// </summary>
	private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(220);

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string Lookup(int id)
	{
		// The reader's stream position is shared, so seeking and reading must not interleave
		// across threads.
		lock (cache)
		{
			// The loop repeats only for redirect records, which replace id and seek again.
			while (true)
			{
				string text;
				if (cache.TryGetValue(id, out text))
				{
					return text;
				}
				if (reader == null)
				{
					Assembly executingAssembly = Assembly.GetExecutingAssembly();
					integrityState = 1610370;
					Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("\u2001\u200A\u2005\u2007\u2004\u2004\u2003\u2003\u2006\u200B");
					// Skipping one frame makes frame 0 Lookup's caller; its declaring type, a
					// missing frame or a missing type each flip bits of integrityState.
					StackTrace stackTrace = new StackTrace(1, false);
					integrityState ^= 6470 | 1;
					StackFrame frame = stackTrace.GetFrame(0);
					MethodBase method = frame == null ? null : frame.GetMethod();
					integrityState ^= 128;
					Type callerType = method == null ? null : method.DeclaringType;
					if (frame == null)
					{
						integrityState ^= 219315;
					}
					bool suspicious = callerType == typeof(RuntimeMethodHandle);
					integrityState ^= 160;
					if (!suspicious)
					{
						suspicious = callerType == null;
						if (suspicious)
						{
							integrityState ^= 219283;
						}
					}
					if (suspicious == (stackTrace != null))
					{
						integrityState ^= 32;
					}
					integrityState ^= 6502 | 1;
					reader = new BinaryReader(manifestResourceStream);
					// A zero header means per-record keys whose length follows, or each record
					// carries its own length when that value is -1; a nonzero header is the length
					// of one shared key.
					short keyHeader = (short)(reader.ReadInt16() ^ 6642);
					if (keyHeader == 0)
					{
						keyLength = (short)(reader.ReadInt16() ^ 15025);
					}
					else
					{
						sharedKey = reader.ReadBytes(keyHeader);
					}
					AssemblyName name;
					try
					{
						name = executingAssembly.GetName();
					}
					catch
					{
						name = new AssemblyName(executingAssembly.FullName);
					}
					publicKeyToken = name.GetPublicKeyToken();
					// An empty token becomes null, so when integrityState has its expected value
					// an unsigned assembly skips the token mixing.
					if (publicKeyToken != null && publicKeyToken.Length == 0)
					{
						publicKeyToken = null;
					}
					integrityState = integrityState & 268435314 ^ 6788;
				}
				int position = id ^ -1384264969;
				reader.BaseStream.Position = position;
				byte[] key;
				if (sharedKey != null)
				{
					key = sharedKey;
				}
				else
				{
					short length = keyLength == -1 ? (short)(reader.ReadInt16() ^ 11205 ^ position) : keyLength;
					key = length == 0 ? null : reader.ReadBytes(length);
				}
				// The top bit marks one-byte characters, the next marks compression, the low 30
				// bits give the stored byte count, and -2 marks a redirect.
				int header = reader.ReadInt32() ^ position ^ 1611342406;
				if (header == -2)
				{
					byte[] redirect = reader.ReadBytes(4);
					// Bits 0-7 come from byte 2, 8-15 from byte 0, 16-23 from byte 3 and 24-31
					// from byte 1 before the XOR.
					id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -1611342406;
					continue;
				}
				bool isAnsi = (header & int.MinValue) != 0;
				bool isCompressed = (header & 0x40000000) != 0;
				header &= 0x3FFFFFFF;
				byte[] data = PayloadDecoder.Unscramble(key, reader.ReadBytes(header));
				if ((publicKeyToken != null) != (integrityState != 1607814))
				{
					for (int i = 0; i < header; i++)
					{
						byte b = publicKeyToken[i & 7];
						// Each token byte is rotated left by three: 0x81 becomes 0x0C, and i & 7
						// cycles through the 8 token bytes.
						b = (byte)((b << 3) | (b >> 5));
						data[i] ^= b;
					}
				}
				int check = integrityState - 12;
				byte[] payload;
				int payloadLength;
				if (!isCompressed)
				{
					payload = data;
					payloadLength = header;
				}
				else
				{
					// Compressed records begin with a 4-byte expanded length, and the compressed
					// bytes start at offset 4.
					payloadLength = data[2] | (data[0] << 16) | (data[3] << 8) | (data[1] << 24);
					payload = new byte[payloadLength];
					Decompress(data, 4, payload);
				}
				if (isAnsi && check == 1607802)
				{
					char[] chars = new char[payloadLength];
					for (int j = 0; j < payloadLength; j++)
					{
						chars[j] = (char)payload[j];
					}
					text = new string(chars);
				}
				else
				{
					text = Encoding.Unicode.GetString(payload, 0, payload.Length);
				}
				// If check misses its expected value, the text is replaced by a hex number.
				check += (127 + (check & 3)) << 5;
				if (check != 1611930)
				{
					text = ((id + header) ^ 936568 ^ (check & 1293)).ToString("X");
				}
				text = string.Intern(text);
				cache.Add(id, text);
				// Later misses reopen the stream, because reader is null again.
				if (cache.Count == 220)
				{
					reader.Close();
					reader = null;
					publicKeyToken = null;
					sharedKey = null;
				}
				return text;
			}
		}
	}

	/// <summary>
	/// Each flag byte covers eight items, read low bit first; the starting mask of 128 forces a
	/// flag read on the first pass.
	/// </summary>
	private static int Decompress(byte[] source, int offset, byte[] target)
	{
		int written = 0;
		int flags = 0;
		int mask = 128;
		int length = target.Length;
		while (written < length)
		{
			if ((mask <<= 1) == 256)
			{
				mask = 1;
				flags = source[offset++];
			}
			if ((flags & mask) != 0)
			{
				// Example: bytes 0x09, 0x05 give count 2 + 3 = 5 and distance 0x105 = 261, copied
				// byte by byte so overlapping runs repeat.
				int count = (source[offset] >> 2) + 3;
				int distance = ((source[offset] << 8) | source[offset + 1]) & 1023;
				offset += 2;
				int from = written - distance;
				if (from < 0)
				{
					return -1;
				}
				while (--count >= 0 && written < length)
				{
					target[written++] = target[from++];
				}
			}
			else
			{
				target[written++] = source[offset++];
			}
		}
		return 0;
	}
}

internal static class PayloadDecoder
{
	/// <summary>
	/// Decodes in place and returns the same array, using key bytes 0 to 2.
	/// </summary>
	public static byte[] Unscramble(byte[] key, byte[] data)
	{
		byte salt = key[1];
		int length = data.Length;
		byte previous = (byte)((length + 11) ^ (salt + 7));
		uint seed = (key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
		ushort bits = 0;
		for (int i = 0; i < length; i++)
		{
			if ((i & 1) == 0)
			{
				// One linear congruential step yields 16 bits, whose low byte masks the even index
				// and high byte the odd one.
				seed = seed * 214013u + 2531011u;
				bits = (ushort)(seed >> 16);
			}
			byte mask = (byte)bits;
			bits >>= 8;
			byte current = data[i];
			// Each byte also mixes with the previous ciphertext byte, so the decoding depends on
			// position and order.
			data[i] = (byte)(current ^ salt ^ (previous + 3) ^ mask);
			previous = current;
		}
		return data;
	}
}
