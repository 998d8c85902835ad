/*
 * Describes monitored platforms and keeps a registry of them. Each Platform is identified by its
 * integer ID. PlatformCollection holds a default set built in code, plus user-added platforms
 * merged from an XML file under the common application data folder. Load starts from the defaults,
 * adds each stored platform whose ID is not already present and marks it editable. Save writes
 * back only the editable ones, so built-in entries are never persisted and always come from code;
 * Editable itself is not serialized, which is why Load sets it again.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.IO;
using System.Drawing;

using EllaVanLib;
using System.Collections.Generic;


namespace sessioninterfaces.ComputerCollectionTypes
{
	/// <summary>
	/// Equality and hash code use only ID, so two platforms with different names but the same ID
	/// count as equal, and List&lt;Platform&gt; lookups such as Contains and Remove match by ID.
	/// </summary>
	[Serializable]
	public class Platform
	{
		private string _name;
		private int _id;
		private bool _isSyslog;
		private string _description;
		/// <summary>
		/// Defaults to true, so an instance built through the parameterless constructor, as by the
		/// XML serializer, starts out editable.
		/// </summary>
		private bool _editable = true;

		public Platform()
		{
		}

		public Platform(string name, int id, bool editable, bool isSyslog)
		{
			_name = name;
			_id = id;
			_editable = editable;
			_isSyslog = isSyslog;
			_description = string.Empty;
		}

        public Platform(string name, int id, bool editable, bool isSyslog, string description)
        {
            _name = name;
            _id = id;
            _editable = editable;
            _isSyslog = isSyslog;
            _description = description;
        }
		
        public string Name
		{
			get { return _name;}
			set { _name = value;}
		}

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

		public int ID
		{
			get { return _id;}
			set { _id = value;}
		}

        public System.Drawing.Icon Icon
        {
            get
            {
                // Looks up a resource named after the enum member for this ID; an ID that is not a
                // defined member turns into its number text, and when no resource matches,
                // GetObject returns null and the question-mark icon is used instead.
                System.Drawing.Icon iELLAVAN = (System.Drawing.Icon)sessioninterfaces.Properties.Resources.ResourceManager.GetObject(((PredefinedPlatform)_id).ToString());

                if (iELLAVAN != null)
                   return iELLAVAN;
                
                return sessioninterfaces.Properties.Resources.icon_question;
            }
        }

		/// <summary>
		/// Not written to XML; Load marks every platform read from the file as editable, and Save
		/// uses the flag to pick which platforms to write.
		/// </summary>
		[XmlIgnore]
		public bool Editable
		{
			get { return _editable;}
			set { _editable = value;}
		}

		public bool IsSyslog
		{
			get {return _isSyslog;}
			set {_isSyslog = value;}
		}

        /// <summary>
        /// Null platforms sort after all non-null ones; otherwise platforms are ordered by
        /// ascending ID.
        /// </summary>
        public static int CompareByID(Platform x, Platform y)
        {
            if (x == null && y == null)
                return 0;

            if (x == null && y != null)
                return 1;

            if (x != null && y == null)
                return -1;

            return x.ID.CompareTo(y.ID);  
        }

        /// <summary>
        /// Same null ordering as CompareByID, then ordering by Name using the culture-sensitive
        /// string.CompareTo.
        /// </summary>
        public static int CompareByName(Platform x, Platform y)
        {
            if (x == null && y == null)
                return 0;

            if (x == null && y != null)
                return 1;

            if (x != null && y == null)
                return -1;

            return x.Name.CompareTo(y.Name);  
        }

        /// <summary>
        /// Requires the exact same runtime type, so an instance of a subclass never equals a
        /// Platform with the same ID.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null || this.GetType() != obj.GetType()) 
                return false; 

            Platform p = (Platform) obj; 
            return (this.ID == p.ID); 
        }
        
        public override int GetHashCode() 
        { 
            return this.ID.GetHashCode(); 
        }  

        /// <summary>
        /// Lets a platform be matched against a PredefinedPlatform value by comparing its ID with
        /// the enum's integer value.
        /// </summary>
        public bool Equals(PredefinedPlatform other)
        {
            return (this.ID == (int)other);
        }

        public override string ToString()
        {
            return this.Name;
        }
	}

    [Serializable]
    public class PlatformCollection
        : ICollection<Platform>
    {
        /// <summary>
        /// Private, so instances come only from DefaulCollection or Load.
        /// </summary>
        private PlatformCollection()
        { 
        }

        /// <summary>
        /// One file shared by all users of the machine; it holds only the editable platforms.
        /// </summary>
        private static string FilePath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PlatformCollection.xml");
        private List<Platform> _platforms = new List<Platform>();

        public static PlatformCollection Load()
        {
            // Starts from a fresh default set on each call, so file contents cannot replace a
            // built-in entry with the same ID.
            PlatformCollection ret = DefaulCollection;

            if (File.Exists(FilePath))
            {
                try
                {
                    string str = File.ReadAllText(FilePath);
                    List<Platform> pl = XmlUtility.XmlStr2Obj<List<Platform>>(str);
                    foreach (var item in pl)
                    {
                        // List.Contains uses Platform.Equals, so a stored platform whose ID is
                        // already present is skipped; a name clash alone does not stop it being
                        // added here, unlike Add.
                        if (!ret._platforms.Contains(item))
                        {
                            item.Editable = true;
                            ret._platforms.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A read or parse failure is only traced; the caller still gets the defaults
                    // plus any stored platforms merged before the failure.
                    Trace.TraceError("Unable to load platforms list - {0}", ex.Message);
                }
            }
            return ret;
        }

        public static PlatformCollection DefaulCollection
        {

            get {
                // The collection initializer calls Add for each entry, so a repeated ID or name
                // here would throw; every entry is created non-editable, which keeps it out of
                // Save.
                return new PlatformCollection()
                {
                    new Platform("Active Directory", (int)PredefinedPlatform.ActiveDirectory, false, true),
                    new Platform("SQL Server", (int)PredefinedPlatform.SQLServer, false, true),
                    new Platform("File Server", (int)PredefinedPlatform.WindowsFileServer, false, true),
                    new Platform("Exchange Server", (int)PredefinedPlatform.ExchangeServer, false, false),
                    new Platform("Exchange Mailbox", (int)PredefinedPlatform.ExchangeOnline, false, false),
                    new Platform("SharePoint Farm", (int)PredefinedPlatform.SharePointFarm, false, false),
                    new Platform("VMware vCenter", (int)PredefinedPlatform.VMwarevCenter, false, false),
                    new Platform("VMware ESX", (int)PredefinedPlatform.VMwareESX, false, false),
                    new Platform("HPE Servers", (int)PredefinedPlatform.HPEServers, false, false),
                    new Platform("Dell Servers", (int)PredefinedPlatform.DellServers, false, false),
                    new Platform("SQL Syslog", (int)PredefinedPlatform.SQLSyslog, false, true),
                };
            }
        }

        public void Save()
        {
            try
            {
                // Only editable platforms are written; failures are traced and not rethrown.
                List<Platform> pl = this._platforms.FindAll(p => p.Editable);
                string str = XmlUtility.Obj2XmlStr(pl);
                XmlUtility.WriteToFile(str, FilePath);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unable to save platforms list - {0}", ex.Message);
            }
        }

        public void SortById()
        {
            _platforms.Sort(Platform.CompareByID);
        }

        public void SortByName()
        {
            _platforms.Sort(Platform.CompareByName);
        }

        public Platform this[int ID]
        {
            get
            {
                // Linear scan returning the first platform with this ID; when none matches it
                // throws rather than returning null.
                foreach (var item in _platforms)
                {
                    if (item.ID == ID)
                        return item;
                }

                throw new ArgumentOutOfRangeException(String.Format("Platform with ID {0} is not registered in PlatformInfoCollection", ID.ToString()));
            }
        }

        public Platform this[string name]
        {
            get
            {
                // Linear scan with an exact, case-sensitive name match; throws when no platform
                // has this name.
                foreach (var item in _platforms)
                {
                    if (item.Name == name)
                        return item;
                }

                throw new ArgumentOutOfRangeException(String.Format("Platform with name {0} is not registered in PlatformInfoCollection", name.ToString()));
            }
        }

        #region ICollection<Platform> Members

        public void Add(Platform item)
        {
            // Stricter than Load: rejects an item that shares either the ID or the name with any
            // existing platform.
            if (Contains(item))
            {
                throw new Exception("Platform with that ID or Name already exists");
            }
            _platforms.Add(item);
        }

        public void Clear()
        {
            _platforms.Clear();
        }

        public bool Contains(Platform item)
        {
            foreach (var innerItem in _platforms)
            {
                if (item.ID == innerItem.ID || item.Name == innerItem.Name)
                    return true;
            }

            return false;
        }

        public void CopyTo(Platform[] array, int arrayIndex)
        {
            _platforms.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _platforms.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(Platform item)
        {
            // List.Remove matches through Platform.Equals, so this removes the first platform with
            // the same ID even if its name differs.
            return _platforms.Remove(item);
        }

        #endregion

        #region IEnumerable<Platform> Members

        public IEnumerator<Platform> GetEnumerator()
        {
            return _platforms.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _platforms.GetEnumerator();
        }

        #endregion
    }
}
