/*
 * Holds one computer's stored settings: its name, how it was sourced, and the secured account used
 * with it. ToString gives a one-line text form.
 */
using ComputerCollectionManagement.Interfaces;
using UavrServer.lib.Configuration;

namespace UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry
{
    public class ComputerSettings
    {
        private SecuredAccount xAccount;
        private string xComputerName;
        private ComputerSourceType xSourceType;

        public SecuredAccount Account
        {
            get { return xAccount; }
            set { xAccount = value; }
        }

        public string ComputerName
        {
            get { return xComputerName; }
            set { xComputerName = value; }
        }

        public ComputerSourceType SourceType
        {
            get { return xSourceType; }
            set { xSourceType = value; }
        }

        public override string ToString()
        {
            // Account is formatted by its own ToString, so what appears for it depends on
            // SecuredAccount.
            return string.Format("(Computer: {0}  SourceType: {1}  Account: {2})", ComputerName, SourceType, Account);
        }
    }
}
