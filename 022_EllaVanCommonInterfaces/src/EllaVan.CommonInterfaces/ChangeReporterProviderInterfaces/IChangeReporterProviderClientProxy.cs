/*
 * Declares the UpdateProvider delegate and a client proxy that exposes a configurator, read-write
 * configuration and managed object name strings, a parameterless Update, and an UpdateProvider
 * method with the delegate's signature.
 */
using System;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    /// <summary>
    /// Implementation of the UpdatePropvider event type.
    /// </summary>
    public delegate void UpdateProvider(Object sender, EventArgs args);

    public interface IChangeReporterProviderClientProxy
    {
        IChangeReporterConfigurator ChangeReporterConfigurator { get; }

        string ProviderConfiguration { get; set; }

        string ManagedObjectName { get; set; }

        void Update();

        void UpdateProvider(Object sender, EventArgs e);
    }
}
