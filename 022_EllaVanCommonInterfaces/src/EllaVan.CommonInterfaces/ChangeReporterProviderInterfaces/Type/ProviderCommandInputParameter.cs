namespace EllaVan.ChangeReporterProviderInterfaces
{
    /// <summary>
    /// The input of a provider command (<see cref="IChangeReporterProviderProperties.TryExecuteCommand{T}"/>).
    /// </summary>
    public interface ICommandInputParameter
    {
    }

    /// <summary>
    /// The output of a provider property (<see cref="IChangeReporterProviderProperties.TryGetPropertyValue{T}"/>)
    /// that is more than a plain value.
    /// </summary>
    public interface IPropertyOutputParameter
    {
    }

    /// <summary>
    /// Base of the command parameters: the proxy of the provider the command is for.
    /// </summary>
    public abstract class ProviderCommandInputParameter : ICommandInputParameter
    {
        private IChangeReporterProviderClientProxy _ProviderProxy;

        protected ProviderCommandInputParameter(IChangeReporterProviderClientProxy providerProxy)
        {
            _ProviderProxy = providerProxy;
        }

        public IChangeReporterProviderClientProxy ProviderProxy
        {
            get { return _ProviderProxy; }
        }
    }
}
