/*
 * Holds the fixed Guid for each kind of managed object. Each Guid is built once, when the class is
 * first used, from text that StringDecoder.p returns for an integer key.
 */
using System;

namespace EllaVan.ManagedObjectTypes
{
	public static class ManagedObjectGUID
	{
		/// <summary>
		/// If the text is not in a valid Guid format, the Guid constructor throws, and the whole
		/// class then fails to initialize.
		/// </summary>
		public static readonly Guid DomainGuid = new Guid(StringDecoder.p(226064749));

		public static readonly Guid ComputerCollectionGuid = new Guid(StringDecoder.p(226064728));

		public static readonly Guid OrganizationUnitGuid = new Guid(StringDecoder.p(226064695));

		public static readonly Guid VirtualServerGuid = new Guid(StringDecoder.p(226064866));

		public static readonly Guid SharepointFarmGuid = new Guid(StringDecoder.p(226064849));
	}
}
