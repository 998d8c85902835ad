namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class SetAccountCommandInputParameter :
        ProviderCommandInputParameter
    {
        public SetAccountCommandInputParameter(
            IChangeReporterProviderClientProxy providerProxy,
            string accountName,
            string accountPassword
            ) :
            base(providerProxy)
        {
            AccountName = accountName;
            AccountPassword = accountPassword;
        }

        public string AccountName { get; private set; }

        public string AccountPassword { get; private set; }
    }
}
