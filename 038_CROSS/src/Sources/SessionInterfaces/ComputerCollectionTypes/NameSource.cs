using System;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// A source that is one name (a computer, a share, an instance).
    /// </summary>
    [Serializable]
    public abstract class NameSource : SharedObjectSource
    {
        private string name = String.Empty;

        protected NameSource()
        {
        }

        protected NameSource(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>How the name is to be entered.</summary>
        public virtual string Hint
        {
            get { return String.Empty; }
        }

        public override bool Equals(object other)
        {
            if (other != null && other.GetType() == this.GetType())
                return String.Equals(name, ((NameSource)other).Name, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }

    public partial class SQLInstanceSource
    {
        public SQLInstanceSource()
        {
        }

        public SQLInstanceSource(string name)
            : base(name)
        {
        }
    }

    public partial class WindowsFileShareSource
    {
        public WindowsFileShareSource()
        {
        }

        public WindowsFileShareSource(string name)
            : base(name)
        {
        }
    }
}
