/*
 * Six-byte hardware address laid out sequentially for marshalling by value into native structures.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
internal struct HardwareAddress
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public byte[] Octets;

    public HardwareAddress(byte[] octets)
    {
        Octets = octets;
    }
}
