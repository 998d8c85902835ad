/*
 * Command input carrying audit archive settings: a path, an enabled flag, and separate retention
 * periods for audit data and for sessions. All are fixed at construction and stored with no range
 * check. The AuditArchiveSettingsChanged command type names this class.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class AuditArchiveSettingsChangedParameter :
        ProviderCommandInputParameter
    {
        public AuditArchiveSettingsChangedParameter(
            IChangeReporterProviderClientProxy providerProxy,
            string path,
            bool enabled,
            int auditDataRetentionPeriod,
            int sessionRetentionPeriod) :
            base(providerProxy)
        {
            Path = path;
            Enabled = enabled;
            AuditDataRetentionPeriod = auditDataRetentionPeriod;
            SessionRetentionPeriod = sessionRetentionPeriod;
        }

        public string Path { get; private set; }

        public bool Enabled { get; private set; }

        public int AuditDataRetentionPeriod { get; private set; }

        public int SessionRetentionPeriod { get; private set; }
    }
}
