namespace EllaVan.ChangeReporterProviderInterfaces
{
    /// <summary>
    /// Implementations are asked for values by property code and handed commands by command code.
    /// </summary>
    public interface IChangeReporterProviderProperties
    {
        /// <summary>
        /// Gets value of the provider property represented
        /// by <see cref="EllaVan.ChangeReporterProviderInterfaces.SupportedPropertiesType"/>.
        /// </summary>
        bool TryGetPropertyValue<T>(
            SupportedPropertiesType property,
            out T value);

        /// <summary>
        /// The parameter class must match the command code (see SupportedCommandsType); T must
        /// implement ICommandInputParameter.
        /// </summary>
        bool TryExecuteCommand<T>(SupportedCommandsType type, T parameters) where T : ICommandInputParameter;
    }
}
