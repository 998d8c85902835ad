/*
 * Contract for producing snap-in nodes for a client proxy under a given parent node, with both
 * nodes typed as plain objects.
 */
using System;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProviderNodeExporter
    {
        Object SnapInNodes(
            IChangeReporterProviderClientProxy2 provider,
            Object parentNode);
    }
}
