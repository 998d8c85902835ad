namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents the object changes.</summary>
	public class ConfRepObjectChanges : IConfRepObjectChanges
	{
		#region Private
		private EllaVanLib.DataBase.ChangeType _ObjectChangeType;
		/// <summary>
		/// No constructor assigns Value, so it stays null until set. The setter stores the
		/// reference it is given.
		/// </summary>
		private IConfRepObjectValue _Value;
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the type of the object change.</summary>
		/// <value>The type of the object change.</value>
		public EllaVanLib.DataBase.ChangeType ObjectChangeType
		{
            get { return _ObjectChangeType; }
			set { _ObjectChangeType = value; }
		}

		/// <summary>Gets or sets the value.</summary>
		/// <value>The value.</value>
		public IConfRepObjectValue Value
		{
			get
			{ return _Value; }
			set
			{ _Value = value; }
		}
		#endregion
	}
}
