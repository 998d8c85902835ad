/*
 * A serializable alert rule. It holds a name, a description, enabled and send-alert flags, admin
 * addresses, including and excluding filters, recipients and an alert template. Rules compare
 * equal by name, ignoring case. Clone makes a deep copy by serializing the rule to memory with
 * BinaryFormatter and reading it back. The back-reference to the owning RuleCollection is marked
 * NonSerialized, so clones and binary-deserialized rules start without it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EllaVan.ChangeReporterRealTime
{
	[Serializable]
	public class Rule<FilterType, AlertTemplateType> : ICloneable, IEquatable<Rule<FilterType, AlertTemplateType>>
		where FilterType : IFilter
		where AlertTemplateType : ICustomAlertTemplate
	{
		[NonSerialized]
		[XmlIgnore]
		private RuleCollection<FilterType, AlertTemplateType> _ruleCollection;

		/// <summary>
		/// A new rule takes its name and description from resource strings. It starts enabled, uses
		/// the default admin and has the RealTimeAlerts type, while SendAlerts starts false.
		/// </summary>
		private string _name = Resources2.GetText38();
		private string _description = Resources2.GetText37();
        private bool _sendAlerts;
		private bool _useDefaultAdmin = true;
		private List<string> _adminEmails = new List<string>();
		private bool _enabled = true;
		private RuleType _type = RuleType.RealTimeAlerts;
		private List<FilterType> _includingFilters = new List<FilterType>();
		private List<FilterType> _excludingFilters = new List<FilterType>();
        private List<RecipientConfiguration<AlertTemplateType>> _recipients = new List<RecipientConfiguration<AlertTemplateType>>();
        private AlertTemplateType _customTemplate;

		/// <summary>
		/// The template type needs a public parameterless constructor. Unlike in
		/// RecipientConfiguration, a failure here is not caught.
		/// </summary>
		public Rule()
		{
            AlertTemplate = Activator.CreateInstance<AlertTemplateType>();
		}

		[XmlIgnore]
        public RuleCollection<FilterType, AlertTemplateType> RuleCollection
        {
            get { return _ruleCollection; }
            set { _ruleCollection = value; }
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public List<String> AdminEmails
        {
            get { return _adminEmails; }
            set { _adminEmails = value; }
        }
        
        public RuleType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public List<FilterType> IncludingFilters
		{
			get { return _includingFilters; }
			set { _includingFilters = value; }
		}

        public List<FilterType> ExcludingFilters
		{
			get { return _excludingFilters; }
			set { _excludingFilters = value; }
		}
		
		public bool UseDefaultAdmin
		{
			get { return _useDefaultAdmin; }
			set { _useDefaultAdmin = value; }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

        public bool SendAlerts
        {
            get { return _sendAlerts; }
            set { _sendAlerts = value; }
        }

        public AlertTemplateType AlertTemplate
        {
            get { return _customTemplate; }
            set { _customTemplate = value; }
        }

        public List<RecipientConfiguration<AlertTemplateType>> Recipients
        {
            get { return _recipients; }
            set { _recipients = value; }
        }

		#region IEquatable<Rule<FilterType,AlertTemplateType>> Members

		/// <summary>
		/// Example: 'Alert' and 'ALERT' match. A null other, or an empty name on either side, gives
		/// false, even when a rule with an empty name is compared with itself.
		/// </summary>
		public bool Equals(Rule<FilterType, AlertTemplateType> other)
		{
			if (other == null || String.IsNullOrEmpty(other.Name) || String.IsNullOrEmpty(Name))
			{
				return false;
			}
			
			return Name.Equals(other.Name, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Every serialized field, filters, recipients and template included, must be of a
		/// serializable type, or Serialize throws. The result shares no lists with the source.
		/// </summary>
		public object Clone()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
			  new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			bf.Serialize(ms, this);
			ms.Position = 0;
			object new_obj = bf.Deserialize(ms);
			ms.Close();
			return new_obj;
		}

		#endregion
	}
}
