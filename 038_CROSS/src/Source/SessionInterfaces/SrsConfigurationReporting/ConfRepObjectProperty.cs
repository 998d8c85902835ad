namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents the object property for the configuration report.</summary>
	public class ConfRepObjectProperty : IConfRepObjectProperty
	{
		#region Private
		private string _ObjectPropertyName;
		private string _ObjectOriginalPropertyName;
		#endregion

		#region Constructors
		/// <summary>
		/// The original name comes first and the name second, the reverse of the field order.
		/// Swapped arguments still compile.
		/// </summary>
		public ConfRepObjectProperty(string sObjectOriginalPropertyName, string sObjectPropertyName)
		{
			_ObjectPropertyName = sObjectPropertyName;
			_ObjectOriginalPropertyName = sObjectOriginalPropertyName;
		}

		/// <summary>
		/// This leaves the original name null, whereas the parameterless constructor sets both
		/// names to empty.
		/// </summary>
		public ConfRepObjectProperty(string sObjectPropertyName)
		{
			_ObjectPropertyName = sObjectPropertyName;
		}

		public ConfRepObjectProperty()
		{
			_ObjectPropertyName = string.Empty;
			_ObjectOriginalPropertyName = string.Empty;
		}
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the object original name of the property.</summary>
		/// <value>The object original name of the property.</value>
		public string ObjectOriginalPropertyName
		{
			get
			{ return _ObjectOriginalPropertyName; }
			set
			{ _ObjectOriginalPropertyName = value; }
		}

		/// <summary>Gets or sets the name of the object.</summary>
		/// <value>The name of the object.</value>
		public string ObjectPropertyName
		{
			get
			{ return _ObjectPropertyName; }
			set
			{ _ObjectPropertyName = value; }
		}
		#endregion
	}
}
