using System.Security;

namespace UAVR.Common.Impersonation
{
    public static class SecureStringServices
    {
        public static SecureString StringToSecureString(string text)
        {
            SecureString result = new SecureString();
            foreach (char c in text ?? string.Empty)
                result.AppendChar(c);
            result.MakeReadOnly();
            return result;
        }
    }
}
