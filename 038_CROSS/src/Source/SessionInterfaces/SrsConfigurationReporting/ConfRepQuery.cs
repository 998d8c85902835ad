namespace sessioninterfaces.SRSConfigurationReporting
{
	/// <summary>Contains attributes for queries.</summary>
	public static class ConfRepQuery
	{
		#region Public
		/// <summary>
		/// These two are public writable fields, set once when the type initialises. Assigning one
		/// changes the value seen by every later reader.
		/// </summary>
		public static string SelectSessionID = ae.gy(1775304882);
		public static string ZeroSessionID = ae.gy(1775304967);		

		/// <summary>Gets the create configuration reporting tables query.</summary>
		/// <value>The create configuration reporting tables query.</value>
		public static string CreateTables
		{
			// Each property calls ae.gy again on every read instead of caching the result. Unlike
			// the two fields above, none of them can be reassigned.
			get { return ae.gy(1775312689); }
		}
			
		/// <summary>Gets the delete configuration reporting tables query.</summary>
		/// <value>The delete configuration reporting tables query.</value>
		public static string DeleteTables
		{
			get { return ae.gy(1775312308); }
		}				

		/// <summary>Gets the get sessions attribute query.</summary>
		/// <value>The get sessions attribute query.</value>
		public static string GetSessions
		{
			get { return ae.gy(1775311690); }
		}
		
		/// <summary>Gets the add session attribute query.</summary>
		/// <value>The add session attribute query.</value>
		public static string AddSession
		{
			get { return ae.gy(1775311616); }
		}
		
		/// <summary>Gets the remove session attribute query.</summary>
		/// <value>The remove session attribute query.</value>
		public static string RemoveSession
		{
			get { return ae.gy(1775311804); }
		}				

		/// <summary>Gets the get object attribute query.</summary>
		/// <value>The get object attribute query.</value>
		public static string GetObject
		{
            get { return ae.gy(1775310854); }
		}

		/// <summary>Gets the get object properties attribute query.</summary>
		/// <value>The get object properties attribute query.</value>
		public static string GetObjectProperties
		{
            get { return ae.gy(1775311210); }
		}

		/// <summary>Gets the get object type by id attribute query.</summary>
		/// <value>The get object type by id attribute query.</value>
		public static string GetObjectTypeByID
		{
			get { return ae.gy(1775306273); }
		}

		/// <summary>Gets the get guid by id attribute query.</summary>
		/// <value>The get guid by id attribute query.</value>
		public static string GetObjectGuidByID
		{
			get { return ae.gy(1775306414); }
		}

		/// <summary>Gets the get property name by id attribute query.</summary>
		/// <value>The get property name by id attribute query.</value>
		public static string GetPropertyNameByID
		{
			get { return ae.gy(1775306496); }
		}

		/// <summary>Gets the remove property value query.</summary>
		/// <value>The remove property value query.</value>
		public static string RemovePropertyValue
		{
			get { return ae.gy(1775306638); }
		}

		/// <summary>Gets the add or update property value query.</summary>
		/// <value>The add or update property value query.</value>
		public static string AddOrUpdatePropertyValue
		{
			get { return ae.gy(1775305883); }
		}

		/// <summary>Gets the remove object query.</summary>
		/// <value>The remove object query.</value>
		public static string RemoveObject
		{
			get { return ae.gy(1775305582); }
		}

		/// <summary>Gets the add or update object query.</summary>
		/// <value>The add or update object query.</value>
		public static string AddOrUpdateObject
		{
			get { return ae.gy(1775305664); }
		}
		#endregion
	}
}
