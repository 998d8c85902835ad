namespace EllaVan.ChangeReporterProviderInterfaces
{
    /// <summary>
    /// Input for SetProviderLicense. It wraps one ProductLicenseType, which is itself immutable.
    /// </summary>
    public class SetProviderLicenseParameter :
        ProviderCommandInputParameter
    {
        private ProductLicenseType _LicenseType;

        /// <summary>
        /// Initializes a new instance of the SetProviderLicenseParameter class.
        /// </summary>
        public SetProviderLicenseParameter(
            IChangeReporterProviderClientProxy providerProxy,
            ProductLicenseType licenseType
            )
            : base(providerProxy)
        {
            // The constructor writes the field directly, so the property setter is not involved.
            _LicenseType = licenseType;
        }

        /// <summary>
        /// Returns product license/
        /// </summary>
        public ProductLicenseType LicenseType
        {
            get { return _LicenseType; }
            private set { _LicenseType = value; }
        }
    }
}
