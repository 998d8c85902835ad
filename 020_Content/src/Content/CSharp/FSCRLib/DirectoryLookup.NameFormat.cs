internal sealed partial class DirectoryLookup {
    /// <summary>EXTENDED_NAME_FORMAT of secur32 TranslateName.</summary>
    internal enum NameFormat {
        NameFullyQualifiedDN = 1,
        NameDnsDomain = 12
    }
}
