using System;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// One computer given by its name.
    /// </summary>
    [Serializable]
    public class ComputerNameSource : NameSource
    {
        private static string _hint = "Enter computer name in form \n\tcomputer1 or computer1.domain.com";

        public ComputerNameSource()
        {
        }

        public ComputerNameSource(string name)
            : base(name)
        {
        }

        public override bool Validate(out string str)
        {
            bool valid = !String.IsNullOrEmpty(Name) && Name.Trim().Length > 0;
            str = valid ? String.Empty : "Computer Name is empty";
            return valid;
        }

        public override object Clone()
        {
            return new ComputerNameSource(Name);
        }

        public override string Hint
        {
            get { return _hint; }
        }

        public override string SourceTypeName
        {
            get { return String.Empty; }
        }
    }
}
