/*
 * Holds the display names of the managed object types, each read once from StringDecoder.p with a
 * fixed integer key. ManagedObjectTypeManager pairs these names with the matching Guids.
 */
namespace EllaVan.ManagedObjectTypes
{
	public static class ManagedObjectTypeNames
	{
		public static readonly string DomainName = StringDecoder.p(226064780);

		public static readonly string OrganizationUnitName = StringDecoder.p(226064795);

		public static readonly string ComputerCollectionName = StringDecoder.p(226064485);

		public static readonly string VirtualServerName = StringDecoder.p(226064463);

		public static readonly string SharepointFarmName = StringDecoder.p(226064427);
	}
}
