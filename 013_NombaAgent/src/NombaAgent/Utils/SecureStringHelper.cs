/*
 * Copies each character of a plain string into a new, still writable SecureString, which the
 * caller owns and disposes.
 */
using System.Security;

public static class SecureStringHelper
{
    public static SecureString ToSecureString(string value)
    {
        SecureString result = new SecureString();
        foreach (char c in value.ToCharArray())
        {
            result.AppendChar(c);
        }
        return result;
    }
}
