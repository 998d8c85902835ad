using System.Xml.Serialization;

namespace EllaVan.ComputerCollectionCRProviderType
{
	public class SharedObject
	{
		private string _name = string.Empty;
		private string _type = string.Empty;

		public SharedObject() {}

		/// <summary>
		/// The element names fix the XML format, so renaming the properties does not change
		/// serialized data.
		/// </summary>
		[XmlElement(ElementName = "Name")]
		public string Name
		{
		  get { return _name; }
		  set { _name = value; }
		}

		[XmlElement(ElementName = "Type")]
		public string Type
		{
		  get { return _type; }
		  set { _type = value; }
		}

		/// <summary>Whether every provider audits the object (file shares and cluster virtual servers are the file server providers' own).</summary>
		public bool IsLocal()
		{
			// Uses exact, case-sensitive string comparison. The default empty type therefore
			// counts as local.
			return _type != ComputerCollectionConfiguration.strTypeShare && _type != ComputerCollectionConfiguration.strTypeClusterVirtualServer;
		}

	}
}
