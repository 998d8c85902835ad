using System;

internal sealed partial class NetServerLister {
    /// <summary>SV_TYPE_* server types of NetServerEnum.</summary>
    [Flags]
    internal enum ServerTypeFilter : uint {
        SvTypeClusterNT = 0x01000000,
        SvTypeClusterVsNT = 0x04000000
    }
}
