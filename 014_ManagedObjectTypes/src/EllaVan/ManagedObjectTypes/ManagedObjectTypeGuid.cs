/*
 * Stores a managed object type's Guid, name and description. The constructor sets them once, and
 * read-only properties expose them.
 */
using System;

namespace EllaVan.ManagedObjectTypes
{
	public class ManagedObjectTypeGuid
	{
		private Guid m_Guid;

		private string m_Name;

		private string m_Description;

		/// <summary>
		/// Arguments are stored as given, with no checks, so a null name or description stays null.
		/// </summary>
		public ManagedObjectTypeGuid(Guid guid, string name, string description)
		{
			this.m_Guid = guid;
			this.m_Name = name;
			this.m_Description = description;
		}

		public Guid Guid
		{
			get
			{
				return this.m_Guid;
			}
		}

		public string Name
		{
			get
			{
				return this.m_Name;
			}
		}

		public string Description
		{
			get
			{
				return this.m_Description;
			}
		}
	}
}
