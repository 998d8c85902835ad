namespace CRVM
{
    /// <summary>
    /// Names of the list files and the signs of their lines (the separators follow the snapshot lines of the exporter).
    /// </summary>
    internal static class crvm
    {
        public const string objects_list = "crvm_objects.txt";
        public const string StrongFriendly_list = "crvm_friendly.txt";
        public const string omit_list = "crvm_omit.txt";
        public const string DependentProps_list = "crvm_dependent.txt";
        public const string black_list_type = "\\crvm_blacklist_types.txt";
        public const string black_list = "\\crvm_blacklist.txt";
        public const string white_list = "\\crvm_whitelist.txt";
        public const string separator = ";";
        public const string replace = "=";
        public const string anySym = "*";
        public const string leftBracket = "[";
        public const string rightBracket = "]";
        public const string leftPlaceholder = "{";
        public const string rightPlaceholder = "}";
        public const string changeValSign = "%v";
        public const string defaultChangeName = "Property";
    }
}
