using System.Collections.Generic;

namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents a security value.</summary>
	public class ConfRepSecurityValue : IConfRepSecurityValue
	{
		#region Private
		/// <summary>
		/// Defaults to false until set.
		/// </summary>
		private bool _Inherited;
		private string _BaseACL;
		/// <summary>
		/// Null until assigned. The setter stores the caller's list itself, so later additions to
		/// that list appear here.
		/// </summary>
		private List<IConfRepSecurityEntry> _SecurityEntries;
		#endregion

		#region Public Properties
		/// <summary>Gets or sets a value indicating whether this instance is inherited.</summary>
		/// <value>
		/// 	<c>true</c> if inherited; otherwise, <c>false</c>.
		/// </value>
		public bool Inherited
		{
			get
			{ return _Inherited; }
			set
			{ _Inherited = value; }
		}

		/// <summary>Gets or sets the name of the base ACL.</summary>
		/// <value>The name of the base ACL.</value>
		public string BaseACL
		{
			get
			{ return _BaseACL; }
			set
			{ _BaseACL = value; }
		}

		/// <summary>Gets or sets the security entries.</summary>
		/// <value>The security entries.</value>
		public List<IConfRepSecurityEntry> SecurityEntries
		{
			get
			{ return _SecurityEntries; }
			set
			{ _SecurityEntries = value; }
		}
		#endregion
	}
}
