/*
 * Command input for ReadProviderConsoleAuditInfo whose AuditStatus starts as Off and stays
 * publicly settable, so the status can be written after construction. AuditDisabled and
 * AuditEnabled are aliases of Off and On.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class ReadProviderConsoleAuditInfoParameter :
        ProviderCommandInputParameter
    {
        public enum ConsoleAuditStatus {Off, On, AuditDisabled = Off, AuditEnabled = On}
        public ReadProviderConsoleAuditInfoParameter(IChangeReporterProviderClientProxy providerProxy) :
            base(providerProxy)
        {
            AuditStatus = ConsoleAuditStatus.Off;
        }

        public ConsoleAuditStatus AuditStatus { get; set; }
    }
}
