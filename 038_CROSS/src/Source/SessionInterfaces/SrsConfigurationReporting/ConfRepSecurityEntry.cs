using System;

namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents a security entry.</summary>
	public class ConfRepSecurityEntry : IConfRepSecurityEntry
	{
		#region Private
		private int _PropertyFlagValue;
		/// <summary>
		/// Guid is a value type, so an unset ObjectGUID is never null, while SID can be.
		/// </summary>
		private Guid _ObjectGUID;
		private string _SID;
		private ConfRepSecurityEntryType _Type;
		/// <summary>
		/// Defaults to false. Nothing in this class computes it, so it only changes when a caller
		/// sets it.
		/// </summary>
		private bool _Calculated;
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the property flag value.</summary>
		/// <value>The property flag value.</value>
		public int PropertyFlagValue
		{
			get { return _PropertyFlagValue; }
			set { _PropertyFlagValue = value; }
		}

		/// <summary>Gets or sets the object GUID.</summary>
		/// <value>The object GUID.</value>
		public Guid ObjectGUID
		{
			get { return _ObjectGUID; }
			set { _ObjectGUID = value; }
		}

		/// <summary>Gets or sets the SID.</summary>
		/// <value>The SID.</value>
		public string SID
		{
			get { return _SID; }
			set { _SID = value; }
		}
	
		/// <summary>Gets or sets the type of the security entry.</summary>
		/// <value>The type of the security entry.</value>
		public ConfRepSecurityEntryType Type
		{
			get { return _Type; }
			set { _Type = value; }
		}
	
		/// <summary>Gets or sets premission calculation.</summary>
		/// <value>The premission calculation.</value>
		public bool Calculated
		{
			get { return _Calculated; }
			set { _Calculated = value; }
		}
		#endregion
	}
}
