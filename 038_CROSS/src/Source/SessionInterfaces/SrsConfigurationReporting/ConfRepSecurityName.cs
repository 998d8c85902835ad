namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents a security name.</summary>
	public class ConfRepSecurityName : IConfRepSecurityName
	{
		#region Private
		private string _Name;
		/// <summary>
		/// No constructor is declared, so Name and SID start null and Type holds its enum default
		/// until assigned.
		/// </summary>
		private string _SID;
		private ConfRepSecurityNameType _Type;
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the name.</summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		/// <summary>Gets or sets the SID.</summary>
		/// <value>The SID.</value>
		public string SID
		{
			get { return _SID; }
			set { _SID = value; }
		}

		/// <summary>Gets or sets the type.</summary>
		/// <value>The type.</value>
		public ConfRepSecurityNameType Type
		{
			get { return _Type; }
			set { _Type = value; }
		}
		#endregion
	}
}
