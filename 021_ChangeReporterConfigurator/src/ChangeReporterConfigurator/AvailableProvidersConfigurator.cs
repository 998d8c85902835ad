/*
 * Defines the XML-serializable model of the available-features file: a root holding managed object
 * types, each listing the providers that apply to it. Providers carry names, a description and
 * URLs, which come from XML elements. Their managed-object-type GUIDs are not read from XML; they
 * are filled in by code after loading. Lookup helpers find a type by GUID and a provider by Name.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;


namespace EllaVan.ChangeReporterConfigurator
{
	/// <summary>
	/// Clone is used so the merged provider list can gather type GUIDs without changing the
	/// deserialized entries.
	/// </summary>
	public class AvailableProvider: ICloneable
	{
		private string _Name = string.Empty;
        private string _DisplayName = string.Empty;
		private string _Description = string.Empty;
		private string _URL = string.Empty;
        private string _ComURL = string.Empty;
        private string _ReqURL = string.Empty;

		/// <summary>
		/// The list instance is created once and never replaced; the setter below only replaces its
		/// contents.
		/// </summary>
		private List<Guid> _ManagedObjectTypeList = new List<Guid>();

        public AvailableProvider()
		{

		}


        [XmlElement(ElementName = "Name")]
        public string Name
        {
            get {return _Name;}
            set {_Name = value;}
        }

        [XmlElement(ElementName = "DisplayName")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        [XmlElement(ElementName = "Description")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        [XmlElement(ElementName = "URL")]
        public string URL
        {
            get { return _URL; }
            set { _URL = value; }
        }

        [XmlElement(ElementName = "CommercialURL")]
        public string CommercialURL
        {
            get { return _ComURL; }
            set { _ComURL = value; }
        }

        [XmlElement(ElementName = "RequestURL")]
        public string RequestURL
        {
            get { return _ReqURL; }
            set { _ReqURL = value; }
        }

        /// <summary>
        /// The GUID list is excluded from serialization, so it is empty after deserialization until
        /// code adds GUIDs to it.
        /// </summary>
        [XmlIgnore]
        public List<Guid> ManagedObjectTypes
        {
            get { return _ManagedObjectTypeList; }
            // The setter copies value into the existing list. The getter therefore keeps returning
            // the same list object, and an assigned list is never shared. Passing null makes
            // AddRange throw.
            set { _ManagedObjectTypeList.Clear(); _ManagedObjectTypeList.AddRange(value); }
        }

        /// <summary>
        /// Compares by Guid equality against the GUIDs collected for this provider.
        /// </summary>
        public bool SupportsManagedObjectType(Guid managedObjectGuid)
        {
            return this.ManagedObjectTypes.Contains(managedObjectGuid);
        }

        #region ICloneable Members

        /// <summary>
        /// Through the ManagedObjectTypes setter, the clone gets its own list holding the same
        /// GUIDs, not a reference to this instance's list.
        /// </summary>
        public object Clone()
        {
            return new AvailableProvider()
            {
                Name = this.Name,
                DisplayName = this.DisplayName,
                Description = this.Description,
                ManagedObjectTypes = this.ManagedObjectTypes,
                URL = this.URL,
                CommercialURL = this.CommercialURL,
                RequestURL = this.RequestURL
            };
        }

        #endregion
    }


	public class ManagedObjectType
	{
        /// <summary>
        /// Stays null unless set by deserialization or by code, and FindAvailableProvider
        /// dereferences it.
        /// </summary>
        private List<AvailableProvider> _AvailableProviders;
        private string _ManagedObjectTypeGuid = string.Empty;

        public ManagedObjectType()
        {
            
        }

        [XmlElement(ElementName = "ManagedObjectTypeGuid")]
        public string ManagedObjectTypeGuid
        {
            get { return _ManagedObjectTypeGuid; }
            set { _ManagedObjectTypeGuid = value; }
        }

        [XmlArray("AvailableProviders")]
        public List<AvailableProvider> AvailableProviders
        {
            get { return _AvailableProviders; }
            set { _AvailableProviders = value; }
        }

        /// <summary>
        /// Matches on Name, case-sensitively, and returns null when no provider matches.
        /// </summary>
        public AvailableProvider FindAvailableProvider(string name)
        {
            return this.AvailableProviders.Find(
                delegate(AvailableProvider provider)
                {
                    return provider.Name == name;
                }
            );
        }
    }


	/// <summary>
	/// The root element is named AvailableFeatures, so files with any other root element will not
	/// deserialize into this class.
	/// </summary>
	[XmlRoot("AvailableFeatures", Namespace = null, IsNullable = false)]
	public class AvailableProvidersConfiguration
	{
        private List<ManagedObjectType> _ManagedObjectTypes;

		public AvailableProvidersConfiguration()
		{

		}


        [XmlArray("ManagedObjectTypes")]
        public List<ManagedObjectType> ManagedObjectTypes
        {
            get { return _ManagedObjectTypes; }
            set { _ManagedObjectTypes = value; }
        }

        /// <summary>
        /// Parses each entry's GUID string on every comparison. A malformed string throws instead
        /// of being skipped, and the method returns null when no type matches.
        /// </summary>
        public ManagedObjectType FindManagedObjectType(Guid guid)
        {
            return this.ManagedObjectTypes.Find(
                delegate(ManagedObjectType type)
                {
                    return new Guid(type.ManagedObjectTypeGuid) == guid;
                }
            );
        }
	}
}
