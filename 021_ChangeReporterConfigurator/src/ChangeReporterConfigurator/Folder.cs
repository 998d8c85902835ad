using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EllaVan.ChangeReporterConfigurator
{
    /// <summary>
    /// A folder of the console tree: folders and managed objects.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(RootFolder))]
    public class Folder : IComparable<Folder>
    {
        private string _Name = string.Empty;
        private List<Folder> _Folders = new List<Folder>();
        private List<ManagedObject> _ManagedObjects = new List<ManagedObject>();

        public Folder()
        {
        }

        [XmlElement("Name")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public List<Folder> Folders
        {
            get { return _Folders; }
        }

        public List<ManagedObject> ManagedObjects
        {
            get { return _ManagedObjects; }
        }

        public bool IsFolderExists(string name)
        {
            return _Folders.Exists(delegate(Folder folder)
            {
                return string.Equals(folder.Name, name, StringComparison.CurrentCultureIgnoreCase);
            });
        }

        /// <summary>
        /// Releases the managed objects of the folder and of its folders (their provider tasks and settings).
        /// </summary>
        public void Release()
        {
            _Folders.ForEach(delegate(Folder folder) { folder.Release(); });
            _ManagedObjects.ForEach(delegate(ManagedObject managedObject) { managedObject.Release(); });
        }

        internal void Dispose()
        {
            _Folders.ForEach(delegate(Folder folder) { folder.Dispose(); });
            _ManagedObjects.ForEach(delegate(ManagedObject managedObject) { managedObject.Dispose(); });
        }

        public int CompareTo(Folder other)
        {
            return string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }
    }
}
