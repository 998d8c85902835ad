namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents the value of the configuration report object property.</summary>
	public class ConfRepObjectPropertyValue : IConfRepObjectPropertyValue
	{
		#region Private
		/// <summary>
		/// No constructor is declared, so all three members start null. Setting Value does not fill
		/// in BeforeValue.
		/// </summary>
		private IConfRepObjectProperty _ObjectProperty;
		private string _Value;
		private string _BeforeValue;
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the object property.</summary>
		/// <value>The object property.</value>
		public IConfRepObjectProperty ObjectProperty
		{
			get
			{ return _ObjectProperty; }
			set
			{ _ObjectProperty = value; }
		}				

		/// <summary>Gets or sets the value.</summary>
		/// <value>The value.</value>
		public string Value
		{
			get
			{ return _Value; }
			set
			{ _Value = value; }
		}				

		/// <summary>Gets or sets the value before the change.</summary>
		/// <value>The value before the change.</value>
		public string BeforeValue
		{
			get
			{ return _BeforeValue; }
			set
			{ _BeforeValue = value; }
		}
		#endregion
	}
}
