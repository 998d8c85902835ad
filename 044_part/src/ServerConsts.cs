/*
 * Exposes fixed storage, provider and product names, and each returns the same literal string.
 */
namespace UavrServer.Interfaces
{
    public class Consts
    {
        public static string SessionStorageSubfolder { get { return @"LogSession"; } }
        public static string ProviderName { get { return @"LogSession"; } }
        public static string ProductCode { get { return @"LogSession"; } }
    }
}
