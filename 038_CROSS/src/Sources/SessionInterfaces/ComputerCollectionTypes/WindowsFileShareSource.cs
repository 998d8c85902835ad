/*
 * Names a single Windows share by its full UNC path as a shared-object source. Validation only
 * checks that the name is present and begins with two backslashes, cloning rebuilds from Name, and
 * two sources are equal when their names match exactly.
 */
using System;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public partial class WindowsFileShareSource : NameSource
    {
        private static string _hint = "Enter UNC path in form \r\n\\\\FileServer1\\CorporateData";
        public override bool Validate(out string str)
        {
            str = String.Empty;
            if (String.IsNullOrEmpty(Name) || !Name.StartsWith(@"\\"))
            {
                str = "UNC full Path must not be empty or corrupted";
                return false;
            }
            return true;
        }

        public override object Clone()
        {
            return new WindowsFileShareSource(Name);
        }

        public override string Hint
        {
            get { return _hint; }
        }

        public override string SourceTypeName
        {
            get { return String.Empty; }
        }

        public override bool Equals(object other)
        {
            // Ordinal, case-sensitive comparison of the full path, with the exact same type
            // required.
            if (other != null && other.GetType() == this.GetType())
                return String.Equals(Name, ((WindowsFileShareSource)other).Name);
            return false;
        }
    }
}
