/*
 * Declares native calls for renaming, opening and closing registry keys, plus a counted UTF-16
 * string struct that carries the new name to NtRenameKey. NtRenameKey returns an NTSTATUS, which
 * LsaNtStatusToWinError turns into a Win32 code. RegOpenKeyEx returns a Win32 code directly, and
 * the handle it gives is released with RegCloseKey.
 */
using System;
using System.Runtime.InteropServices;

public static class RegistryNative
{
    [StructLayout(LayoutKind.Sequential)]
    public struct UnicodeString
    {
        public ushort length;
        public ushort maximumLength;
        public IntPtr buffer;

        /// <summary>
        /// Lengths are byte counts, and the maximum includes a terminator, so 'abc' gives 6 and 8.
        /// Each Assign allocates unmanaged memory, and Free must release it.
        /// </summary>
        public void Assign(string s)
        {
            buffer = Marshal.StringToHGlobalUni(s);
            length = (ushort)(s.Length * 2);
            maximumLength = (ushort)((s.Length + 1) * 2);
        }

        public override string ToString()
        {
            return Marshal.PtrToStringUni(buffer, length / 2);
        }

        public void Free()
        {
            if (buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(buffer);
            }
            buffer = IntPtr.Zero;
            length = 0;
            maximumLength = 0;
        }
    }

    [DllImport("ntdll.dll")]
    public static extern uint NtRenameKey(IntPtr KeyHandle, ref UnicodeString NewName);

    [DllImport("advapi32.dll")]
    public static extern uint LsaNtStatusToWinError(uint status);

    #region Registry
    [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
    public static extern int RegOpenKeyEx(
    IntPtr hKey,
    string subKey,
    uint options,
    int sam,
    out IntPtr phkResult);

    [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
    public static extern int RegCloseKey(
        IntPtr hKey);
    #endregion
}
