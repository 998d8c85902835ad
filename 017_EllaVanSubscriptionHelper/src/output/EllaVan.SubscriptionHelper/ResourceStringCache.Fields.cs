/*
 * Shared static state for ResourceStringCache: a reader, two byte arrays, a shift, an offset, and
 * a dictionary from int to string sized for six entries.
 */
using System.Collections.Generic;
using System.IO;

internal static partial class ResourceStringCache
{
    private static BinaryReader _reader;
    private static byte[] _buffer;
    private static short _keyShift;
    private static int _offset;
    private static byte[] _data;
    private static readonly Dictionary<int, string> _cache = new Dictionary<int, string>(6);
}
