using System;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>The plain text of a <see cref="SecureString"/>, for the calls that take a password as text.</summary>
public static class SecureStringConverter
{
    public static string ToUnsecureString(SecureString value)
    {
        IntPtr text = Marshal.SecureStringToGlobalAllocUnicode(value);
        try
        {
            return Marshal.PtrToStringUni(text);
        }
        finally
        {
            Marshal.ZeroFreeGlobalAllocUnicode(text);
        }
    }
}
