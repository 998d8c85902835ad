using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace EllaVan.SqlWizard.SharedData.SRS
{
	[GeneratedCode("wsdl", "2.0.50727.42")]
	[DebuggerStepThrough]
	[Serializable]
	[XmlType(Namespace = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices")]
	public class CatalogItem
	{
		private string idField;

		private string nameField;

		private string pathField;

		private string virtualPathField;

		private ItemTypeEnum typeField;

		private int sizeField;

		private bool sizeFieldSpecified;

		private string descriptionField;

		private bool hiddenField;

		private bool hiddenFieldSpecified;

		private DateTime creationDateField;

		private bool creationDateFieldSpecified;

		private DateTime modifiedDateField;

		private bool modifiedDateFieldSpecified;

		private string createdByField;

		private string modifiedByField;

		private string mimeTypeField;

		private DateTime executionDateField;

		private bool executionDateFieldSpecified;

		public string ID
		{
			get
			{
				return idField;
			}
			set
			{
				idField = value;
			}
		}

		public string Name
		{
			get
			{
				return nameField;
			}
			set
			{
				nameField = value;
			}
		}

		public string Path
		{
			get
			{
				return pathField;
			}
			set
			{
				pathField = value;
			}
		}

		public string VirtualPath
		{
			get
			{
				return virtualPathField;
			}
			set
			{
				virtualPathField = value;
			}
		}

		public ItemTypeEnum Type
		{
			get
			{
				return typeField;
			}
			set
			{
				typeField = value;
			}
		}

		public int Size
		{
			get
			{
				return sizeField;
			}
			set
			{
				sizeField = value;
			}
		}

		[XmlIgnore]
		public bool SizeSpecified
		{
			get
			{
				return sizeFieldSpecified;
			}
			set
			{
				sizeFieldSpecified = value;
			}
		}

		public string Description
		{
			get
			{
				return descriptionField;
			}
			set
			{
				descriptionField = value;
			}
		}

		public bool Hidden
		{
			get
			{
				return hiddenField;
			}
			set
			{
				hiddenField = value;
			}
		}

		[XmlIgnore]
		public bool HiddenSpecified
		{
			get
			{
				return hiddenFieldSpecified;
			}
			set
			{
				hiddenFieldSpecified = value;
			}
		}

		public DateTime CreationDate
		{
			get
			{
				return creationDateField;
			}
			set
			{
				creationDateField = value;
			}
		}

		[XmlIgnore]
		public bool CreationDateSpecified
		{
			get
			{
				return creationDateFieldSpecified;
			}
			set
			{
				creationDateFieldSpecified = value;
			}
		}

		public DateTime ModifiedDate
		{
			get
			{
				return modifiedDateField;
			}
			set
			{
				modifiedDateField = value;
			}
		}

		[XmlIgnore]
		public bool ModifiedDateSpecified
		{
			get
			{
				return modifiedDateFieldSpecified;
			}
			set
			{
				modifiedDateFieldSpecified = value;
			}
		}

		public string CreatedBy
		{
			get
			{
				return createdByField;
			}
			set
			{
				createdByField = value;
			}
		}

		public string ModifiedBy
		{
			get
			{
				return modifiedByField;
			}
			set
			{
				modifiedByField = value;
			}
		}

		public string MimeType
		{
			get
			{
				return mimeTypeField;
			}
			set
			{
				mimeTypeField = value;
			}
		}

		public DateTime ExecutionDate
		{
			get
			{
				return executionDateField;
			}
			set
			{
				executionDateField = value;
			}
		}

		[XmlIgnore]
		public bool ExecutionDateSpecified
		{
			get
			{
				return executionDateFieldSpecified;
			}
			set
			{
				executionDateFieldSpecified = value;
			}
		}
	}
}
