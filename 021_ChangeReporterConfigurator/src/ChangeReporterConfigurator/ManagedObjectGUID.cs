/*
 * Pairs each managed object type identifier, kept as text, with a Guid parsed from that text, so
 * callers can use either form.
 */
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.CommonHelper;
using System;

namespace EllaVan.ChangeReporterConfigurator
{
    public static class ManagedObjectGUID
    {
        /// <summary>
        /// Each Guid below is parsed from the string declared just above it, and static
        /// initializers run in textual order; if a string moved below its Guid, the Guid
        /// constructor would get null and type initialization would fail.
        /// </summary>
        public static readonly string Domain
            = "00000000-0000-0000-0000-000000000000";
        public static readonly Guid DomainGuid
            = new Guid(
                Domain
                );

        public static readonly string ComputerCollection
            = "cf8c0002-b548-48ab-97d1-029bd6e4d6b4";
        public static readonly Guid ComputerCollectionGuid
            = new Guid(
                ComputerCollection
                );

        public static readonly string OrganizationUnit
            = "dca2e67d-081c-47b6-966f-99c4391cfce9";
        public static readonly Guid OrganizationUnitGuid
            = new Guid(
                OrganizationUnit
            );

        public static readonly string VirtualServer
            = "7c875c6d-8821-4ba5-8dbb-cc0a10ee2066";
        public static readonly Guid VirtualServerGuid
            = new Guid(
                VirtualServer
            );

    }
}
