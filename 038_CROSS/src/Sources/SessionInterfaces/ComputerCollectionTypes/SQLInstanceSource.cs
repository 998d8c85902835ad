/*
 * Names a SQL Server instance as a shared-object source: it is valid only when Name is non-empty,
 * cloning rebuilds it from Name, and Hint gives the server\instance input form.
 */
using System;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public partial class SQLInstanceSource : NameSource
    {
        public override bool Validate(out string str)
        {
            bool valid = !String.IsNullOrEmpty(Name);
            str = valid ? String.Empty : "SQLInstance Name is empty";
            return valid;
        }

        public override object Clone()
        {
            return new SQLInstanceSource(Name);
        }

        public override string Hint
        {
            get { return _hint; }
        }

        public override string SourceTypeName
        {
            get { return String.Empty; }
        }

        private static string _hint = "Enter SQL Instance Name in form \n\tmy_server\\instance1";
    }
}
