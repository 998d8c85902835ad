using System;

namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents a configuration report session.</summary>
	public class ConfRepSession : IConfRepSession
	{
		#region Private
		/// <summary>
		/// DateTime.MinValue stands for a session with no date. Both this initializer and the
		/// parameterless constructor set it.
		/// </summary>
		private DateTime _SessionDate = DateTime.MinValue;
		#endregion

		#region Constructors
		public ConfRepSession(DateTime dtSessionDate)
		{
			_SessionDate = dtSessionDate;
		}

		public ConfRepSession()
		{
			_SessionDate = DateTime.MinValue;
		}
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the session date.</summary>
		/// <value>The session date.</value>
		public DateTime SessionDate
		{
			get
			{ return _SessionDate; }
			set
			{ _SessionDate = value; }
		}
		#endregion
	}
}
