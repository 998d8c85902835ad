namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents the configuration report object types.</summary>
	public class ConfRepObjectType : IConfRepObjectType
	{
		#region Private
		private string _ObjectTypeName;
		#endregion

		#region Constructors
		/// <summary>
		/// Stores the name as given, null included. Only the parameterless constructor guarantees a
		/// non-null name.
		/// </summary>
		public ConfRepObjectType(string sObjectTypeName)
		{
			_ObjectTypeName = sObjectTypeName;
		}

		public ConfRepObjectType()
		{
			_ObjectTypeName = string.Empty;
		}
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the name of the object type.</summary>
		public string ObjectTypeName
		{
			get
			{ return _ObjectTypeName; }
			set
			{ _ObjectTypeName = value; }
		}
		#endregion
	}
}
