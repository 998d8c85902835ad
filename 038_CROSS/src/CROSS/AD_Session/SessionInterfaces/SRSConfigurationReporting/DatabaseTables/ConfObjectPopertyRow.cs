/*
 * Holds one row that pairs a property value id with its original and friendly property names. The
 * constructor sets them into public, writable fields.
 */
namespace sessioninterfaces.SRSConfigurationReporting.DatabaseTables
{
    public class ConfObjectPopertyRow
    {
        public int propertyValueId;
        public string originalPropertyName;
        public string friendlyPropertyName;

        public ConfObjectPopertyRow(int id, string original, string friendly)
        {
            this.propertyValueId = id;
            this.originalPropertyName = original;
            this.friendlyPropertyName = friendly;
        }
    }
}
