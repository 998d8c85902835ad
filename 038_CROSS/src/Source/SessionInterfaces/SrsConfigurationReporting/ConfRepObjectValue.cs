using System.Collections.Generic;

namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents the configuration report object values.</summary>
	public class ConfRepObjectValue : IConfRepObjectValue
	{
		#region Private
		private IConfRepObject _ConfRepObject;
		/// <summary>
		/// None of these is initialised, so the list and both security values are null until
		/// assigned. The setter keeps the caller's list reference, so later changes to that list
		/// show through here.
		/// </summary>
		private List<IConfRepObjectPropertyValue> _PropertyValues;
		private IConfRepSecurityValue _DACLValue;
		private IConfRepSecurityValue _SACLValue;
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the object.</summary>
		/// <value>The object.</value>
		public IConfRepObject ConfRepObject
		{
			get { return _ConfRepObject; }
			set { _ConfRepObject = value; }
		}

		/// <summary>Gets or sets the property values.</summary>
		/// <value>The property values.</value>
		public List<IConfRepObjectPropertyValue> PropertyValues
		{
			get
			{ return _PropertyValues; }
			set
			{ _PropertyValues = value; }
        }

        /// <summary>Gets or sets the DACL value.</summary>
        /// <value>The DACL value.</value>
        public IConfRepSecurityValue DACLValue
        {
            get
            { return _DACLValue; }
            set
            { _DACLValue = value; }
        }

        /// <summary>Gets or sets the SACL value.</summary>
        /// <value>The SACL value.</value>
        public IConfRepSecurityValue SACLValue
        {
            get
            { return _SACLValue; }
            set
            { _SACLValue = value; }
        }
		#endregion
	}
}
