using System.Collections.Generic;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    /// <summary>
    /// The configurator of the console (the configuration store) as the providers see it; they cast it to the
    /// configurator class they work with.
    /// </summary>
    public interface IChangeReporterConfigurator
    {
        /// <summary>The meta information of the installed providers, by provider name.</summary>
        IDictionary<string, object> MetaProviders { get; }
    }
}
