/*
 * Holds one property value record for a configuration report: the session it belongs to, the
 * object type, the property, the object GUID, the current value and the value before the change.
 * Callers can pass prebuilt ConfRepSession, ConfRepObjectType and ConfRepObjectProperty instances,
 * or pass a DateTime and plain strings and let the constructor build those parts. The setters
 * accept any implementation of the session, type and property interfaces.
 */
using System;

namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Represents the property values for configuration reporting.</summary>
	public class ConfRepPropertyValue : IConfRepPropertyValue
	{
		#region Private
		/// <summary>
		/// Typed as interfaces so the setters accept other implementations, even though the
		/// constructors take the concrete classes.
		/// </summary>
		private IConfRepSession _Session;
		private IConfRepObjectType _ObjectType;
		private IConfRepObjectProperty _ObjectProperty;
		/// <summary>
		/// Kept as a string with no parsing or format check, unlike the Guid used in
		/// ConfRepSecurityEntry.
		/// </summary>
		private string _ObjectGUID;
		private string _Value;
		private string _BeforeValue;
		#endregion

		#region Constructors
		public ConfRepPropertyValue(ConfRepSession adSession, ConfRepObjectType adObjectType, ConfRepObjectProperty adObjectProperty, string sObjectGUID, string sValue, string sBeforeValue)
		{
			// Stores the passed objects by reference, so later changes made through them show up
			// in this record.
			this._Session = adSession;
			this._ObjectType = adObjectType;
			this._ObjectProperty = adObjectProperty;
			this._ObjectGUID = sObjectGUID;
			this._Value = sValue;
			this._BeforeValue = sBeforeValue;
		}

		public ConfRepPropertyValue(ConfRepSession adSession, ConfRepObjectType adObjectType, ConfRepObjectProperty adObjectProperty, string sObjectGUID, string sValue)
		{
			this._Session = adSession;
			this._ObjectType = adObjectType;
			this._ObjectProperty = adObjectProperty;
			this._ObjectGUID = sObjectGUID;
			this._Value = sValue;
			// BeforeValue becomes an empty string here rather than null, so readers of this record
			// can compare it without a null check.
			this._BeforeValue = string.Empty;
		}

		public ConfRepPropertyValue(DateTime dtSession, string sObjectType, string sObjectOriginalPropertyName, string sObjectProperty, string sObjectGUID, string sValue)
		{
			ConfRepSession adSession = new ConfRepSession(dtSession);
			ConfRepObjectType adObjectType = new ConfRepObjectType(sObjectType);
			// The original property name goes first and the display name second, matching the
			// parameter order of ConfRepObjectProperty's two-argument constructor.
			ConfRepObjectProperty adObjectProperty = new ConfRepObjectProperty(sObjectOriginalPropertyName, sObjectProperty);
			this._Session = adSession;
			this._ObjectType = adObjectType;
			this._ObjectProperty = adObjectProperty;
			this._ObjectGUID = sObjectGUID;
			this._Value = sValue;
		}

		public ConfRepPropertyValue(DateTime dtSession, string sObjectType, string sObjectOriginalPropertyName, string sObjectProperty, string sObjectGUID, string sValue, string sBeforeValue)
		{
			ConfRepSession adSession = new ConfRepSession(dtSession);
			ConfRepObjectType adObjectType = new ConfRepObjectType(sObjectType);
			ConfRepObjectProperty adObjectProperty = new ConfRepObjectProperty(sObjectOriginalPropertyName, sObjectProperty);
			this._Session = adSession;
			this._ObjectType = adObjectType;
			this._ObjectProperty = adObjectProperty;
			this._ObjectGUID = sObjectGUID;
			this._Value = sValue;
			this._BeforeValue = sBeforeValue;
		}

		public ConfRepPropertyValue()
		{
			// Every reference is non-null after this constructor: the session date is
			// DateTime.MinValue, and the type name and both property names are empty strings.
			this._Session = new ConfRepSession();
			this._ObjectType = new ConfRepObjectType();
			this._ObjectProperty = new ConfRepObjectProperty();
			this._ObjectGUID = string.Empty;
			this._Value = string.Empty;
			this._BeforeValue = string.Empty;
		}
		#endregion

		#region Public Properties
		/// <summary>Gets or sets the session.</summary>
		/// <value>The session.</value>
		public IConfRepSession Session
		{
			get
			{ return _Session; }
			set
			{ _Session = value; }
		}

		/// <summary>Gets or sets the type of the object.</summary>
		/// <value>The type of the object.</value>
		public IConfRepObjectType ObjectType
		{
			get
			{ return _ObjectType; }
			set
			{ _ObjectType = value; }
		}

		/// <summary>Gets or sets the object property.</summary>
		/// <value>The object property.</value>
		public IConfRepObjectProperty ObjectProperty
		{
			get
			{ return _ObjectProperty; }
			set
			{ _ObjectProperty = value; }
		}

		/// <summary>Gets or sets the object GUID.</summary>
		/// <value>The object GUID.</value>
		public string ObjectGUID
		{
			get
			{ return _ObjectGUID; }
			set
			{ _ObjectGUID = value; }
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
