/*
 * Declares platform calls that open, close and rename registry keys and convert NT status codes to
 * Win32 errors. It also defines a UNICODE_STRING layout whose buffer Assign allocates and Free
 * releases.
 */
using System;
using System.Runtime.InteropServices;

public static class NativeMethods
{
  [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
  public static extern int RegCloseKey(IntPtr hKey);

  [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
  public static extern int RegOpenKeyEx(
    IntPtr hKey,
    string subKey,
    uint ulOptions,
    int samDesired,
    out IntPtr hkResult);

  [DllImport("ntdll.dll")]
  public static extern uint NtRenameKey(IntPtr KeyHandle, ref NativeMethods.UnicodeString NewName);

  [DllImport("advapi32.dll")]
  public static extern uint LsaNtStatusToWinError(uint status);

  public struct UnicodeString
  {
    public ushort Length;
    public ushort MaximumLength;
    public IntPtr Buffer;

    public void Assign(string s)
    {
      this.Buffer = Marshal.StringToHGlobalUni(s);
      // Length and MaximumLength count bytes: for "abc", Length is 6 and MaximumLength 8, the
      // extra two bytes covering the terminator that StringToHGlobalUni writes.
      this.Length = (ushort) (s.Length * 2);
      this.MaximumLength = (ushort) ((s.Length + 1) * 2);
    }

    public override string ToString()
    {
      return Marshal.PtrToStringUni(this.Buffer, this.Length / 2);
    }

    public void Free()
    {
      if (this.Buffer != IntPtr.Zero)
        Marshal.FreeHGlobal(this.Buffer);
      this.Buffer = IntPtr.Zero;
      this.Length = 0;
      this.MaximumLength = 0;
    }
  }
}
