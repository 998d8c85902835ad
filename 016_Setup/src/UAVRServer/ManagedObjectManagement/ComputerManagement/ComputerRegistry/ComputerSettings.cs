/*
 * Holds the settings for one computer as plain get/set properties with no validation: its name,
 * source type and secured account.
 */
using ComputerCollectionManagement.Interfaces;
using Ellavan.UAVR.ConfigServer;

namespace UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry
{
    public class ComputerSettings
    {
        private SecuredAccount _account;
        private string _name;
        private ComputerSourceType _sourceType;

        public SecuredAccount Account
        {
            get { return _account; }
            set { _account = value; }
        }

        public string ComputerName
        {
            get { return _name; }
            set { _name = value; }
        }

        public ComputerSourceType SourceType
        {
            get { return _sourceType; }
            set { _sourceType = value; }
        }

        public override string ToString()
        {
            // Joins name, source type and account with hyphens, relying on each value's own
            // ToString, so a null account yields an empty last part.
            return string.Format("{0}-{1}-{2}", ComputerName, SourceType, Account);
        }
    }
}
