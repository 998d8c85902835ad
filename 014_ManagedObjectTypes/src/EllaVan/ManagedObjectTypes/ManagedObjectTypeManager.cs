/*
 * Builds one shared table of the known managed object types, keyed by Guid. A private constructor
 * fills it, and a static field creates the only instance when the class is initialized. The static
 * Collection property then hands every caller that same table.
 */
using System;
using System.Collections.Generic;

namespace EllaVan.ManagedObjectTypes
{
	public class ManagedObjectTypeManager
	{
		/// <summary>
		/// This field initializer runs before the constructor body, so the dictionary exists by the
		/// time the Add calls use it.
		/// </summary>
		private Dictionary<Guid, ManagedObjectTypeGuid> m_Collection = new Dictionary<Guid, ManagedObjectTypeGuid>();

		/// <summary>
		/// Each entry is keyed by the same Guid that it stores inside. Add throws on a duplicate
		/// key, so two equal Guids would make class initialization fail.
		/// </summary>
		private ManagedObjectTypeManager()
		{
			this.m_Collection.Add(ManagedObjectGUID.DomainGuid, new ManagedObjectTypeGuid(ManagedObjectGUID.DomainGuid, ManagedObjectTypeNames.DomainName, TypeDescriptions.g()));
			this.m_Collection.Add(ManagedObjectGUID.OrganizationUnitGuid, new ManagedObjectTypeGuid(ManagedObjectGUID.OrganizationUnitGuid, ManagedObjectTypeNames.OrganizationUnitName, TypeDescriptions.h()));
			this.m_Collection.Add(ManagedObjectGUID.ComputerCollectionGuid, new ManagedObjectTypeGuid(ManagedObjectGUID.ComputerCollectionGuid, ManagedObjectTypeNames.ComputerCollectionName, TypeDescriptions.x()));
			this.m_Collection.Add(ManagedObjectGUID.VirtualServerGuid, new ManagedObjectTypeGuid(ManagedObjectGUID.VirtualServerGuid, ManagedObjectTypeNames.VirtualServerName, TypeDescriptions.i()));
		}

		private static ManagedObjectTypeManager s_Instance = new ManagedObjectTypeManager();

		/// <summary>
		/// Returns the dictionary itself, not a copy, so any change one caller makes is seen by
		/// every other caller.
		/// </summary>
		public static Dictionary<Guid, ManagedObjectTypeGuid> Collection
		{
			get
			{
				return ManagedObjectTypeManager.s_Instance.m_Collection;
			}
		}
	}
}
