/*
 * Property output holding a description and an IsReadyForConfigure flag. The one-argument
 * constructor sets the flag to true; the two-argument one chains to it and then overwrites the
 * flag with the given value.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class AutoAuditOutputParameter : IPropertyOutputParameter
    {
        public AutoAuditOutputParameter(string description)
        {
            Description = description;
            IsReadyForConfigure = true;
        }

        public AutoAuditOutputParameter(
            string description,
            bool isReadyForConfigure) : this(description)
        {
            IsReadyForConfigure = isReadyForConfigure;
        }

        public string Description { get; private set; }

        public bool IsReadyForConfigure { get; private set; }
    }
}
