using System;
using System.Collections.Generic;
using System.IO;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// A text file that lists the items (computers, instances), one a line.
    /// </summary>
    [Serializable]
    public class FilePathSource : SharedObjectSource
    {
        private string path = String.Empty;

        public FilePathSource()
        {
        }

        public FilePathSource(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// Reads the items of the file: trimmed lines, without empty lines and without comment lines ('#' or ';')
        /// unless asked for.
        /// </summary>
        public IEnumerable<string> GetItems(bool includeEmptyLines, bool includeComments)
        {
            List<string> items = new List<string>();
            foreach (string line in File.ReadAllLines(path))
            {
                string item = line.Trim();
                if (item.Length == 0 && !includeEmptyLines)
                    continue;
                if ((item.StartsWith("#") || item.StartsWith(";")) && !includeComments)
                    continue;
                items.Add(item);
            }
            return items;
        }

        public override bool Validate(out string str)
        {
            bool valid = !String.IsNullOrEmpty(path) && File.Exists(path);
            str = valid ? String.Empty : String.Format("File '{0}' does not exist", path);
            return valid;
        }

        public override object Clone()
        {
            return new FilePathSource(path);
        }

        public override string SourceTypeName
        {
            get { return String.Empty; }
        }

        public override bool Equals(object other)
        {
            if (other != null && other.GetType() == this.GetType())
                return String.Equals(path, ((FilePathSource)other).Path, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        public override int GetHashCode()
        {
            return path == null ? 0 : path.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return path;
        }
    }
}
